/*
 * Counts AI kills and tracks task progress for the current level through GameEvent listeners added
 * in Init. Each tank death updates killAiNum and GameManager.taskInfoCurrent, then broadcasts the
 * progress. When the task's goal is met, it raises gameOverEvent(true), or gamePassAllEvent on the
 * last level, which shows PassLevelAllPanel. Loading a scene drops the counter and removes three
 * of the five listeners, so Init must run again for the next level.
 */
using UnityEngine;
using UniRx;

public class ScoreMgr : Singleton<ScoreMgr> {

	public ReactiveProperty<int> killAiNum;


	private ScoreMgr()
	{

	}
    public void Init()
	{
		killAiNum = new UniRx.ReactiveProperty<int>(0);
		GameEvent.gamePlayingEvent.AddListener(Clear);
		GameEvent.tankDiedEvent.AddListener(OnAiDied);
		GameEvent.loadScenesEvent.AddListener(OnLoadScenes);
		GameEvent.gamePassAllEvent.AddListener(OnPassAll);
		GameEvent.gameRestarEvent.AddListener(Clear);
	}

	private void OnPassAll()
	{
		HW.UI.TTUIPage.ShowPage<PassLevelAllPanel>();
	}


	void Clear()
	{
		killAiNum.Value = 0;
	}

	void OnAiDied(Tank tank)
	{
		if(tank.tankType == TankType.ai)
		{
			killAiNum.Value += 1;
		}

		//收集当前任务的目标
		if(GameManager.Instance.taskInfo != null)
		{
			// Records a target tank's id as it dies; the pass check below compares the two counts.
			if(GameManager.Instance.taskInfo.tragetId.Contains(tank.id))
			{
				GameManager.Instance.taskInfoCurrent.tragetId.Add(tank.id);
			}

			if(GameManager.Instance.taskInfo.bossId.Contains(tank.id))
			{
				GameManager.Instance.taskInfoCurrent.bossId.Add(tank.id);
			}
		}

		// Counts the deaths of the other side only; the player's own death ends the level as lost.
		if(tank.tankType != TankType.player)
		{
			GameManager.Instance.taskInfoCurrent.killNum++;
		}

		//广播当前任务的信息
		GameEvent.onTaskInfoChanged.Invoke(GameManager.Instance.taskInfoCurrent);

		// With no task set there is nothing to complete.
		if(GameManager.Instance.taskInfo == null)
		{
			return;
		}

		//判断当前任务是否完成了
		bool isPass = true;

		TaskInfoCurrent currentInfo = GameManager.Instance.taskInfoCurrent;
		switch(GameManager.Instance.taskInfo.taskType)
		{
			case TaskType.killBoss:
				// killBoss passes once as many boss ids are recorded as the task lists: 2 listed
				// and 2 recorded passes.
				if(currentInfo.bossId.Count < GameManager.Instance.taskInfo.bossId.Count)
				{
					isPass = false;
				}
				break;

			case TaskType.killGroup:
				if(currentInfo.tragetId.Count < GameManager.Instance.taskInfo.tragetId.Count)
				{
					isPass = false;
				}
				break;

			case TaskType.killNum:
				if(currentInfo.killNum < GameManager.Instance.taskInfo.killNum)
				{
					isPass = false;
				}
				break;
			// limitTime uses the same kill-count check as killNum; no time is tested here.
			case TaskType.limitTime:
				if(currentInfo.killNum < GameManager.Instance.taskInfo.killNum)
				{
					isPass = false;
				}
				break;

		}

		//游戏结束
		if(isPass)
		{
			//最后一关就不一样了
			if(SceneMgr.Instance.CurrentScenes < GameManager.Instance.totalLevel)
			{
				GameEvent.gameOverEvent.Invoke(true);
			}
			else
			{
				GameEvent.gamePassAllEvent.Invoke();
			}
		}
	}

	void OnLoadScenes(int level)
	{
		// The counter is cleared here, and Init makes a new one.
		killAiNum = null;
		GameEvent.gamePlayingEvent.RemoveListener(Clear);
		GameEvent.tankDiedEvent.RemoveListener(OnAiDied);
		GameEvent.loadScenesEvent.RemoveListener(OnLoadScenes);
	}

}
