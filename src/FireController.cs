/*
 * Fires the player tank's gun from the on-screen fire button and from mouse clicks, and keeps that
 * button placed and enabled to suit the game. Button releases and qualifying clicks both reach
 * Fire. Fire checks cooldown and ammo, then shoots one shell or a burst and shows a muzzle flash.
 * Press times are shared in GameCtrl.clickTouchOrJoysticTime, which is written here and by
 * MoveController, so a touch on either control does not also count as a click.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

public class FireController : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared across instances; OnClickFire sets it true only between its two
    /// yields.
    /// </summary>
    public static bool isFireAutom=false;//自动模式

    public EasyButton fireEasyButton;

    /// <summary>
    /// A successful shot sets this and the attackSpeed timer clears it; Fire ignores presses while
    /// it is true.
    /// </summary>
    private bool isCool = false;

    private float forceMount = 10;

    Tank PlayerTank
    {
        get { return GameManager.Instance.PlayerTank; }
    }

    void Awake()
    {
        isFireAutom = false; //每次重开游戏都是手动模式
        isCool = false;
        EasyButton.On_ButtonUp += Fire;
        EasyButton.On_ButtonDown += OnButtonDown;
        // The scene's fire button must carry the tag "fire", which is the enum name.
        fireEasyButton = GameObject.FindGameObjectWithTag(EasyButtonName.fire.ToString()).GetComponent<EasyButton>();
        fireEasyButton.isActivated = true;
        fireEasyButton.showDebugArea = false;

        GameManager.Instance.operateMode.Subscribe(x =>
        {
            if (fireEasyButton != null)
            {
                SetFirePos(x);
            }
        });

    }

    void Start()
    {
        GameEvent.gameOverEvent.AddListener(SetFireEasyButtonInactive);
        GameEvent.gamePassAllEvent.AddListener(SetFireEasyButtonInactive);
        GameEvent.gameRestarEvent.AddListener(SetFireEasyButtonactive);


    }

    void Update()
    {
        //pc 平台的管理
        if (Input.GetMouseButtonDown(0))
        {
            StartCoroutine(OnClickFire());
        }

    }

    IEnumerator OnClickFire()
    {
         
            // Yielding an integer just waits one frame.
            yield return 5;
            isFireAutom = true;
        //如果当前游戏状态不是playing 或是点击摇杆或是按下后0.5s
        if (GameManager.Instance.gameState != GameState.Playing || Math.Abs(TjTools.Instance.GetSeconds(GameCtrl.clickTouchOrJoysticTime, DateTime.Now)) < 0.5f)
        {

        }
        else
        {
            // Reached only while playing and at least 0.5 s after a fire-button press or joystick
            // touch, so one touch is not also taken as an aimed click.
            RaycastHit hitInfo;
            //主相机发射出射线
            Ray ray1 = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Only the hit point's horizontal offset from the tank is used, so the turret turns
            // without tilting.
            Physics.Raycast(ray1, out hitInfo);
            //求向量值
            Vector3 vector = hitInfo.point - GameManager.Instance.PlayerTank.transform.position;
            //玩家坦克的炮塔方向为点击屏幕所发出射线的方向
            GameManager.Instance.PlayerTank.paota.rotation = Quaternion.LookRotation(new Vector3(vector.x, 0, vector.z));
            Fire(EasyButtonName.fire.ToString());
        }

        yield return 60;
        isFireAutom = false;
    }

    void OnButtonDown(string bt_name)
    {
        if (bt_name == EasyButtonName.fire.ToString())
        {
            GameCtrl.clickTouchOrJoysticTime = DateTime.Now;
        }
    }

    void SetFirePos(OperateMode operateMode)
    {
        // Left mode anchors the button lower left and right mode lower right; other modes leave it
        // where it is.
        switch (operateMode)
        {
            case OperateMode.left:
                fireEasyButton.Anchor = EasyButton.ButtonAnchor.LowerLeft;
                fireEasyButton.Offset = new Vector2(40f, -47.73f);
                break;
            case OperateMode.right:
                fireEasyButton.Anchor = EasyButton.ButtonAnchor.LowerRight;
                fireEasyButton.Offset = new Vector2(-85f, -47.73f);
                break;
        }
    }

    void SetFireEasyButtonInactive(bool isWin)
    {
        fireEasyButton.isActivated = false;
    }

    void SetFireEasyButtonInactive()
    {
        fireEasyButton.isActivated = false;
    }

    void SetFireEasyButtonactive()
    {
        fireEasyButton.isActivated = true;
    }

    private void Fire(string bt_name)
    {
        if (bt_name == EasyButtonName.fire.ToString() && GameManager.Instance.gameState == GameState.Playing)
        {
            if (isCool == false && GameManager.Instance.PlayerTank.currentBulletNum.Value > 0)
            {
                GameManager.Instance.PlayerTank.SetBulletNum(-1);
                // The cooldown equals attackSpeed as read at firing time: with 0.8, the next shot
                // is blocked for 0.8 s.
                isCool = true;

                //开启一个计时器他时间到了之后再变成原始的值
                Observable.Timer(TimeSpan.FromSeconds(GameManager.Instance.PlayerTank.attackSpeed))
                    .Subscribe(_ =>
                    {
                        isCool = false;
                    });

                if (PlayerTank.bulletType == BulletType.duandan)
                {
                    SKillMgr.Instance.ShootOneBullet(GameManager.Instance.PlayerTank,
                        PoolObjName.bulletPaodan);
                }
                else
                {
                    StartCoroutine(ShootMuchBullet(PlayerTank.shootBulletNumOnce));
                }

                // 开炮火特效
                PoolObjName pName = PoolObjName.fx_tank1_paota_fire;
                int skinModle = TankSkinAndModleMgr.GetSkinModle(PlayerMgr.GetCurrentSkinId());
                // The model is the skin id divided by 1000; model 2 gets the tank2 flash, and any
                // other value gets the tank1 flash.
                switch (skinModle)
                {
                    case 1:
                        pName = PoolObjName.fx_tank1_paota_fire;
                        break;
                    case 2:
                        pName = PoolObjName.fx_tank2_paota_fire;
                        break;
                }

                Transform t = PoolMgr.Instance.GetPool(PoolNameEnum.Game).Spawn(pName);
                t.transform.position = PlayerTank.bulletPos.position;
                t.transform.rotation = Quaternion.LookRotation(PlayerTank.paota.forward);
                // Parented so the flash follows the turret as it turns; the pool reclaims it after
                // a delay of 3.
                t.transform.SetParent(PlayerTank.paota);
                PoolMgr.Instance.GetPool(PoolNameEnum.Game)
                    .Despawn(t, 3);
            }
        }
    }

    IEnumerator ShootMuchBullet(int bulletNum)
    {
        // Shots leave 0.1 s apart, and each is shifted randomly by up to 0.15 along the muzzle's
        // right and up axes.
        for (int i = 0; i < bulletNum; i++)
        {
            SKillMgr.Instance.ShootOneBullet(GameManager.Instance.PlayerTank,
                PoolObjName.bulletshexian,
                new Vector3(UnityEngine.Random.Range(-0.15f, 0.15f), UnityEngine.Random.Range(-0.15f, 0.15f), 0));
            yield return new WaitForSeconds(0.1f);
        }
    }

    void OnDestroy()
    {
        // Static events hold this handler, so it is removed when the object is destroyed.
        EasyButton.On_ButtonUp -= Fire;
        EasyButton.On_ButtonDown -= OnButtonDown;
        GameEvent.gameOverEvent.RemoveListener(SetFireEasyButtonInactive);
        GameEvent.gamePassAllEvent.RemoveListener(SetFireEasyButtonInactive);
        GameEvent.gameRestarEvent.RemoveListener(SetFireEasyButtonactive);
    }
}
