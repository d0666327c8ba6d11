/*
 * Win screen. Awake binds the buttons once, and each Active call refills the figures from
 * GameCtrl's gamePassResult: coins, kills, card, time and stars. Next loads the scene one above
 * SceneMgr.CurrentScenes. Replay sets the state to Playing, raises the restart event and closes
 * the page. Back loads the main menu.
 */
using Easy2dPanel;
using UnityEngine.UI;
using UnityEngine;

namespace Easy2dPanel
{
	public class GameOverSuccessPanel :HW.UI.TTUIPage {
		MyButton nextBt;
		MyButton replayBt;
		MyButton backBt;

		Transform starBar;
		MyText coinTxt;
		MyText timeTxt;

		MyText cardTxt;

		MyText killNumTxt;

		Image cardIcon;

		public GameOverSuccessPanel() : base(HW.UI.UIType.Normal, HW.UI.UIMode.NeedBack, HW.UI.UICollider.WithBg)
		{
			uiPath = "UIPanel/" + "GameOverSuccessPanel";
			
		}

		public override void Awake(GameObject go)
		{
			base.Awake(go);
			nextBt = Find("nextBt").GetComponent<MyButton>();
			replayBt = Find("replayBt").GetComponent<MyButton>();
			backBt = Find("backBt").GetComponent<MyButton>();
			starBar = Find("starBar").transform;
			coinTxt = Find("coinTxt").GetComponent<MyText>();
			timeTxt = Find("timeTxt").GetComponent<MyText>();
			cardTxt = Find("cardTxt").GetComponent<MyText>();
			cardIcon = Find("cardIcon").GetComponent<Image>();
			killNumTxt = Find("killNumTxt").GetComponent<MyText>();


			nextBt.onClick.AddListener(()=>
			{
				SceneMgr.Instance.LoadGameingScenes(SceneMgr.Instance.CurrentScenes + 1);
			});

			backBt.onClick.AddListener(()=>
			{
				SceneMgr.Instance.LoadScenes(ScenesName.mainMenue);
			});

			replayBt.onClick.AddListener(()=>
			{
				GameManager.Instance.SetGameState(GameState.Playing);
				GameEvent.gameRestarEvent.Invoke();
				ClosePage<GameOverSuccessPanel>();
			});
		}

		public override void Active()
		{
			base.Active();
			Show();

		}

		void Show()
		{
			GamePassResult result = GameCtrl.Instance.gamePassResult;
			coinTxt.text = result.coinCount.ToString();
			killNumTxt.text = result.killNum.ToString();

			//设置卡片图片
			int cardId = result.cardId;
			// Only card ids 1 and 2 set a sprite; any other id leaves the icon's previous sprite
			// in place.
			switch(cardId)
			{
				case 1:
					cardIcon.sprite = Resources.Load<Sprite>("card/card1");
					break;
				case 2:
					cardIcon.sprite = Resources.Load<Sprite>("card/card2");
					break;
			}
			cardTxt.text = result.cardNum.ToString();

			// Shows the time as minutes:seconds, each padded to two digits. For a whole number of
			// seconds, 125 gives 02:05, and minutes above 99 keep all their digits.
			timeTxt.text = (result.time/60).ToString().PadLeft(2,'0') + ":" + (result.time%60).ToString().PadLeft(2,'0');
			ShowStar(result.starNum);

		}

		int GetStarNum()
		{
			return 1;

		}

		/// <summary>
		/// Turns on the first child of the first starnum slots in starBar and turns off the rest.
		/// With three slots, starnum 2 lights slots 0 and 1, zero or less lights none, and any
		/// count above the slot count lights all.
		/// </summary>
		void ShowStar(int starnum)
		{
			for(int i = 0 ; i < starBar.childCount ; i++)
			{
				if(i < starnum)
				{
					starBar.GetChild(i).GetChild(0).gameObject.SetActive(true);
				}
				else
				{
					starBar.GetChild(i).GetChild(0).gameObject.SetActive(false);
				}
			}

		}
	}
}
