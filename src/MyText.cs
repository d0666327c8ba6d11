/*
 * Shows localized text. TextInfo holds a text id and up to three format arguments, and the SetText
 * overloads store them and render through GameManager.GetCurrentLanguageText. Start subscribes to
 * GameManager.currentLanguage so the font and text are redone when the language changes. If
 * currentLanguage is null at Start, no subscription is made and language changes do not update
 * this text.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class TextInfo : MonoBehaviour {
    public string id;
    public string arg0;
    public string arg1;
    public string arg2;

    /// <summary>
    /// Joins the four fields into one line.
    /// </summary>
    public override string ToString() {
        return "id:" + id + "  arg0:" + arg0 + "  arg1:" + arg1 + "  arg2:" + arg2;
    }
}

[RequireComponent(typeof(TextInfo))]
public class MyText : Text {

    TextInfo _textInfo;
    IDisposable fontSubscription;
    IDisposable textSubscription;
    private TextInfo textInfo {
        get {
            if (_textInfo == null) {
                _textInfo = GetComponent<TextInfo>();
            }
            return _textInfo;
        }
    }

    void Start() {
        if (GameManager.currentLanguage == null) {
            return;
        }

        SetFont(GameManager.currentLanguage.Value);
        fontSubscription = GameManager.currentLanguage.Subscribe(x => {
            // Both subscriptions are disposed in OnDestroy.
            if (this != null) {
                SetFont(x);
            }
        });

        textSubscription = GameManager.currentLanguage.Subscribe(x => {
            // Unity's overloaded null check is true once this component has been destroyed, so a
            // late value does nothing.
            if (this != null) {
                ShowText();
            }
        });
    }

    void OnDestroy() {
        // Start may have returned before subscribing, or never run.
        fontSubscription?.Dispose();
        textSubscription?.Dispose();
    }

    /// <summary>
    /// English gets its own font; every other language uses arial.
    /// </summary>
    void SetFont(Language lg) {
        switch (lg) {
            case Language.English:
                font = Resources.Load<Font>("Font/english");
                break;
            default:
                font = Resources.Load<Font>("Font/arial");
                break;
        }
    }

    /// <summary>
    /// Uses arguments only up to the first empty one: arg0 '5', an empty arg1 and arg2 'x' format
    /// with '5' alone. An empty id leaves the current text untouched.
    /// </summary>
    void ShowText() {
        if (string.IsNullOrEmpty(textInfo.id)) {
        } else if (string.IsNullOrEmpty(textInfo.arg0)) {
            text = GameManager.GetCurrentLanguageText(textInfo.id);
        } else if (string.IsNullOrEmpty(textInfo.arg1)) {
            text = string.Format(GameManager.GetCurrentLanguageText(textInfo.id), textInfo.arg0);
        } else if (string.IsNullOrEmpty(textInfo.arg2)) {
            text = string.Format(GameManager.GetCurrentLanguageText(textInfo.id), textInfo.arg0, textInfo.arg1);
        } else {
            text = string.Format(GameManager.GetCurrentLanguageText(textInfo.id), textInfo.arg0, textInfo.arg1, textInfo.arg2);
        }
    }

    public void SetText(string _id) {
        Clear();
        textInfo.id = _id;
        ShowText();
    }

    public void SetText(string _id, string _arg0) {
        Clear();
        textInfo.id = _id;
        textInfo.arg0 = _arg0;
        ShowText();
    }

    public void SetText(string _id, string _arg0, string _arg1) {
        Clear();
        textInfo.id = _id;
        textInfo.arg0 = _arg0;
        textInfo.arg1 = _arg1;
        ShowText();
    }

    public void SetText(string _id, string _arg0, string _arg1, string _arg2) {
        Clear();
        textInfo.id = _id;
        textInfo.arg0 = _arg0;
        textInfo.arg1 = _arg1;
        textInfo.arg2 = _arg2;
        ShowText();
    }

    /// <summary>
    /// Each SetText overload calls this first so arguments from an earlier, longer call are not
    /// reused. A two-argument call after a three-argument one leaves arg2 empty, so only two are
    /// formatted.
    /// </summary>
    private void Clear() {
        textInfo.id = string.Empty;
        textInfo.arg0 = string.Empty;
        textInfo.arg1 = string.Empty;
        textInfo.arg2 = string.Empty;
    }
}
