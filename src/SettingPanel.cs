/*
 * Builds the settings page, whose buttons write to values held on GameManager and whose
 * subscriptions update labels when those values change. Awake first resolves every child control
 * by name, then adds click listeners that set, step or toggle values, then subscribes the labels.
 * Because labels react to the values rather than to clicks, a change made anywhere else also shows
 * here. Back hides the page and, in a play scene, returns to the pause page.
 */
using HW.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class SettingPanel : TTUIPage
{

    private MyButton backBt;
    private MyButton languageBt;
    private MyButton qualityLeftBt;
    private MyButton qualityRightBt;
    private MyButton shadowLeftBt;
    private MyButton shadowRightBt;
    private MyButton operateLeftBt;
    private MyButton operateRightBt;
    private MyButton soundBkBt;
    private MyButton soundBt;
    private MyText shadowText;
    private MyText qualityText;
    private MyText operateText;



    public SettingPanel ()
        : base (UIType.Normal, UIMode.HideOther, UICollider.WithBg)
    {
        uiPath = "UIPanel/SettingPanel";      //相对于Resource文件夹的路径
    }


    public override void Awake(GameObject go)
    {

        backBt =  Find("backBt" ) .GetComponent <MyButton>();
        languageBt = Find("languageBt").GetComponent<MyButton>();
        // Field and object names cross over here: soundBt drives isSound through the object named
        // bkSoundBt, and soundBkBt drives isSoundBk through the object named gameSoundBt.
        soundBt = Find("bkSoundBt").GetComponent<MyButton>();
        soundBkBt = Find("gameSoundBt").GetComponent<MyButton>();
        operateLeftBt = Find("operateLeftBt").GetComponent<MyButton>();
        operateRightBt = Find("operateRightBt").GetComponent<MyButton>();
        shadowLeftBt = Find("shadowLeftBt").GetComponent<MyButton>();
        shadowRightBt = Find("shadowRightBt").GetComponent<MyButton>();
        qualityLeftBt = Find("qualityLeftBt").GetComponent<MyButton>();
        qualityRightBt = Find("qualityRightBt").GetComponent<MyButton>();
        operateText = Find("operateText").GetComponent<MyText>();
        shadowText = Find("shadowText").GetComponent<MyText>();
        qualityText = Find("qualityText").GetComponent<MyText>();

        // The operate and shadow pairs each set a fixed value rather than stepping, so clicking
        // the same side twice leaves the setting as it was.
        operateLeftBt.onClick.AddListener(() => {
            GameManager.Instance.operateMode.Value  = OperateMode.left;
        });

        operateRightBt.onClick.AddListener(() => {
            GameManager.Instance.operateMode.Value = OperateMode.right;
        });

        shadowLeftBt.onClick.AddListener(() => {
            GameManager.Instance.isExistShadow.Value  = false;
        });
        shadowRightBt.onClick.AddListener(() => {
            GameManager.Instance.isExistShadow.Value = true;
        });

        // Quality stays within 0 to 2: left steps down only above 0 and right steps up only below
        // 2, so at 2 a right click does nothing, and from 2 two left clicks reach 0.
        qualityLeftBt.onClick.AddListener(() => {
            if (GameManager.Instance.qualityIndex.Value > 0)
            {
                GameManager.Instance.qualityIndex.Value--;
            }
        });
        qualityRightBt.onClick.AddListener(() => {
            if (GameManager.Instance.qualityIndex.Value < 2)
            {
                GameManager.Instance.qualityIndex.Value++;
            }
        });

        // Hiding first and then reopening the pause page only while GameManager.isInPlayScenes is
        // set means settings opened from the pause page returns to it during play; otherwise the
        // page just closes.
        backBt.onClick.AddListener(() => {
            Hide();
            if (GameManager.isInPlayScenes)
            {
                ShowPage<PausePanel>();
            }
        });

        // Same show-then-hide order that the pause page uses when opening settings.
        languageBt.onClick.AddListener(() => {
            ShowPage<LanguagePanel>();
            Hide();
        });

        // The click only flips the flag; the subscription below redraws the button texts.
        soundBt.onClick.AddListener(() => {
            GameManager.Instance.isSound.Value = !GameManager.Instance.isSound.Value;
        });
        soundBkBt.onClick.AddListener(() => {
            GameManager.Instance.isSoundBk.Value = !GameManager.Instance.isSoundBk.Value;
        });

        // Each sound button has text children at indices 0 and 1, and both are set to the same
        // value, one value for true and another for false; the null check skips the redraw when
        // the button field is not set.
        GameManager.Instance.isSound.Subscribe(x => {

            if (soundBt == null) { return; }

            if (x)
            {
                soundBt.transform.GetChild(0).GetComponent<MyText>().SetText("17" );
                soundBt.transform.GetChild(1).GetComponent<MyText>().SetText("17" );
            }
            
            else 
            {
                soundBt.transform.GetChild(0).GetComponent<MyText>().SetText("18");
                soundBt.transform.GetChild(1).GetComponent<MyText>().SetText("18");
            }

        });
        GameManager.Instance.isSoundBk.Subscribe(x => {
            if (soundBkBt == null) { return; }
            if (x)
            {
                soundBkBt.transform.GetChild(0).GetComponent<MyText>().SetText("17");
                soundBkBt.transform.GetChild(1).GetComponent<MyText>().SetText("17");
            }
            else
            {
                soundBkBt.transform.GetChild(0).GetComponent<MyText>().SetText("18");
                soundBkBt.transform.GetChild(1).GetComponent<MyText>().SetText("18");
            }

        });

        // The shadow label has one text for each flag state.
        GameManager.Instance.isExistShadow.Subscribe(x => {

            if (this != null)
            {
                if (x)
                {
                    shadowText.SetText("24");
                }
                else
                {
                    shadowText.SetText("25");
                }
            }
        }) ;

        // Each of 0, 1 and 2 sets its own text; any other value matches no case and leaves the
        // label unchanged, which the bounds on the quality buttons keep from arising through this
        // page.
        GameManager.Instance.qualityIndex.Subscribe(x => {
            if (this != null)
            {
                switch (x)
                {
                    case 0:
                        qualityText.SetText("10");
                      
                        break;
                    case 1:
                        qualityText.SetText("9");
                       
                        break;
                    case 2:
                        qualityText.SetText("8");
                        
                        break;
                }
            }
        }) ;

        // Only left and right are handled; any other mode leaves the text unchanged.
        GameManager.Instance.operateMode.Subscribe(x => {
            if (this != null)
            {
                switch (x)
                {
                    case OperateMode.left:
                        operateText.SetText("7");
                        break;
                    case OperateMode.right:
                        operateText.SetText("6");
                        break;

                }
            }

        });

    }


}
