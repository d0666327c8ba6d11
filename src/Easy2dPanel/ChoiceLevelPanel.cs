/*
 * Shows a level-select screen with four pages, tracked by state. Pages 0 to 2 each fill the
 * fifteen buttons under itemBar with one difficulty's levels, and page 3 hides itemBar and shows
 * nextBar instead. Awake wires the arrow buttons to step state, then runs CreatItem, ShowItem and
 * RefleshBt in that order. ShowItem reads fifteen children of itemBar, so the clones made by
 * CreatItem must exist before it runs. An unlocked level button loads its level number through
 * SceneMgr.
 */
using Easy2dPanel;
using UnityEngine.UI;
using UnityEngine;

namespace Easy2dPanel
{
	public class ChoiceLevelPanel :HW.UI.TTUIPage {

		MyText title;
		MyButton backBt;
		MyButton leftBt;
		MyButton rightBt;
		Transform itemBar;
		Transform nextBar;

		Image bk;

		GameObject item;
		int state; // 0简单，1一般，2困难，	3，第四页
		public ChoiceLevelPanel() : base(HW.UI.UIType.Normal, HW.UI.UIMode.NeedBack, HW.UI.UICollider.WithBg)
		{
			uiPath = "UIPanel/" + "ChoiceLevelPanel";
			
		}

		public override void Awake(GameObject go)
		{
			state = 0;
			backBt = Find("backBt").GetComponent<MyButton>();
			leftBt = Find("leftBt").GetComponent<MyButton>();
			rightBt = Find("rightBt").GetComponent<MyButton>();

			title = Find("title").GetComponent<MyText>();

			itemBar = Find("itemBar").transform;
			nextBar = Find("nextBar").transform;
			bk = go.GetComponent<Image>();
			// The first child of itemBar is the template that CreatItem clones.
			item = itemBar.GetChild(0).gameObject;

			backBt.onClick.AddListener(()=>
			{
				Hide();
			});
			rightBt.onClick.AddListener(()=>
			{
				// This stops state at 3, the nextBar page; the left handler stops it at 0, so
				// state stays within 0 to 3.
				if(state >= 3)return;
				state++;
				ShowItem(state);
				RefleshBt();
			});

			leftBt.onClick.AddListener(()=>
			{
				if(state <= 0)return;
				state--;
				ShowItem(state);
				RefleshBt();
			});

			CreatItem(state);
			ShowItem(state);
			RefleshBt();

		}

		//刷新按钮状态
		void RefleshBt()
		{
			rightBt.gameObject.SetActive(true);
			leftBt.gameObject.SetActive(true);
			if(state == 0)
			{
				leftBt.gameObject.SetActive(false);
			}else if(state == 3)
			{
				rightBt.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Tops itemBar up to fifteen children by cloning the template. A bar that already holds
		/// fifteen or more gets nothing, and page 3 adds none.
		/// </summary>
		void CreatItem(int state)
		{
			if(state != 3)
			{
				if(itemBar.childCount < 15)
				{	
					// With only the template present, num is 14, which brings the bar to 15.
					int num = 15 - itemBar.childCount;
					for(int i = 0 ; i < num ; i++)
					{
						Object.Instantiate(item,itemBar);
					}
				}
			}
		}

		/// <summary>
		/// 根据不同的页数显示不同的关卡
		/// </summary>
		/// <param name="state"></param>
		void ShowItem(int state)
		{
			string title = string.Empty;
			string resourceName = string.Empty;
			switch(state)
			{
				case 0:
					title = "简单";
					resourceName = "UI/levelItem1";
					break;
				case 1:
					title = "一般";
					resourceName = "UI/levelItem2";
					break;
				case 2:
					title = "困难";
					resourceName = "UI/levelItem3";
					break;
				case 3:
					title = "next";
					// Page 3 reuses the third sprite name, but itemBar is hidden on that page.
					resourceName = "UI/levelItem3";
					break;
			}
			
			this.title.text = title;
			// The title's first child gets the same text, so both layers show the page name.
			this.title.transform.GetChild(0).GetComponent<MyText>().text = title;	
			if(state != 3)
			{
				itemBar.gameObject.SetActive(true);
				nextBar.gameObject.SetActive(false);
				bk.sprite = Resources.Load<Sprite>("scenesIcon/场景1");
				for(int i = 0 ; i < 15 ; i++)
				{
					// Levels are numbered from 1 across the pages: page 1, slot 0 gives 1*15+0+1 =
					// 16. A fresh local on each pass means each click handler captures its own
					// number.
					int tempIndex = state * 15 + i +1;
					itemBar.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>(resourceName);

					// The same fifteen buttons are reused on every page, so old handlers are
					// cleared. Without this, one click would also load levels from earlier pages.
					itemBar.GetChild(i).GetComponent<MyButton>().onClick.RemoveAllListeners();
					itemBar.GetChild(i).GetChild(0).GetComponent<MyText>().text = tempIndex.ToString();
					itemBar.GetChild(i).GetChild(1).GetComponent<MyText>().text = tempIndex.ToString();
					// A level opens when it is at most one past the furthest passed level. With
					// maxPasstLevel 3, levels 1 to 4 open and 5 onward show the lock.
					if(tempIndex <= GameManager.Instance.maxPasstLevel +1)
					{
						itemBar.GetChild(i).Find("lock").gameObject.SetActive(false);
						itemBar.GetChild(i).GetComponent<MyButton>().onClick.AddListener(()=>
						{
							SceneMgr.Instance.LoadGameingScenes(tempIndex);
						});	
					}else{
						itemBar.GetChild(i).Find("lock").gameObject.SetActive(true);
					}
				}
			}else
			{
				itemBar.gameObject.SetActive(false);
				nextBar.gameObject.SetActive(true);
				bk.sprite = Resources.Load<Sprite>("scenesIcon/场景2");
			}

		}

	}
}
