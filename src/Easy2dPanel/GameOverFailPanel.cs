/*
 * Loss screen with three buttons. Restart puts the game back to Playing, raises the restart event
 * and closes this page. The other two load the main menu scene, and the upgrade button also sets
 * the static GameManager.isShowUpgrade, which keeps its value across the scene load.
 */
using Easy2dPanel;
using UnityEngine.UI;
using UnityEngine;

namespace Easy2dPanel
{
	public class GameOverFailPanel : HW.UI.TTUIPage {
		MyButton gotoMainUiBt;
		MyButton restarGameBt;
		MyButton upgradeTankBt;

		public GameOverFailPanel() : base(HW.UI.UIType.Normal, HW.UI.UIMode.NoNeedBack, HW.UI.UICollider.WithBg)
		{
			uiPath = "UIPanel/" + "GameOverFailPanel";
			
		}

		public override void Awake(GameObject go)
		{
			gotoMainUiBt = Find("gotoMainUiBt").GetComponent<MyButton>();
			restarGameBt = Find("restarGameBt").GetComponent<MyButton>();
			upgradeTankBt = Find("upgradeTankBt").GetComponent<MyButton>();


			restarGameBt.onClick.AddListener(()=>
			{
				GameManager.Instance.SetGameState(GameState.Playing);
				GameEvent.gameRestarEvent.Invoke();
				ClosePage<GameOverFailPanel>();
				
			});

			gotoMainUiBt.onClick.AddListener(()=>
			{
				SceneMgr.Instance.LoadScenes(ScenesName.mainMenue);
			});

			upgradeTankBt.onClick.AddListener(()=>
			{
				SceneMgr.Instance.LoadScenes(ScenesName.mainMenue);
				GameManager.isShowUpgrade = true;
			});
		}
	}
}
