/*
 * Keeps a floating bar with an hp fill and ammo pips over each tank tagged "ai" and over the
 * player. Init runs from Awake and instantiates one tankUI prefab per tank under "tankUIBar". It
 * records the hp image, the pip container and the bar's RectTransform in three dictionaries keyed
 * by the tank's GameObject. Hp is driven by TankMgr's hp subscription and the player's ammo by
 * currentBulletNum, while FixedUpdate moves each bar to the tank's projected UI position.
 * GameEvent listeners hide bars on death or when a tank enters grass, reveal chosen bars during
 * guidance, and show all bars again on restart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;

public class TankUIView : MonoBehaviour
{

    /// <summary>
    /// Its keys also serve as the list of tanks walked by UpdateHpPos each FixedUpdate.
    /// </summary>
    private Dictionary<GameObject, Image> hpDic = null;

    private Dictionary<GameObject, Transform> bulletDic = null;

    private Dictionary<GameObject, RectTransform> tankUIRectDic = null;

    private GameObject ui_Canvas;

    private Camera UI_Camera;

    private Transform tankUIParent;

    /// <summary>
    /// Handed to TjTools.UpdateUIPosition for every bar, so all bars share the same shift from the
    /// tank's projected point.
    /// </summary>
    private Vector3 offset = new Vector3(0, 60, 0);

    /// <summary>
    /// Scratch position reused by every pip layout. Only x is rewritten; y stays at -15.
    /// </summary>
    private Vector2 bulletPos = new Vector2(0, -15);


    /// <summary>
    /// Overwritten by each CreatTankUIview call. Every bar comes from the same prefab, so the value
    /// is the same for all.
    /// </summary>
    private float bloodLength;//血量条长度
    private Sprite haveBulletImg;
    private Sprite noBulletImg;



    private void Awake()
    {
        Init();
        // The restart listener is added here, while the other three are added at the end of Init.
        GameEvent.gameRestarEvent.AddListener(OnGameRestart);

    }

    void Init()
    {
        hpDic = new Dictionary<GameObject, Image>();
        bulletDic = new Dictionary<GameObject, Transform>();
        tankUIRectDic = new Dictionary<GameObject, RectTransform>();

        ui_Canvas = GameObject.FindGameObjectWithTag("tanUICanvas");
        UI_Camera = GameObject.FindGameObjectWithTag("tankUICamera").GetComponent<Camera>();
        haveBulletImg = Resources.Load<Sprite>("UI/弹匣");
        noBulletImg = Resources.Load<Sprite>("UI/弹匣空");

        tankUIParent = TjTools.Instance.Find(GameObject.FindGameObjectWithTag("tanUICanvas"), "tankUIBar").transform;
        GameObject[] aiList = GameObject.FindGameObjectsWithTag("ai");
        foreach (GameObject ai in aiList)
        {
            // The tankDic lookup inside this call needs every tagged tank to already be registered
            // in TankMgr at Awake time.
            CreatTankUIview(ai);
            // Pips are shown only for the player's tank.
            bulletDic[ai].gameObject.SetActive(false);
        }

        GameObject playerTankObj = GameObject.FindGameObjectWithTag("Player");
        CreatTankUIview(playerTankObj);

        Tank playerTank = playerTankObj.GetComponent<Tank>();
        // isFull is true only when the count equals the tank's bulletNum, which makes
        // UpdateBulletView rebuild the whole pip row. Any other count just empties one pip.
        playerTank.currentBulletNum.Subscribe((num) =>
        {
            UpdateBulletView(playerTankObj, num, num == playerTank.bulletNum);
        });


        // A step of 1 makes the Lerp land exactly on the target, so the bars snap into place
        // before the first FixedUpdate.
        UpdateHpPos(1);

        GameEvent.tankDiedEvent.AddListener(OnTankDied);
        GameEvent.enterGrassEvent.AddListener(OnTankEnterGrass);
        GameEvent.guidanceEvent.AddListener(OnGuidance);


    }

    void CreatTankUIview(GameObject tank)
    {
        GameObject tankUI = Instantiate(Resources.Load<GameObject>("Game/tankUI"), tankUIParent);
        hpDic.Add(tank, TjTools.Instance.Find(tankUI, "hpSlider").GetComponent<Image>());
        bloodLength = hpDic[tank].GetComponent<RectTransform>().sizeDelta.x;
        bulletDic.Add(tank, TjTools.Instance.Find(tankUI, "bullet").transform);
        tankUIRectDic.Add(tank, tankUI.GetComponent<RectTransform>());

        // The exception is written to the console and then rethrown, so a tank missing from
        // tankDic still aborts Init.
        try
        {
            TankMgr.Instance.tankDic[tank].hp.Subscribe((hp) =>
            {
                if (hpDic.ContainsKey(tank) == true)
                {
                    // The fill is the ratio of current hp to fullHp, read again on every hp
                    // change.
                    hpDic[tank].fillAmount = hp / TankMgr.Instance.tankDic[tank].fullHp;
                }
            });
        }
        catch (System.Exception e)
        {
            System.Console.WriteLine(e);
            throw;
        }

        //新手引导时不显示任何UI
        if (GameManager.isGuidance.Value)
        {
            foreach (KeyValuePair<GameObject, Image> kv in hpDic)
            {
                kv.Value.gameObject.SetActive(false);
            }
            foreach (KeyValuePair<GameObject, RectTransform> kv in tankUIRectDic)
            {
                kv.Value.gameObject.SetActive(false);
            }
        }
    }

    private void FixedUpdate()
    {
        UpdateHpPos(1);
    }

    void UpdateHpPos(float step)
    {
        if (hpDic == null) return;
        foreach (KeyValuePair<GameObject, Image> kv in hpDic)
        {

            // Each frame the bar moves from its current anchored position toward the projected one
            // by the fraction step; with 1 it jumps straight there.
            tankUIRectDic[kv.Key].anchoredPosition = Vector3.Lerp(tankUIRectDic[kv.Key].anchoredPosition, TjTools.Instance.UpdateUIPosition(kv.Key.transform.position, ui_Canvas, UI_Camera, tankUIRectDic[kv.Key], offset), step);
        }
    }

    private void OnTankDied(Tank tank)
    {
        // Tanks that were not found during Init have no bar, so they are skipped.
        if(hpDic.ContainsKey(tank.gameObject))
        {
            hpDic[tank.gameObject].gameObject.SetActive(false);
            tankUIRectDic[tank.gameObject].gameObject.SetActive(false);
        }      
    }

    private void OnTankEnterGrass(Tank tank, bool isEnter)
    {
        // The bar of the tank with this id is never hidden or shown by grass.
        if (tank.id == "10000") return;
        if (isEnter)
        {
            if (tankUIRectDic.ContainsKey(tank.gameObject))
            {
                tankUIRectDic[tank.gameObject].gameObject.SetActive(false);
            }
        }
        else
        {
            if (tankUIRectDic.ContainsKey(tank.gameObject))
            {
                tankUIRectDic[tank.gameObject].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Has two modes. When the count is full, the pips are laid out again from scratch; otherwise
    /// exactly one filled pip is switched to empty.
    /// </summary>
    void UpdateBulletView(GameObject tank, int currentBulletNum, bool isFull)
    {
        if (bulletDic == null) return;
        if (isFull && bulletDic[tank] != null)
        {
            if (bulletDic[tank] != null)
            {
                if (bulletDic[tank].childCount < currentBulletNum)
                {
                    // Pips are cloned from child 0 until there are enough. Extra pips are never
                    // removed; they only show the empty sprite.
                    int addNum = currentBulletNum - bulletDic[tank].childCount;
                    for (int i = 0; i < addNum; i++)
                    {
                        Instantiate(bulletDic[tank].GetChild(0), bulletDic[tank]);
                    }
                }

                for (int i = 0; i < bulletDic[tank].childCount; i++)
                {
                    if (i < currentBulletNum)//有弹药
                    {
                        bulletDic[tank].GetChild(i).GetComponent<Image>().sprite = haveBulletImg;
                        bulletDic[tank].GetChild(i).GetComponent<RectTransform>().sizeDelta = new Vector2(bloodLength / currentBulletNum, 10);

                        if (i == 0)
                        {
                            // This centres the row of pips over the hp bar. With bloodLength 120
                            // and 4 bullets, each pip is 30 wide, the first x is -(60 - 15) = -45,
                            // and the rest follow at -15, 15 and 45.
                            bulletPos.x = -(bloodLength / 2 - bloodLength / (2 * currentBulletNum));//核心代码
                        }
                        else
                        {
                            bulletPos.x += bloodLength / currentBulletNum;
                        }
                        bulletDic[tank].GetChild(i).transform.localPosition = bulletPos;
                    }
                    else
                    {
                        bulletDic[tank].GetChild(i).GetComponent<Image>().sprite = noBulletImg;
                    }
                }
            }
        }
        else
        {
            // This finds the last child still showing haveBulletImg and empties it, so pips drain
            // from right to left, one per call.
            GameObject lastbulletObj = null;
            for (int i = 0; i < bulletDic[tank].childCount; i++)
            {
                if (bulletDic[tank].GetChild(i).GetComponent<Image>().sprite == haveBulletImg)
                {
                    lastbulletObj = bulletDic[tank].GetChild(i).gameObject;
                }
            }

            if(lastbulletObj != null)
            {
                lastbulletObj.GetComponent<Image>().sprite = noBulletImg;
            }
        }     
    }

    private void OnGuidance(GuidanceState guidanceState)
    {
       switch (guidanceState)
        {
            case GuidanceState.moveToAi:
                // This shows the bars, hidden during guidance, of the tank with that id.
                ShowAi("2001");
                    break;
            case GuidanceState.killAiInSkill:
                ShowAi("1002");
                break;
            default:
                break;
        }
    }

    private void ShowAi(string aiId)
    {
        foreach (KeyValuePair<GameObject, Image> kv in hpDic)
        {
            // The id is compared on both dictionaries because the hp image and the bar root are
            // separate objects and both may have been hidden.
            if (kv.Key.GetComponent<Tank>().id == aiId)
            {
                kv.Value.gameObject.SetActive(true);
            }
        }
        foreach (KeyValuePair<GameObject, RectTransform> kv in tankUIRectDic)
        {
            if (kv.Key.GetComponent<Tank>().id == aiId)
            {
                kv.Value.gameObject.SetActive(true);
            }
        }
    }

    private void OnGameRestart()
    {
        // Shows every bar, including those of tanks hidden by death or grass.
        foreach (KeyValuePair<GameObject, Image> kv in hpDic)
        {
            kv.Value.gameObject.SetActive(true);
        }
        foreach (KeyValuePair<GameObject, RectTransform> kv in tankUIRectDic)
        {
            kv.Value.gameObject.SetActive(true);
        }
    }

    private void OnDestroy()
    {
        // Removes all four listeners so no event reaches the dictionaries after this view is gone.
        GameEvent.tankDiedEvent.RemoveListener(OnTankDied);
        GameEvent.gameRestarEvent.RemoveListener(OnGameRestart);
        GameEvent.enterGrassEvent.RemoveListener(OnTankEnterGrass);
        GameEvent.guidanceEvent.RemoveListener(OnGuidance);

    }
}
