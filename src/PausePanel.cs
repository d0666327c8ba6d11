/*
 * Builds the pause menu page. The constructor sets the resource path and page behaviour, and Awake
 * looks up four child buttons by name and wires each one to an action. Home and restart hand off
 * to the scene manager. Settings swaps this page for the settings page, and continue sets the game
 * state back to playing before hiding.
 */
using HW.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PausePanel : TTUIPage
{

    private MyButton goHomeBt;
    // 按钮
    private MyButton settingBt;
    private MyButton restartBt;
    private MyButton continueBt;

    public PausePanel ()
        : base (UIType.Normal, UIMode.NeedBack, UICollider.WithBg)
    {
        uiPath = "UIPanel/PausePanel";      //相对于Resource文件夹的路径
    }


    public override void Awake(GameObject go)
    {

        goHomeBt = Find("goHomeBt" ).GetComponent< MyButton>();
        settingBt = Find("settingBt").GetComponent<MyButton>();
        restartBt = Find("restartBt").GetComponent<MyButton>();
        continueBt = Find("continueBt").GetComponent<MyButton>();

        goHomeBt.onClick.AddListener(() => {
            SceneMgr.Instance.LoadScenes(ScenesName.mainMenue);
        });

        restartBt.onClick.AddListener(() => {
            SceneMgr.Instance.LoadGameingScenes(SceneMgr.Instance.CurrentScenes);
           
        });

        settingBt.onClick.AddListener(() => {
            // The settings page is shown before this one hides; the settings page's back button
            // reopens this page when in a play scene.
            ShowPage<SettingPanel>();
            Hide();
        });

        continueBt.onClick.AddListener(() => {
        
            GameManager.Instance.SetGameState(GameState.Playing);
            Hide();
        });


    }

    
}
