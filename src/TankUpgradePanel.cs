/*
 * Drives a tank model selection and upgrade screen. Three icons under tankIconBar stand for model
 * ids 1 to 3. The selected model sits large in the centre, the other two sit small to its sides,
 * and the left and right buttons slide them around as a ring with DOTween. selectModleIndex and
 * colorId are the shared state: Active reloads them from PlayerMgr, and the slide callbacks and
 * colour buttons change them, each change followed by refreshing the stat rows, colour buttons and
 * lock image. The upgrade button is a two-click confirm that raises the level in PlayerMgr and
 * fires onTankUpgradeEvent, whose handler redraws the centre icon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using HW.UI;
using System.Globalization;

public class TankUpgradePanel : TTUIPage
{
    MyButton backBt;
    MyButton settingBt;
    MyButton leftBt;
    MyButton rightBt;
    MyButton upgradeBt;
    MyButton selectBt;
    GameObject tankPanel;
    Transform propertyBar;
    Transform tankIconBar;
    Transform colorBar;
    GameObject lockImg;
    /// <summary>
    /// Colour shown for the selected model, compared with the int value of TankSKinColor entries;
    /// it reaches the player's equipped skin only when selectBt is pressed.
    /// </summary>
    int colorId = 0;
    Dictionary<int, Transform> tankIdDic;
    Dictionary<GameObject, TankSKinColor> colorBtDic;
    /// <summary>
    /// Cycles 0 to 1 to 2 on upgrade clicks and drops back to 0 right after the upgrade is applied,
    /// on Hide, and on either arrow click.
    /// </summary>
    int upgradeBtState = 0; //0默认状态，1展示升级状态，2升级状态
    /// <summary>
    /// Tint for icons that are off-centre or belong to a model the player does not own.
    /// </summary>
    Color greColor;

    Vector3 leftPos = new Vector3(1.8f, 0, 0.29f);
    Vector3 middlePos = new Vector3(0, 0, 0);
    Vector3 rightPos = new Vector3(-0.85f, 0, -1.24f);
    /// <summary>
    /// Model id 1 to 3 of the centred icon; the icon for model m is child m-1 of tankIconBar, so
    /// GetTankIndex(m-1) is the centre, GetTankIndex(m) the right slot and GetTankIndex(m-2) the
    /// left slot.
    /// </summary>
    [HideInInspector] int selectModleIndex = 1;
    [HideInInspector] int skinIndex = 1;

    //动画相关;
    Tween moveTween1;
    Tween moveTween2;
    Tween scalTween;
    /// <summary>
    /// Duration of a slide; the outgoing side icon shrinks away in half of it and grows back in the
    /// other half.
    /// </summary>
    float tweenTime = 0.2f;
    float smallScal = 0.6f;
    float bigScal = 1f;
    /// <summary>
    /// Slot offsets: the centre sits at (0, ydis) and the side slots at (±xdis, ydis2).
    /// </summary>
    float xdis = 450;
    float ydis = -15;
    float ydis2 = 27;
    /// <summary>
    /// Set while a slide runs so further arrow clicks are dropped; it is cleared when the shrink
    /// tween completes, at half of tweenTime.
    /// </summary>
    bool isTween;

    public TankUpgradePanel() : base(UIType.Normal, UIMode.NeedBack, UICollider.WithBg)
    {
        uiPath = "UIPanel/TankUpgradePanel";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);

        // 166/255, about 0.65 on each channel, fully opaque.
        greColor = new Color(166f / 255f, 166f / 255f, 166f / 255f, 1);
        tankIdDic = new Dictionary<int, Transform>();
        colorBtDic = new Dictionary<GameObject, TankSKinColor>();
        backBt = Find("backBt").GetComponent<MyButton>();
        settingBt = Find("setttingBt").GetComponent<MyButton>();
        leftBt = Find("leftBt").GetComponent<MyButton>();
        rightBt = Find("rightBt").GetComponent<MyButton>();
        propertyBar = Find("propertyBar").transform;
        upgradeBt = Find("upgradeBt").GetComponent<MyButton>();
        selectBt = Find("selectBt").GetComponent<MyButton>();

        tankIconBar = Find("tankIconBar").transform;
        colorBar = Find("colorBar").transform;
        lockImg = Find("lockImg");

        // Skin ids carry the model in the thousands, as in modelId*1000+101 below, so integer
        // division by 1000 gives the model: skin 2103 gives 2.
        selectModleIndex = PlayerMgr.GetCurrentSkinId() / 1000; //当前皮肤


        backBt.onClick.AddListener(() =>
        {
            Hide();
            TTUIPage.ShowPage<MainMenuePanel>();
        });
        // The state is reset even when the slide is refused because one is already running.
        rightBt.onClick.AddListener(() =>
        {
            RightAni();
            upgradeBtState = 0;
        });
        leftBt.onClick.AddListener(() =>
        {
            LeftAni();
            upgradeBtState = 0;
        });
        selectBt.onClick.AddListener(() =>
        {
            // Only owned models can be equipped; the skin chosen is that model's last skin for the
            // picked colorId.
            if (PlayerMgr.Instance.IsOwnerTankModle(selectModleIndex))
            {
                PlayerMgr.SetCurrentSkinId(PlayerMgr.Instance.GetLastSKinOfModle(selectModleIndex, colorId));
            }
        });
        upgradeBt.onClick.AddListener(() =>
        {
            // First click shows the next-level preview, second applies it; the cap at 2 keeps no
            // higher state from appearing.
            if (upgradeBtState < 2)
            {
                upgradeBtState++;
            }
            if (upgradeBtState == 1)
            {
                ShowPropertyNum(true);
            }
            else if (upgradeBtState == 2)
            {
                // Level is read and written for the centred model; ShowPropertyNum(false)
                // afterwards reads the new level, so it shows the new values and hides the button
                // once level 10 is reached.
                PlayerMgr.Instance.SetTankLvel(selectModleIndex, PlayerMgr.Instance.GetTankLvel(selectModleIndex) + 1);

                // OnTankUpgradeSuccess, registered in Awake, swaps the centre icon to the sprite
                // for the new level.
                GameEvent.onTankUpgradeEvent.Invoke(selectModleIndex);

                ShowPropertyNum(false);
                upgradeBtState = 0;
            }
        });
        settingBt.onClick.AddListener(() =>
        {
            TTUIPage.ShowPage<SettingPanel>();
        });

        // Paired with the removal in OnDestroy.
        GameEvent.onTankUpgradeEvent.AddListener(OnTankUpgradeSuccess);

        // Labels and icons are set once here; later refreshes only rewrite the numbers.
        // ShowPropertyNum relies on selectModleIndex being set above.
        ShowProperty();
        ShowPropertyNum();
    }

    public override void Active()
    {
        base.Active();

        // Re-read each time the page opens so a skin equipped through selectBt or elsewhere is the
        // one centred.
        selectModleIndex = PlayerMgr.GetCurrentSkinId() / 1000; //当前皮肤
        colorId = PlayerMgr.GetCurrentSkinColorId(selectModleIndex);
        ShowPropertyNum();
        ShowTank();
        ShowTankIcon();
        ShowTankSkinColor();
        // Icons take their colours at once without tweening, since nothing moves on open.
        UpdateShadowInNoTween();

        ShowUI();
    }

    void ShowUI()
    {
        // The lock image covers the centre when its model is not owned.
        if (PlayerMgr.Instance.IsOwnerTankModle(selectModleIndex))
        {
            lockImg.gameObject.SetActive(false);
        }
        else
        {
            lockImg.gameObject.SetActive(true);
        }
    }

    public override void Hide()
    {
        base.Hide();
        TTUIPage.ShowPage<MainMenuePanel>();
        upgradeBtState = 0;
    }

    /// <summary>
    /// 初始化坦克
    /// </summary>
    void ShowTank()
    {
        // Puts icons straight into the three slots. For model 1: child 0 goes to the centre, child
        // 1 (model 2) to the right at xdis, and GetTankIndex(-1)=2, model 3, to the left.
        tankIconBar.GetChild(GetTankIndex(selectModleIndex - 1)).localPosition = new Vector3(0, ydis, 0);
        tankIconBar.GetChild(GetTankIndex(selectModleIndex)).localPosition = new Vector3(xdis, ydis2, 0);
        tankIconBar.GetChild(GetTankIndex(selectModleIndex - 2)).localPosition = new Vector3(-xdis, ydis2, 0);
        tankIconBar.GetChild(GetTankIndex(selectModleIndex - 1)).localScale = Vector3.one * bigScal;
        tankIconBar.GetChild(GetTankIndex(selectModleIndex)).localScale = Vector3.one * smallScal;
        tankIconBar.GetChild(GetTankIndex(selectModleIndex - 2)).localScale = Vector3.one * smallScal;
    }


    /// <summary>
    /// 向左动画
    /// </summary>
    void LeftAni()
    {
        if (isTween)
        {
            return;
        }
        isTween = true;
        Debug.LogError("左移动：" + selectModleIndex + "  " + GetTankIndex(selectModleIndex - 1));
        // Brings the left-hand model into the centre: the centre icon slides right, the left icon
        // slides to the centre, and the right icon shrinks to nothing.
        moveTween1 = tankIconBar.GetChild(GetTankIndex(selectModleIndex -1)).DOLocalMove(new Vector3(xdis, ydis2, 0), tweenTime);
        moveTween2 = tankIconBar.GetChild(GetTankIndex(selectModleIndex -2)).DOLocalMove(new Vector3(0, ydis, 0), tweenTime);
        scalTween = tankIconBar.GetChild(GetTankIndex(selectModleIndex)).DOScale(0, tweenTime * 0.5f);
        // When the shrink ends the hidden icon moves to the left slot and grows back, so the icons
        // act as a ring. GetTankIndex(selectModleIndex) must still use the old index, hence the
        // update after it. For model 1: child 1 (model 2) wraps to the left and model 3 becomes
        // selected.
        scalTween.OnComplete(() =>
        {
            isTween = false;
            tankIconBar.GetChild(GetTankIndex(selectModleIndex)).localPosition = new Vector3(-xdis, ydis2, 0);
            tankIconBar.GetChild(GetTankIndex(selectModleIndex)).DOScale(smallScal, tweenTime * 0.5f);
            selectModleIndex = GetTankId(selectModleIndex -1);
            colorId = PlayerMgr.GetCurrentSkinColorId(selectModleIndex);
            ShowPropertyNum();
            ShowTankSkinColor();

            ShowUI();

        });
        // Passes the model that will be centred; selectModleIndex still holds the old one at this
        // point.
        UpdateShadowInTween(GetTankId(selectModleIndex -1));

        // The old centre shrinks to side size while the incoming one grows to full size.
        tankIconBar.GetChild(GetTankIndex(selectModleIndex - 1)).DOScale(smallScal, tweenTime);
        tankIconBar.GetChild(GetTankIndex(selectModleIndex - 2)).DOScale(bigScal, tweenTime);
    }

    void RightAni()
    {
        if (isTween)
        {
            return;
        }
        isTween = true;
        // Mirror of LeftAni: the centre slides left, the right icon slides in, and the left icon
        // shrinks, moves to the right slot and regrows; from model 3 the new index wraps through
        // GetTankId(4)=1.
        moveTween1 = tankIconBar.GetChild(GetTankIndex(selectModleIndex - 1)).DOLocalMove(new Vector3(-xdis, ydis2, 0), tweenTime);
        moveTween2 = tankIconBar.GetChild(GetTankIndex(selectModleIndex)).DOLocalMove(new Vector3(0, ydis, 0), tweenTime);
        scalTween = tankIconBar.GetChild(GetTankIndex(selectModleIndex - 2)).DOScale(0, tweenTime * 0.5f);
        scalTween.OnComplete(() =>
        {
            isTween = false;
            tankIconBar.GetChild(GetTankIndex(selectModleIndex - 2)).localPosition = new Vector3(xdis, ydis2, 0);
            tankIconBar.GetChild(GetTankIndex(selectModleIndex - 2)).DOScale(smallScal, tweenTime * 0.5f);
            selectModleIndex = GetTankId(selectModleIndex +1);
            colorId = PlayerMgr.GetCurrentSkinColorId(selectModleIndex);
            ShowPropertyNum();
            ShowTankSkinColor();
            ShowUI();
        });
        UpdateShadowInTween(GetTankId(selectModleIndex + 1));
        tankIconBar.GetChild(GetTankIndex(selectModleIndex - 1)).DOScale(smallScal, tweenTime);
        tankIconBar.GetChild(GetTankIndex(selectModleIndex)).DOScale(bigScal, tweenTime);
    }

    void ShowProperty()
    {
        for (int i = 0; i < propertyBar.childCount; i++)
        {
            // Each propertyBar row needs children named property, num and icon.
            MyText _txt = propertyBar.GetChild(i).Find("property").GetComponent<MyText>();
            MyText _txt1 = propertyBar.GetChild(i).Find("num").GetComponent<MyText>();
            Image _img = propertyBar.GetChild(i).Find("icon").GetComponent<Image>();
            // Rows 0 to 3 are HP, move speed, attack and range, the same order ShowPropertyNum
            // fills; rows past 3 get no label.
            switch (i)
            {
                case 0:
                    _txt.text = "生命值";
                    _img.sprite = Resources.Load<Sprite>("UI/生命值icon");
                    break;
                case 1:
                    _txt.text = "移动速度";
                    _img.sprite = Resources.Load<Sprite>("UI/移动速度icon");
                    break;
                case 2:
                    _txt.text = "攻击力";
                    _img.sprite = Resources.Load<Sprite>("UI/攻击力icon");
                    break;
                case 3:
                    _txt.text = "射程";
                    _img.sprite = Resources.Load<Sprite>("UI/射程icon");
                    break;
            }
        }
    }

    //isShowUpgrade 表示显是升级还是正常状态
    void ShowPropertyNum(bool isShowUpgrade = false)
    {
        //判断是否超过最高等级
        if (PlayerMgr.Instance.GetTankLvel(selectModleIndex) >= 10)
        {
            // Level 10 is the cap, so the upgrade button is hidden there.
            upgradeBt.gameObject.SetActive(false);
        }
        else
        {
            upgradeBt.gameObject.SetActive(true);

        }

        TankUpgradeData upgNow = DataMgr.Instance.GetTankUpgradeInfo(selectModleIndex, PlayerMgr.Instance.GetTankLvel(selectModleIndex)); //当前属性
        // Base stats come from skin id selectModleIndex*1000+skinIndex; skinIndex stays 1 in this
        // class, so model 2 reads skin 2001 whatever colour is picked.
        SkinProperty skinData = DataMgr.Instance.GetSkinPropertyData( selectModleIndex*1000+skinIndex); //当前皮肤属性
        TankUpgradeData upgNext = null; //下一等级属性
        if (isShowUpgrade) //如果等于1，显示升级属性
        {
            // Needs a table row for level+1; the preview is reached only by clicking the upgrade
            // button, which is hidden at level 10.
            upgNext = DataMgr.Instance.GetTankUpgradeInfo(selectModleIndex, PlayerMgr.Instance.GetTankLvel(selectModleIndex) + 1);

            // The confirm child replaces the coin price while the preview is shown.
            upgradeBt.transform.Find("confirm").gameObject.SetActive(true);
            upgradeBt.transform.Find("coin").gameObject.SetActive(false);
        }
        else
        {
            upgradeBt.transform.Find("confirm").gameObject.SetActive(false);
            upgradeBt.transform.Find("coin").gameObject.SetActive(true);
        }

        // Both coin texts show the cost stored on the current level's row.
        upgradeBt.transform.Find("coin/coinTxt1").GetComponent<MyText>().text = upgNow.consumeCoin;
        upgradeBt.transform.Find("coin/coinTxt2").GetComponent<MyText>().text = upgNow.consumeCoin;

        for (int i = 0; i < propertyBar.childCount; i++)
        {
            MyText _txt1 = propertyBar.GetChild(i).Find("num").GetComponent<MyText>();
            switch (i)
            {
                case 0:
                    if (isShowUpgrade)
                    {
                        // The stats are strings, so this is a text comparison; an increase is
                        // shown only when the strings differ.
                        if (upgNow.hp != upgNext.hp)
                        {
                            // Value is base stat times (1 + percent/100): base 200 with hp "15"
                            // gives 230, next level "20" gives 240, shown as 230 followed by a
                            // green +10. Base must parse as an int and percents as
                            // invariant-culture floats, or Parse throws.
                            float f1 = int.Parse(skinData.fullHp) * (1 + (float.Parse(upgNow.hp, CultureInfo.InvariantCulture) / 100));
                            float f2 = int.Parse(skinData.fullHp) * (1 + (float.Parse(upgNext.hp, CultureInfo.InvariantCulture) / 100));
                            _txt1.text = $"{System.Math.Round(f1, 2)}<color=#63E820FF>+{System.Math.Round(f2 - f1, 2)}</color>";
                        }
                        else
                        {
                            // Same formula without the green increase when the next level leaves
                            // this stat unchanged.
                            _txt1.text = (int.Parse(skinData.fullHp) * (1 + (float.Parse(upgNow.hp, CultureInfo.InvariantCulture) / 100))).ToString();
                        }

                    }
                    else
                    {
                        _txt1.text = (int.Parse(skinData.fullHp) * (1 + (float.Parse(upgNow.hp, CultureInfo.InvariantCulture) / 100))).ToString();
                    }
                    break;
                case 1:
                    if (isShowUpgrade)
                    {
                        if (upgNow.moveSpeed != upgNext.moveSpeed)
                        {
                            float f1 = int.Parse(skinData.moveSpeed) * (1 + (float.Parse(upgNow.moveSpeed, CultureInfo.InvariantCulture) / 100));
                            float f2 = int.Parse(skinData.moveSpeed) * (1 + (float.Parse(upgNext.moveSpeed, CultureInfo.InvariantCulture) / 100));
                            _txt1.text = $"{System.Math.Round(f1, 2)}<color=#63E820FF>+{System.Math.Round(f2 - f1, 2)}</color>";
                        }
                        else
                        {
                            _txt1.text = (int.Parse(skinData.moveSpeed) * (1 + (float.Parse(upgNow.moveSpeed, CultureInfo.InvariantCulture) / 100))).ToString();
                        }

                    }
                    else
                    {
                        _txt1.text = (int.Parse(skinData.moveSpeed) * (1 + (float.Parse(upgNow.moveSpeed, CultureInfo.InvariantCulture) / 100))).ToString();
                    }
                    break;
                case 2:
                    if (isShowUpgrade)
                    {
                        if (upgNow.attack != upgNext.attack)
                        {
                            float f1 = int.Parse(skinData.attack) * (1 + (float.Parse(upgNow.attack, CultureInfo.InvariantCulture) / 100));
                            float f2 = int.Parse(skinData.attack) * (1 + (float.Parse(upgNext.attack, CultureInfo.InvariantCulture) / 100));
                            _txt1.text = $"{System.Math.Round(f1, 2)}<color=#63E820FF>+{System.Math.Round(f2 - f1, 2)}</color>";
                        }
                        else
                        {
                            _txt1.text = (int.Parse(skinData.attack) * (1 + (float.Parse(upgNow.attack, CultureInfo.InvariantCulture) / 100))).ToString();
                        }

                    }
                    else
                    {
                        _txt1.text = (int.Parse(skinData.attack) * (1 + (float.Parse(upgNow.attack, CultureInfo.InvariantCulture) / 100))).ToString();
                    }
                    break;
                case 3:
                    if (isShowUpgrade)
                    {
                        if (upgNow.shootRange != upgNext.shootRange)
                        {
                            // Range takes the skin's bulletRange as base and the level's
                            // shootRange as the percent.
                            float f1 = int.Parse(skinData.bulletRange) * (1 + (float.Parse(upgNow.shootRange, CultureInfo.InvariantCulture) / 100));
                            float f2 = int.Parse(skinData.bulletRange) * (1 + (float.Parse(upgNext.shootRange, CultureInfo.InvariantCulture) / 100));
                            _txt1.text = $"{System.Math.Round(f1, 2)}<color=#63E820FF>+{System.Math.Round(f2 - f1, 2)}</color>";
                        }
                        else
                        {
                            _txt1.text = (int.Parse(skinData.bulletRange) * (1 + (float.Parse(upgNow.shootRange, CultureInfo.InvariantCulture) / 100))).ToString();
                        }

                    }
                    else
                    {
                        _txt1.text = (int.Parse(skinData.bulletRange) * (1 + (float.Parse(upgNow.shootRange, CultureInfo.InvariantCulture) / 100))).ToString();
                    }
                    break;
            }
        }
    }

    void ShowTankIcon()
    {

        for (int i = 0; i < tankIconBar.childCount; i++)
        {
            // Child i shows model i+1, so child order must match model ids.
            int modelId = i + 1;
            int skinId = 0;
            if (PlayerMgr.Instance.IsOwnerTankModle(modelId))
            {
                // Owned models show their last skin; unowned ones show skin modelId*1000+101.
                skinId = PlayerMgr.Instance.GetLastSKinOfModle(modelId);
            }
            else
            {
                skinId = modelId * 1000 + 101;
            }
            int[] idDic = TankSkinAndModleMgr.GetSkinInfo(skinId);
            // GetSkinInfo's three values fill the sprite path tank_{0}_lv{1}_skin{2} under
            // Resources/TankSkin.
            tankIconBar.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>($"TankSkin/tank_{idDic[0]}_lv{idDic[1]}_skin{idDic[2]}");

        }
    }

    void ShowTankSkinColor()
    {
        List<TankSKinColor> tankSkinColorList = DataMgr.Instance.GetTankSkinColors(selectModleIndex);
        // Dictionary and listeners are rebuilt on every call; removing listeners first keeps a
        // click from also running handlers from earlier calls.
        colorBtDic.Clear();
        //隐藏所有控件
        foreach (Transform cTrans in colorBar)
        {
            cTrans.gameObject.SetActive(false);
            cTrans.GetComponent<MyButton>().onClick.RemoveAllListeners();
        }

        // colorBar needs at least as many children as the model has colours, or GetChild throws.
        for (int i = 0; i < tankSkinColorList.Count; i++)
        {
            colorBar.GetChild(i).gameObject.SetActive(true);
            // Copy of i for the closure so each button keeps its own index.
            int tempIndex = i;
            colorBtDic.Add(colorBar.GetChild(i).gameObject, tankSkinColorList[i]);
            colorBar.GetChild(i).Find("colorImg").GetComponent<Image>().color = TankSkinAndModleMgr.GetTankSkinColor(tankSkinColorList[i]);
            // Marks the button whose colour matches colorId.
            if ((int)tankSkinColorList[i] == colorId)
            {
                colorBar.GetChild(i).Find("choiceImg").gameObject.SetActive(true);
            }
            else
            {
                colorBar.GetChild(i).Find("choiceImg").gameObject.SetActive(false);
            }
            colorBar.GetChild(tempIndex).GetComponent<MyButton>().onClick.AddListener(() =>
            {
                // A colour click changes only colorId and the centre sprite, keeping the level
                // part from the model's last skin; calling ShowTankSkinColor again moves the
                // choice mark.
                colorId = (int)colorBtDic[colorBar.GetChild(tempIndex).gameObject];
                int[] idDic = TankSkinAndModleMgr.GetSkinInfo(PlayerMgr.Instance.GetLastSKinOfModle(selectModleIndex));
                tankIconBar.GetChild(GetTankIndex(selectModleIndex - 1)).GetComponent<Image>().sprite = Resources.Load<Sprite>($"TankSkin/tank_{idDic[0]}_lv{idDic[1]}_skin{colorId}");
                ShowTankSkinColor();
                Debug.Log($"点击换皮肤：{idDic[0]} {idDic[1] }  {colorId} {colorBar.GetChild(tempIndex).gameObject.name}");
            });

        }
    }

    //===================================================================================
    public int GetTankIndex(int index)
    {
        // Wraps one step only: -1 becomes 2 and 3 becomes 0. Callers pass selectModleIndex-2 up to
        // selectModleIndex with ids 1 to 3, so inputs stay in -1..3.
        if (index < 0)
        {
            index = 2;
        }
        else if (index > 2)
        {
            index = 0;
        }
        return index;
    }

    public int GetTankId(int index)
    {
        // Same one-step wrap for model ids: 0 becomes 3 and 4 becomes 1.
        if (index < 1)
        {
            index = 3;
        }
        else if (index > 3)
        {
            index = 1;
        }
        return index;
    }

    void OnTankUpgradeSuccess(int modleId)
    {
        //升级成功后改变坦克图标
        int[] idDic = TankSkinAndModleMgr.GetSkinInfo(PlayerMgr.Instance.GetLastSKinOfModle(selectModleIndex));
        // Level part of the path comes from DataMgr's mapping of the upgraded model's new level,
        // the model part from selectModleIndex's last skin; they agree because this panel raises
        // the event for selectModleIndex.
        tankIconBar.GetChild(GetTankIndex(selectModleIndex - 1)).GetComponent<Image>().sprite = Resources.Load<Sprite>($"TankSkin/tank_{idDic[0]}_lv{DataMgr.Instance.GetTankModleLevel(modleId, PlayerMgr.Instance.GetTankLvel(modleId))}_skin{colorId}");
    }


    /// <summary>
    /// 拖动动画过程中设置阴影颜色，当前选中皮肤显示颜色为白色
    /// </summary>
    /// <param name="currentSeleteId"></param>
    void UpdateShadowInTween(int currentSeleteId)
    {
        // Lock image stays hidden while sliding; ShowUI in the completion callback shows it again
        // when needed.
        lockImg.SetActive(false);
        //改变左边皮肤的颜色为当前皮肤
        if (PlayerMgr.Instance.IsOwnerTankModle(GetTankId(selectModleIndex))) 
        {
            // GetTankId leaves an id of 1 to 3 unchanged, so this tints the outgoing centre by
            // whether its own model is owned.
            tankIconBar.GetChild(GetTankIndex(selectModleIndex -1)).GetComponent<Image>().DOColor(Color.white, tweenTime);
        }
        else
        {
            tankIconBar.GetChild(GetTankIndex(selectModleIndex - 1)).GetComponent<Image>().DOColor(greColor, tweenTime);
        }

        // The new centre turns white when its model is owned, grey otherwise, as in UpdateShadowInNoTween.
        tankIconBar.GetChild(GetTankIndex(currentSeleteId -1)).GetComponent<Image>().DOColor(PlayerMgr.Instance.IsOwnerTankModle(currentSeleteId) ? Color.white : greColor, tweenTime);
        //改变之前的皮肤为阴影色
        tankIconBar.GetChild(GetTankIndex(currentSeleteId)).GetComponent<Image>().DOColor(greColor, tweenTime);
        // The icons on either side of the new centre fade to grey.
        tankIconBar.GetChild(GetTankIndex(currentSeleteId -2)).GetComponent<Image>().DOColor(greColor, tweenTime);
    }

    void UpdateShadowInNoTween()
    {
        //改变左边皮肤的颜色为当前皮肤
        if (PlayerMgr.Instance.IsOwnerTankModle(GetTankId(selectModleIndex))) 
        {
            // Centre turns white when owned, grey when not, with no fade.
            tankIconBar.GetChild(GetTankIndex(selectModleIndex - 1)).GetComponent<Image>().color = Color.white;
        }
        else
        {
            tankIconBar.GetChild(GetTankIndex(selectModleIndex -1)).GetComponent<Image>().color =  greColor;
        }

        //以下两个为灰色
        tankIconBar.GetChild(GetTankIndex(selectModleIndex)).GetComponent<Image>().color = greColor;
        tankIconBar.GetChild(GetTankIndex(selectModleIndex -2 )).GetComponent<Image>().color = greColor;
    }


    private void OnDestroy()
    {
        Object.Destroy(tankPanel);
        // Removes the handler Awake added.
        GameEvent.onTankUpgradeEvent.RemoveListener(OnTankUpgradeSuccess);
    }
}
