/*
 * Page whose goHomeBt, wired in Awake, loads the main menu scene through SceneMgr; the constructor
 * binds the page to the UIPanel/PassLevelAllPanel prefab path.
 */
using HW.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UniRx;

public class PassLevelAllPanel : TTUIPage {
    Button goHomeBt;


    public PassLevelAllPanel() : base(UIType.Normal, UIMode.DoNothing, UICollider.WithBg) {
        uiPath = "UIPanel/PassLevelAllPanel";
    }

    public override void Awake(GameObject go) {
        goHomeBt = Find("goHomeBt").GetComponent<Button>();
        goHomeBt.onClick.AddListener(() => {
            SceneMgr.Instance.LoadScenes(ScenesName.mainMenue);
        });
    }

}
