/*
 * Gives buttons a click sound. ButtonInfo holds the AudioName to play, ButtonClick unless set, and
 * MyButton adds a listener in Start that plays it through AudioController.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonInfo : MonoBehaviour {

    public AudioName audioName = AudioName.ButtonClick;
}

[RequireComponent(typeof(ButtonInfo))]
public class MyButton : Button {

    ButtonInfo _buttonInfo;
    /// <summary>
    /// Looked up on first use and cached after that.
    /// </summary>
    private ButtonInfo buttonInfo {
        get {
            if (_buttonInfo == null) {
                _buttonInfo = GetComponent<ButtonInfo>();
            }
            return _buttonInfo;
        }
    }

    void Start() {
        onClick.AddListener(() => {
            AudioController.Instance.SoundPlay(buttonInfo.audioName, 1);
        });
    }

}
