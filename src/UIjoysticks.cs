/*
 * Drives the skill button. Pressing btShow while the skill is charged shows a sector indicator on
 * the player's turret. For SanShe, dragging moves the knob btMove inside the zone circle and turns
 * the turret to match. Releasing fires the skill through SKillMgr and sets skillEnergyValue back
 * to 0. Charge comes from PlayerMgr.skillEnergyValue, which sets isCool and fills btShadow with
 * the missing share. isPress, set only by a press that is not cooling, gates the drag and release
 * handlers. The component also shows skillProgressEvent on a ring and places itself by
 * operateMode.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;
using UniRx;

public class UIjoysticks : MonoBehaviour
{

    /// <summary>
    /// While true, presses are ignored. It is set by the energy subscription.
    /// </summary>
    private bool isCool;
    private Image skillProgress;

    private Image btShadow;

    private Vector3 initPosition;
    private Vector3 initLocalPosition;
    private RectTransform btMove;
    private Transform btShow;
    private Transform zone;

    /// <summary>
    /// r is the radius that caps the knob's distance and scales the joystick values.
    /// </summary>
    private float r;
    private float R;

    private bool isPress;//按下状态
    private Vector2 tempDir;//点击技能按钮时的方向


    private Transform shanXingTf;

    Touch touch;

    Vector2 uisize, screenpos2, screenpos;
    float joyPositionX = 0;
    float joyPositionY = 0;

    Vector3 touchPos;
    /// <summary>
    /// Holds the pending HideSkillProgress coroutine so a newer progress value can cancel it.
    /// </summary>
    private Coroutine skillCoroutine;
    private IDisposable energySubscription;
    private IDisposable operateModeSubscription;


    private void Start()
    {
        isPress = false; //不点击技能键的时候技能处于不可用状态
        btMove = TjTools.Instance.Find(this.gameObject, "btMove").GetComponent<RectTransform>();
        zone = TjTools.Instance.Find(this.gameObject, "zone").transform;
        btShow = TjTools.Instance.Find(this.gameObject, "btShow").transform;
        skillProgress = TjTools.Instance.Find(this.gameObject, "sliderCirlcle").GetComponent<Image>();
        btShadow = TjTools.Instance.Find(this.gameObject, "btShadow").GetComponent<Image>();

        // Both rings start empty until energy or progress values arrive.
        skillProgress.fillAmount = 0;
        btShadow.fillAmount = 0;

        // GetComponentInParent also checks btShow itself, so this is btShow's own transform.
        // SetSkillPos sets initPosition again whenever the operate mode changes.
        initPosition = btShow.GetComponentInParent<RectTransform>().position;//初始位置
        initLocalPosition = btShow.GetComponentInParent<RectTransform>().localPosition;//初始局部位置

        btMove.gameObject.SetActive(false);
        zone.gameObject.SetActive(false);

        TjTools.Instance.AddEventTrigger(btShow, EventTriggerType.PointerDown, OnDragBegain);//开始拖拽
        TjTools.Instance.AddEventTrigger(btShow, EventTriggerType.Drag, OnDragIng);//拖拽中
        TjTools.Instance.AddEventTrigger(btShow, EventTriggerType.PointerUp, OnDragEnd);//结束拖拽

        R = Vector3.Distance(transform.position, TjTools.Instance.Find(this.gameObject, "move").transform.position);//player到技能摇杆中心的距离
        r = zone.GetComponent<RectTransform>().sizeDelta.x / 2;//技能摇杆范围的半径

        GameEvent.skillProgressEvent.AddListener(ShowSkillProgress);

        energySubscription = PlayerMgr.Instance.skillEnergyValue.Subscribe((energy) =>
        {
            if (btShadow == null) return;

            if (energy < PlayerMgr.Instance.totalSkillEnergyValue)
            {
                isCool = true;
            }
            else
            {
                isCool = false;
            }
            // The shadow covers the missing share of energy. For example, with a total of 100 and
            // energy of 25, the fill is 0.75; at full energy it is 0 and the press is allowed.
            btShadow.fillAmount = (PlayerMgr.Instance.totalSkillEnergyValue - energy) / PlayerMgr.Instance.totalSkillEnergyValue;
        });


        // Both subscriptions are disposed in OnDestroy, so they stop with this joystick.
        operateModeSubscription = GameManager.Instance.operateMode.Subscribe((OperateMode x) =>
        {
            if (transform!=null)//测试模式会刷新 判定一下
            {
                SetSkillPos(x);
            }        
        });

        // The icon is chosen once here. Skill types other than these two keep the prefab's sprite.
        SetSkillIcon();

    }

    void SetSkillIcon()
    {
        switch (PlayerMgr.Instance.CurrentSkillType)
        {
            case SkillType.PointShooting:
                btShow.GetComponent<Image>().sprite = Resources.Load<Sprite>("skill/定点打击");
                break;
            case SkillType.SanShe:
                btShow.GetComponent<Image>().sprite = Resources.Load<Sprite>("skill/弹幕扫射");
                break;
        }
    }

    /// <summary>
    /// 技能摇杆 拖拽中
    /// </summary>
    /// <param name="data"></param>
    public void OnDragIng(BaseEventData data)
    {
        if (isPress == false)// 没有按技能时ui摇杆不无效
        {
            return;
        }
        // Only SanShe reacts to dragging; PointShooting fires on release alone.
        switch (PlayerMgr.Instance.CurrentSkillType)
        {
            case SkillType.SanShe:
                {
                    OnSanSheSkill_Drag();
                }
                break;
            case SkillType.PointShooting:
                break;
            default:
                break;
        }
    }

    void OnSanSheSkill_Drag()
    {
        // Touch is a struct copy, so the last finger is read again for where it is now; a mouse
        // has no touch and is read itself.
        Vector3 pointerPos = Input.mousePosition;
        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(Input.touchCount - 1);
            pointerPos = touch.position;
        }
        touchPos = HW.UI.TTUIRoot.Instance.uiCamera.ScreenToWorldPoint(pointerPos);//得到点击位置的 世界坐标
        // Inside the circle the knob follows the touch's world point directly; outside it is
        // placed there and then pulled back onto the rim.
        if (Vector3.Distance(touchPos, initPosition) < r)
        {
            // btMove is put at the touch's world point, measured against initPosition, which
            // SetSkillPos keeps in step with the button.
            btMove.position = touchPos;
        }
        else
        {
            Vector3 tempDir = ((new Vector3(touchPos.x, touchPos.y, 0)) - initPosition) / R;//在UI摇杆范围外 方向是点击位置的世界坐标-圆心的世界坐标

            // The world position is set first; rescaling localPosition to length r then keeps the
            // direction from the parent's local origin while capping the distance.
            btMove.position = touchPos;
            btMove.localPosition = btMove.localPosition.normalized * r; //移动位置不超过技能摇杆范围 也就不超过半径r

        }
        //归一化 除以半径后，范围变成-1~1
        tempDir = ((btMove.localPosition - initLocalPosition) / r);
        // For an offset of (60, 80) from initLocalPosition with r = 100, joyPositionX is 0.6 and
        // joyPositionY is 0.8.
        joyPositionX = tempDir.x;
        joyPositionY = tempDir.y;

        // This is cleared only by the fire callbacks passed to SKillMgr on release.
        GameManager.Instance.PlayerTank.isSkilling = true;

        // A zero offset is skipped, so LookAt is never aimed at the tank's own position.
        if (joyPositionY != 0 || joyPositionX != 0)
        {
            //设置炮塔的朝向为技能方向
            GameManager.Instance.PlayerTank.paota.LookAt(new Vector3(GameManager.Instance.PlayerTank.transform.position.x + joyPositionX, //炮塔的x朝向为摇杆x轴的值+玩家x
                                                                    GameManager.Instance.PlayerTank.transform.position.y,  //y坐标不变
                                                                    GameManager.Instance.PlayerTank.transform.position.z + joyPositionY));  //z朝向为最终型号摇杆y轴的值+玩家的z
        }

    }



    /// <summary>
    /// 开始拖拽
    /// </summary>
    /// <param name="data"></param>
    public void OnDragBegain(BaseEventData data)
    {
        // A press during cooldown leaves isPress false, so the drag and release handlers that
        // follow do nothing.
        if (isCool) return;

        Debug.Log("touch Num:" + Input.touchCount);

        isPress = true;

        // The sector indicator is created once, then reused and attached to the turret with no
        // rotation or offset.
        if (shanXingTf == null)
        {
            shanXingTf = Instantiate(Resources.Load<GameObject>("Game/shanxing")).transform;
            shanXingTf.SetParent(GameManager.Instance.PlayerTank.paota.transform);
            shanXingTf.rotation = Quaternion.identity;
            shanXingTf.localPosition = Vector3.zero;
        }
        shanXingTf.gameObject.SetActive(true);

        // With several fingers down, the last touch is taken as the one on the skill button, since
        // another finger may already be on the move stick. A mouse press has no touch.
        if (Input.touchCount > 1)
        {
            // The stored touch is read again on each drag by OnSanSheSkill_Drag.
            touch = Input.GetTouch(Input.touchCount - 1);
        }
        else if (Input.touchCount == 1)
        {
            touch = Input.GetTouch(0);
        }

        switch (PlayerMgr.Instance.CurrentSkillType)
        {
            // Only SanShe shows the knob and its zone.
            case SkillType.SanShe:
                btMove.gameObject.SetActive(true);
                zone.gameObject.SetActive(true);
                break;
            case SkillType.PointShooting:
                break;
            default:
                break;
        }

    }


    /// <summary>
    /// 结束拖拽
    /// </summary>
    /// <param name="data"></param>
    public void OnDragEnd(BaseEventData data)
    {
        if (isPress == false)
        {
            return;
        }
        // The indicator is hidden before the skill fires, whichever type is active.
        if (shanXingTf != null)
        {
            shanXingTf.gameObject.SetActive(false);
        }
        isPress = false; //抬起按键

        switch (PlayerMgr.Instance.CurrentSkillType)
        {
            case SkillType.SanShe:
                OnSanSheSkill_EndDrag();
                break;
            case SkillType.PointShooting:
                OnPointShootingSkill_EndDrag();
                break;
        }

        // Zeroing the charge reaches the energy subscription, which sets isCool and fills
        // btShadow, so the next press waits for a full recharge.
        PlayerMgr.Instance.skillEnergyValue.Value = 0;
    }

    void OnSanSheSkill_EndDrag()
    {
        btMove.gameObject.SetActive(false);
        zone.gameObject.SetActive(false);
        // The knob is returned to the button centre so the next drag starts from rest.
        btMove.position = initPosition;

        SKillMgr.Instance.FireSanSheSkill(GameManager.Instance.PlayerTank, PoolObjName.bulletPaodan, 0.1f, () =>
        {
            // The callback lets SKillMgr hand control back by clearing isSkilling once the skill
            // finishes.
            GameManager.Instance.PlayerTank.isSkilling = false;
        });
    }
    void OnPointShootingSkill_EndDrag()
    {
        SKillMgr.Instance.FireDingDianSkill(GameManager.Instance.PlayerTank, PoolObjName.bulletshexian, 0.1f, () =>
        {
            GameManager.Instance.PlayerTank.isSkilling = false;
        });
    }

    /// <summary>
    /// Stopping the pending hide first keeps a new value from being cleared by an older timer.
    /// </summary>
    void ShowSkillProgress(int current, int total)
    {
        if (skillCoroutine != null)
        {
            StopCoroutine(skillCoroutine);
        }
        // The cast avoids integer division. For example, 3 of 5 gives a fill of 0.6, and 5 of 5
        // fills the ring, which is then emptied a second later.
        skillProgress.fillAmount = (float)current / total;
        if (current == total)
        {
            skillCoroutine = StartCoroutine(HideSkillProgress());
        }
    }

    IEnumerator HideSkillProgress()
    {
        yield return new WaitForSeconds(1.0f);
        skillProgress.fillAmount = 0;
    }

    public void SetSkillPos(OperateMode operateMode)
    {
        RectTransform rect = GetComponent<RectTransform>();

        switch (operateMode)
        {
            case OperateMode.right:
                // The button is anchored to the middle of the right edge, 256 units in from it;
                // the left case mirrors this.
                rect.anchoredPosition = new Vector2(-256, 107);
                rect.anchorMax = new Vector2(1, 0.5f);
                rect.anchorMin = new Vector2(1, 0.5f);
                break;
            case OperateMode.left:
                rect.anchoredPosition = new Vector2(256, 107);
                rect.anchorMax = new Vector2(0, 0.5f);
                rect.anchorMin = new Vector2(0, 0.5f);
                break;
        }      
        // btShow moves with this object, so its position is read again for the drag distance
        // checks.
        initPosition = btShow.position;//移动后的初始位置
        
    }


    private void OnDestroy()
    {
        GameEvent.skillProgressEvent.RemoveListener(ShowSkillProgress);
        // Disposing both subscriptions stops energy and mode changes from reaching this destroyed
        // button.
        energySubscription.Dispose();
        operateModeSubscription.Dispose();
    }
}
