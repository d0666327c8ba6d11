/*
 * Drives the in-game HUD. Awake binds the labels, slider and pause button, writes the level into
 * the task label, subscribes to GameCtrl.gameTime for a countdown, and listens to
 * GameEvent.onTaskInfoChanged. OnTaskUpdate rewrites the task text, the progress text and the
 * slider from the target in GameManager.Instance.taskInfo and the progress it is passed. For
 * limitTime tasks it also stores the limit in timingSec and shows the timer, so the countdown only
 * reflects a limit after that call. UIOnDestroy undoes the listener and the subscription.
 */
using System;
using System.Collections.Generic;
using HW.UI;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GamePanel : TTUIPage {

    MyText taskText;
    MyText taskNumText;
    MyButton pauseBt;
    Text timmingTxt;
    Image taskSlider;
    /// <summary>
    /// Time limit in seconds, copied from taskInfo.time by OnTaskUpdate for limitTime tasks; it
    /// stays 0 until then.
    /// </summary>
    float timingSec;
    IDisposable gameTimeSubscription;

    public GamePanel() : base(UIType.Normal, UIMode.NoNeedBack, UICollider.WithBg) {
        uiPath = "UIPanel/GamePanel";
    }

    public override void Awake(GameObject go) {
        base.Awake(go);
        taskText = Find("taskTxt").GetComponent<MyText>();
        taskNumText = Find("taskNumTxt").GetComponent<MyText>();
        pauseBt = Find("pauseBt").GetComponent<MyButton>();
        taskSlider = Find("taskSlider").GetComponent<Image>();
        timmingTxt = Find("timing").GetComponent<Text>();
        taskText.text = "level:" + SceneMgr.Instance.CurrentScenes + "  杀敌数：";

        // Each value x is elapsed time checked against timingSec. With timingSec 90 and x 25.4,
        // the remainder truncates to 64 and shows as 1:04. Once x passes timingSec, the game-over
        // event is raised with false.
        gameTimeSubscription = GameCtrl.gameTime.Subscribe(x => {
            if (timmingTxt == null) { return; }
            // No countdown runs unless a task with a positive time is set.
            if (GameManager.Instance.taskInfo != null && GameManager.Instance.taskInfo.time > 0) {
                if (timingSec >= x) {
                    int current_timeSec = (int)(timingSec - x);
                    int min = current_timeSec / 60;
                    int sec = current_timeSec % 60;
                    timmingTxt.text = min + ":" + sec.ToString().PadLeft(2, '0');
                } else {
                    GameEvent.gameOverEvent.Invoke(false);
                }
            }
        });
        pauseBt.onClick.AddListener(() => {
            ShowPage<PausePanel>();
            GameManager.Instance.SetGameState(GameState.Pause);
        });

        GameEvent.onTaskInfoChanged.AddListener(OnTaskUpdate);
    }

    /// <summary>
    /// The timer is hidden first, so only the limitTime case shows it again. killBoss and killGroup
    /// join the target ids with '/': ids a and b give a/b/, then a/b once the trailing slash is
    /// removed. Their slider is the fraction done, e.g. 1 of 2 ids gives 0.5. killNum and limitTime
    /// show done/target kills, e.g. 3/10 with a fill of 0.3.
    /// </summary>
    private void OnTaskUpdate(TaskInfoCurrent taskInfoCurrent) {
        // While no task is set nothing changes, not even the timer's visibility.
        if (GameManager.Instance.taskInfo == null) { return; }
        string totalName = string.Empty;
        timmingTxt.gameObject.SetActive(false);
        switch (GameManager.Instance.taskInfo.taskType) {
            case TaskType.killBoss:
                taskText.text = "击杀boss";
                foreach (string id in GameManager.Instance.taskInfo.bossId) {
                    totalName = totalName + id + "/";
                }
                if (totalName.Length > 0) {
                    totalName = totalName.Remove(totalName.Length - 1);
                }
                taskNumText.text = totalName;
                taskSlider.fillAmount = (float)taskInfoCurrent.bossId.Count / GameManager.Instance.taskInfo.bossId.Count;
                break;
            case TaskType.killGroup:
                taskText.text = "击指定目标";
                foreach (string id in GameManager.Instance.taskInfo.tragetId) {
                    totalName = totalName + id + "/";
                }
                if (totalName.Length > 0) {
                    totalName = totalName.Remove(totalName.Length - 1);
                }
                taskNumText.text = totalName;
                taskSlider.fillAmount = (float)taskInfoCurrent.tragetId.Count / GameManager.Instance.taskInfo.tragetId.Count;
                break;
            case TaskType.killNum:
                taskText.text = "击杀一定数量坦克";
                taskNumText.text = taskInfoCurrent.killNum + "/" + GameManager.Instance.taskInfo.killNum;
                taskSlider.fillAmount = ((float)taskInfoCurrent.killNum) / GameManager.Instance.taskInfo.killNum;
                break;
            case TaskType.limitTime:
                taskText.text = "限时击杀有一定数量坦克";
                timingSec = GameManager.Instance.taskInfo.time;
                timmingTxt.gameObject.SetActive(true);
                taskNumText.text = taskInfoCurrent.killNum + "/" + GameManager.Instance.taskInfo.killNum;
                taskSlider.fillAmount = ((float)taskInfoCurrent.killNum) / GameManager.Instance.taskInfo.killNum;
                break;
        }
    }

    /// <summary>
    /// Removes the listener and the subscription added in Awake so they stop calling this page once it is gone.
    /// </summary>
    public override void UIOnDestroy() {
        GameEvent.onTaskInfoChanged.RemoveListener(OnTaskUpdate);
        gameTimeSubscription.Dispose();
    }
}
