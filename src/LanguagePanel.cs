/*
 * Lets the player pick a language. Awake builds one button per Language value from a template
 * item; each button sets GameManager.currentLanguage and repaints the list. The back button
 * returns to SettingPanel, and RefleshBt marks the selected entry.
 */
using System;
using HW.UI;
using UnityEngine;
using UnityEngine.UI;

public class LanguagePanel : TTUIPage {

    GameObject item;
    Transform itemBar;
    public LanguagePanel() : base(UIType.Normal, UIMode.NeedBack, UICollider.WithBg) {
        uiPath = "UIPanel/LanguagePanel";
    }


    MyButton backBt;
    public override void Awake(GameObject go) {
        itemBar = Find("itemBar").transform;
        item = itemBar.GetChild(0).gameObject;
        backBt = Find("backBt").GetComponent<MyButton>();
        backBt.onClick.AddListener(() => {
            Hide();
            ShowPage<SettingPanel>();
        });

        // Child i stands for (Language)i, so the list matches the enum only while its values run
        // 0, 1, 2 and so on.
        for (int i = 0; i < Enum.GetValues(typeof(Language)).Length; i++) {
            // A copy is made on each pass because a lambda that captured the for variable would
            // see its final value when clicked.
            int tempIndex = i;

            // When the bar has fewer children than languages, the first child is cloned; the clone
            // is appended last, so child i exists for the lines below.
            if (i > itemBar.childCount - 1) {
                GameObject.Instantiate(item, itemBar);
            }

            itemBar.GetChild(tempIndex).GetComponent<MyButton>().onClick.AddListener(() => {
                GameManager.currentLanguage.Value = (Language)tempIndex;
                RefleshBt();
            });
            // Both text children get the same name. GetLanguage returns an empty string for any
            // value it does not list.
            itemBar.GetChild(tempIndex).GetChild(0).GetComponent<MyText>().text = GetLanguage((Language)tempIndex);
            itemBar.GetChild(tempIndex).GetChild(1).GetComponent<MyText>().text = GetLanguage((Language)tempIndex);
        }
        RefleshBt();
    }

    /// <summary>
    /// Loops over every child, extra ones included. The child whose index equals the current
    /// language gets the yellowToggle sprite and the rest get blueBt.
    /// </summary>
    void RefleshBt() {
        for (int i = 0; i < itemBar.childCount; i++) {
            if ((int)GameManager.currentLanguage.Value == i) {
                itemBar.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/yellowToggle");
            } else {
                itemBar.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/blueBt");
            }
        }
    }

    string GetLanguage(Language lg) {
        switch (lg) {
            case Language.Chinese:
                return "中文简体";
            case Language.tradeChinese:
                return "中文繁体";
            case Language.English:
                return "English";
            default:
                return string.Empty;
        }
    }
}
