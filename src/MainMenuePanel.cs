/*
 * Runs the main menu: a three-tank carousel in tankBar, the coin count, and buttons that open
 * other pages or load a level. The selected model id currentSeleteId runs from 1 to 3, and model n
 * is shown by tankBar child n-1; GetTankId and GetTankIndex wrap ids and indexes around that ring.
 * Active rebuilds the carousel from the saved skin. A swipe on the slide area, measured between
 * OnPointerDown and OnPointerUp, rotates the tanks with DOTween and changes the selection once the
 * shrink tween ends. ShowTitle and the two shadow methods keep the level, card, lock and tint in
 * step with the selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Easy2dPanel;
using HW.UI;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainMenuePanel : TTUIPage {

    MyButton playBt;
    MyButton tank1;
    MyButton tank2;
    MyButton settingBt;
    MyButton menueBt;
    MyButton skinBt;
    MyButton rankBt;
    MyButton taskBt;
    MyButton shopBt;
    MyButton headBt;

    MyText coinCountTxt;
    MyText levelTxt;
    MyText cardTxt;
    Transform slideEveTri;
    Transform tankBar;

    Image sliderImg;
    Image cardIcon;

    GameObject lockImg;

    Text tipTxt;

    Vector2 downPos;
    Vector2 upPos;
    /// <summary>
    /// Grey tint used for the side tanks and for an unowned centre tank.
    /// </summary>
    Color greColor;
    Transform tankTitle;

    /// <summary>
    /// Carousel layout: the centre tank sits at (0, ydis) scaled by bigScal, the side tanks sit at
    /// (±xdis, ydis2) scaled by smallScal, and moves last tweenTime seconds.
    /// </summary>
    float tweenTime = 0.5f;
    float smallScal = 1.5f;
    float bigScal = 2.3f;
    float xdis = 500f;
    float ydis = 30;
    float ydis2 = 125;

    Tween scalTween;
    Tween moveTween1;
    Tween moveTween2;

    public MainMenuePanel() : base(UIType.Normal, UIMode.DoNothing, UICollider.WithBg) {
        uiPath = "UIPanel/MainMenuePanel";
    }

    /// <summary>
    /// Selected model id, 1 to 3; its tank is tankBar child currentSeleteId - 1.
    /// </summary>
    int currentSeleteId = 0;
    public override void Awake(GameObject go) {
        base.Awake(go);
        greColor = new Color(0.651f, 0.651f, 0.651f, 1);
        playBt = Find("playBt").GetComponent<MyButton>();
        tank1 = Find("tank1").GetComponent<MyButton>();
        tank2 = Find("tank2").GetComponent<MyButton>();
        settingBt = Find("setttingBt").GetComponent<MyButton>();
        menueBt = Find("menueBt").GetComponent<MyButton>();
        skinBt = Find("skinBt").GetComponent<MyButton>();
        tipTxt = Find("tipTxt").GetComponent<Text>();
        slideEveTri = Find("slide").transform;
        tankBar = Find("tankBar").transform;
        taskBt = Find("taskBt").GetComponent<MyButton>();
        rankBt = Find("rankBt").GetComponent<MyButton>();
        shopBt = Find("shopBt").GetComponent<MyButton>();
        headBt = Find("headBt").GetComponent<MyButton>();
        coinCountTxt = Find("coinCountTxt").GetComponent<MyText>();

        levelTxt = Find("levelTxt").GetComponent<MyText>();
        cardTxt = Find("cardTxt").GetComponent<MyText>();
        sliderImg = Find("sliderImg").GetComponent<Image>();
        cardIcon = Find("cardIcon").GetComponent<Image>();
        tankTitle = Find("tankTitle").transform;
        lockImg = Find("lockImg");
        skinBt.onClick.AddListener(() => {
            ShowPage<TankUpgradePanel>();
            Hide();
        });

        shopBt.onClick.AddListener(() => {
            GameManager.ShowTip("敬请期待");
        });
        rankBt.onClick.AddListener(() => {
            GameManager.ShowTip("敬请期待");
        });
        headBt.onClick.AddListener(() => {
            GameManager.ShowTip("敬请期待");
        });
        taskBt.onClick.AddListener(() => {
            GameManager.ShowTip("敬请期待");
        });

        playBt.onClick.AddListener(() => {
            // Loads the next level after the best passed one. From the last level (16) on, it replays
            // maxPasstLevel instead, e.g. 5 loads 6 but 16 loads 16.
            if (GameManager.Instance.maxPasstLevel < GameManager.Instance.totalLevel) {
                SceneMgr.Instance.LoadGameingScenes(GameManager.Instance.maxPasstLevel + 1);
            } else {
                SceneMgr.Instance.LoadGameingScenes(GameManager.Instance.maxPasstLevel);
            }
        });
        settingBt.onClick.AddListener(() => {
            ShowPage<SettingPanel>();
        });
        menueBt.onClick.AddListener(() => {
            ShowPage<ChoiceLevelPanel>();
        });

        GameManager.isInPlayScenes = false;
        TjTools.Instance.AddEventTrigger(slideEveTri, EventTriggerType.PointerDown, OnPointerDown);
        TjTools.Instance.AddEventTrigger(slideEveTri, EventTriggerType.PointerUp, OnPointerUp);
        MonoCtr.Instance.RunCoroutine(ShowUpgrade());
        // Updates the coin label on every change. Unity's overloaded null check skips the update
        // once the label has been destroyed.
        PlayerMgr.coinCount.Subscribe(x => {
            if (coinCountTxt != null) {
                coinCountTxt.text = x.ToString();
            }
        });

    }

    /// <summary>
    /// Started from Awake. When GameManager.isShowUpgrade is set, it waits a frame, swaps this page
    /// for TankUpgradePanel and clears the flag so the redirect does not repeat.
    /// </summary>
    IEnumerator ShowUpgrade() {
        if (GameManager.isShowUpgrade) {
            yield return 0;
            ShowPage<TankUpgradePanel>();
            Hide();
            GameManager.isShowUpgrade = false;
        }
    }

    public override void Active() {
        base.Active();

        // Skin ids carry the model in the thousands, so skin 3101 selects model 3.
        currentSeleteId = PlayerMgr.GetCurrentSkinId() / 1000;
        ShowTank();
        ShowTankIcon();
        ShowTitle();
    }

    /// <summary>
    /// For an owned model, shows its level and its cards out of level*10, with the slider at that
    /// fraction: level 3 with 12 cards shows 12/30 and fills 0.4. Only models 1 and 2 set a card
    /// icon, so model 3 keeps whatever sprite was there. An unowned model hides the title and shows
    /// the lock.
    /// </summary>
    void ShowTitle() {
        if (PlayerMgr.Instance.IsOwnerTankModle(currentSeleteId)) {
            tankTitle.gameObject.SetActive(true);
            lockImg.gameObject.SetActive(false);
            switch (currentSeleteId) {
                case 1:
                    cardIcon.sprite = Resources.Load<Sprite>("card/card1");
                    break;
                case 2:
                    cardIcon.sprite = Resources.Load<Sprite>("card/card2");
                    break;
                default:
                    break;
            }

            levelTxt.text = PlayerMgr.Instance.GetTankLvel(currentSeleteId).ToString();
            cardTxt.text = PlayerMgr.Instance.GetCard(currentSeleteId) + "/" + PlayerMgr.Instance.GetTankLvel(currentSeleteId) * 10;
            sliderImg.fillAmount = (float)PlayerMgr.Instance.GetCard(currentSeleteId) / (PlayerMgr.Instance.GetTankLvel(currentSeleteId) * 10);

        } else {
            tankTitle.gameObject.SetActive(false);
            lockImg.gameObject.SetActive(true);
        }
    }

    private void OnPointerDown(BaseEventData data) {
        downPos = Input.mousePosition;
    }

    /// <summary>
    /// With id 1, the centre is child 0, the right side is child GetTankIndex(1) = 1 and the left
    /// side is child GetTankIndex(-1) = 2.
    /// </summary>
    private void ShowTank() {
        tankBar.GetChild(GetTankIndex(currentSeleteId - 1)).localPosition = new Vector3(0, ydis, 0);
        tankBar.GetChild(GetTankIndex(currentSeleteId)).localPosition = new Vector3(xdis, ydis2, 0);
        tankBar.GetChild(GetTankIndex(currentSeleteId - 2)).localPosition = new Vector3(-xdis, ydis2, 0);
        tankBar.GetChild(GetTankIndex(currentSeleteId - 1)).localScale = Vector3.one * bigScal;
        tankBar.GetChild(GetTankIndex(currentSeleteId)).localScale = Vector3.one * smallScal;
        tankBar.GetChild(GetTankIndex(currentSeleteId - 2)).localScale = Vector3.one * smallScal;
        UpdateShadowInNoTween();
    }

    /// <summary>
    /// Sets each child's sprite from a skin of model i + 1, using the last skin chosen when the
    /// model is owned.
    /// </summary>
    void ShowTankIcon() {
        for (int i = 0; i < tankBar.childCount; i++) {
            int currentId = i + 1;
            int skinId = 0;
            if (PlayerMgr.Instance.IsOwnerTankModle(currentId)) {
                skinId = PlayerMgr.Instance.GetLastSKinOfModle(currentId);
            } else {
                // Models that aren't owned show skin id model*1000+101, e.g. 3 gives 3101. The
                // first three entries of GetSkinInfo fill the sprite path.
                skinId = currentId * 1000 + 101;
            }
            int[] idDic = TankSkinAndModleMgr.GetSkinInfo(skinId);
            tankBar.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>(string.Format("TankSkin/tank_{0}_lv{1}_skin{2}", idDic[0], idDic[1], idDic[2]));
        }
    }


    /// <summary>
    /// A swipe to the right turns the ring so the left tank comes to the centre and the centre tank
    /// moves right. The right tank shrinks to 0 over half the time, jumps to the left and grows
    /// back. A left swipe mirrors this, and equal x positions start no tween.
    /// </summary>
    private void OnPointerUp(BaseEventData data) {
        upPos = Input.mousePosition;
        if (upPos.x > downPos.x) {
            moveTween1 = tankBar.GetChild(GetTankIndex(currentSeleteId - 1)).DOLocalMove(new Vector3(xdis, ydis2, 0), tweenTime);
            moveTween2 = tankBar.GetChild(GetTankIndex(currentSeleteId - 2)).DOLocalMove(new Vector3(0, ydis, 0), tweenTime);
            scalTween = tankBar.GetChild(GetTankIndex(currentSeleteId)).DOScale(0, tweenTime * 0.5f);
            // The callback still reads the old currentSeleteId, so it moves the tank that just
            // shrank; only then is the id advanced. With id 2 on a right swipe, child 2 shrinks
            // and moves left, and the id becomes GetTankId(1) = 1.
            scalTween.OnComplete(() => {
                tankBar.GetChild(GetTankIndex(currentSeleteId)).localPosition = new Vector3(-xdis, ydis2, 0);
                tankBar.GetChild(GetTankIndex(currentSeleteId)).DOScale(smallScal, tweenTime * 0.5f);
                currentSeleteId = GetTankId(currentSeleteId - 1);
                // Only an owned model becomes the saved skin, so selecting a locked tank leaves
                // the saved skin as it was.
                if (PlayerMgr.Instance.IsOwnerTankModle(currentSeleteId)) {
                    PlayerMgr.SetCurrentSkinId(PlayerMgr.Instance.GetLastSKinOfModle(currentSeleteId));
                }
                ShowTitle();
            });
            // Tints with the id the swipe is heading to, before currentSeleteId changes, so the
            // colours fade while the tanks move.
            UpdateShadowInTween(GetTankId(currentSeleteId - 1));
            tankBar.GetChild(GetTankIndex(currentSeleteId - 1)).DOScale(smallScal, tweenTime);
            tankBar.GetChild(GetTankIndex(currentSeleteId - 2)).DOScale(bigScal, tweenTime);


        } else if (upPos.x < downPos.x) {
            moveTween1 = tankBar.GetChild(GetTankIndex(currentSeleteId - 1)).DOLocalMove(new Vector3(-xdis, ydis2, 0), tweenTime);
            moveTween2 = tankBar.GetChild(GetTankIndex(currentSeleteId)).DOLocalMove(new Vector3(0, ydis, 0), tweenTime);
            scalTween = tankBar.GetChild(GetTankIndex(currentSeleteId - 2)).DOScale(0, tweenTime * 0.5f);
            // Mirror of the right swipe: the old left tank shrinks and moves to the right side,
            // and the id steps up, so 3 wraps to GetTankId(4) = 1.
            scalTween.OnComplete(() => {
                tankBar.GetChild(GetTankIndex(currentSeleteId - 2)).localPosition = new Vector3(xdis, ydis2, 0);
                tankBar.GetChild(GetTankIndex(currentSeleteId - 2)).DOScale(smallScal, tweenTime * 0.5f);
                currentSeleteId = GetTankId(currentSeleteId + 1);
                if (PlayerMgr.Instance.IsOwnerTankModle(currentSeleteId)) {
                    PlayerMgr.SetCurrentSkinId(PlayerMgr.Instance.GetLastSKinOfModle(currentSeleteId));
                }
                ShowTitle();
            });
            UpdateShadowInTween(GetTankId(currentSeleteId + 1));
            tankBar.GetChild(GetTankIndex(currentSeleteId - 1)).DOScale(smallScal, tweenTime);
            tankBar.GetChild(GetTankIndex(currentSeleteId)).DOScale(bigScal, tweenTime);
        }
        moveTween1.SetEase(Ease.OutQuint);
        moveTween2.SetEase(Ease.OutQuint);
    }

    /// <summary>
    /// Wraps a child index into 0..2: any negative value gives 2 and any value above 2 gives 0.
    /// Only a one-step overshoot lands on the ring neighbour, e.g. -1 gives 2 and 3 gives 0.
    /// </summary>
    public int GetTankIndex(int index) {
        if (index < 0) {
            index = 2;
        } else if (index > 2) {
            index = 0;
        }

        return index;
    }

    /// <summary>
    /// Wraps a model id into 1..3 in the same way: 0 or less gives 3 and above 3 gives 1, so 4
    /// gives 1. It also logs the value it receives.
    /// </summary>
    public int GetTankId(int index) {
        Debug.Log("当前选择：" + index);

        if (index < 1) {
            index = 3;
        } else if (index > 3) {
            index = 1;
        }

        return index;
    }

    /// <summary>
    /// The parameter hides the field and holds the id the ring is moving to. The centre tank fades
    /// to white if that model is owned and to grey otherwise, and both sides fade to grey. The lock
    /// is hidden during the tween; ShowTitle shows it again afterwards for an unowned model.
    /// </summary>
    void UpdateShadowInTween(int currentSeleteId) {
        lockImg.SetActive(false);
        if (PlayerMgr.Instance.IsOwnerTankModle(GetTankId(currentSeleteId))) {
            tankBar.GetChild(GetTankIndex(currentSeleteId - 1)).GetComponent<Image>().DOColor(Color.white, tweenTime);
        } else {
            tankBar.GetChild(GetTankIndex(currentSeleteId - 1)).GetComponent<Image>().DOColor(greColor, tweenTime);
        }
        tankBar.GetChild(GetTankIndex(currentSeleteId)).GetComponent<Image>().DOColor(greColor, tweenTime);
        tankBar.GetChild(GetTankIndex(currentSeleteId - 2)).GetComponent<Image>().DOColor(greColor, tweenTime);
    }

    /// <summary>
    /// Applies the same tint rule as UpdateShadowInTween at once, using the current id, when the
    /// carousel is rebuilt.
    /// </summary>
    void UpdateShadowInNoTween() {
        if (PlayerMgr.Instance.IsOwnerTankModle(GetTankId(currentSeleteId))) {
            tankBar.GetChild(GetTankIndex(currentSeleteId - 1)).GetComponent<Image>().color = Color.white;
        } else {
            tankBar.GetChild(GetTankIndex(currentSeleteId - 1)).GetComponent<Image>().color = greColor;
        }
        tankBar.GetChild(GetTankIndex(currentSeleteId)).GetComponent<Image>().color = greColor;
        tankBar.GetChild(GetTankIndex(currentSeleteId - 2)).GetComponent<Image>().color = greColor;
    }
}
