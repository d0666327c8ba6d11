/*
 * Holds player progress: coins, stars per level, cards, skill levels, tank levels, owned tank
 * skins and the last skin worn per tank model. Each piece is saved with ES2 under its own key as
 * it changes. Init must run before the other members, because it loads the saved collections or
 * starts them empty and creates the reactive values. On a first run it also unlocks skin 1103 and
 * sets the SanShe skill to level 1. A skin id holds its model in the thousands: skinID/1000 is the
 * model, so 2305 belongs to model 2. GameEvent.onTankUpgradeEvent upgrades rewrite the hundreds
 * digit of matching ids.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System;
using System.Globalization;

public class PlayerMgr: Singleton<PlayerMgr>
{

	//金币数量：
	public static ReactiveProperty<int> coinCount;
	//---------------- 我们需要永久保存的数据-------------------//

	//获得的星星总数
	private static ReactiveProperty<int> starCount;
	/// <summary>
	/// 参数一表示 关卡序列-参数二表示获得的星星数
	/// </summary>
	private Dictionary<int,int> starOfLevelDic;

	/// <summary>
	/// Count held for each card id; SetCard adds to it.
	/// </summary>
	private Dictionary<int, int> numOfCardDic;

	/// <summary>
	/// 当前技能类型的等级-参数一表示技能Id-参数二表示等级
	/// </summary>
	private Dictionary<SkillType,int> skillLevelDic;

	private SkillType currentSkillType;

	/// <summary>
	/// 技能能量值-用于技能图标的按钮显示
	/// </summary>
	public ReactiveProperty<float> skillEnergyValue;

	/// <summary>
	/// Energy the current skill needs, parsed from skill data in SetCurrentSkill.
	/// </summary>
	public float totalSkillEnergyValue;

	/// <summary>
	/// 坦克的等级字典 参数一：坦克Id 参数二：坦克等级
	/// </summary>
	private Dictionary<int,int> tankLevelDic;

	/// <summary>
	/// 坦克皮肤上一次装备的字典 
	/// 参数一：坦克Id 参数二：坦克皮肤Id
	/// </summary>
	private Dictionary<int,int> lastTankSkinOfModle;

	/// <summary>
	/// Falls back to 1103 when no saved value exists.
	/// </summary>
	private static ReactiveProperty<int> currentTankSkinID;

	/// <summary>
	/// Owned skin ids; a model counts as owned when any id here divided by 1000 equals it.
	/// </summary>
	private List<int> ownerTankSkinLis;


	/// <summary>
	/// 单例模式的构造方法
	/// </summary>
	private PlayerMgr()
	{
		

	}

	public SkillType CurrentSkillType
	{
		get{
			return currentSkillType;
		}

	}
    public void Init()
	{

		skillEnergyValue = new ReactiveProperty<float>();


		if(ES2.Exists("skillLevelKey"))
        {
			skillLevelDic = ES2.LoadDictionary<SkillType, int>("skillLevelKey");
        }
		else
        {
			skillLevelDic = new Dictionary<SkillType, int>();
        }


		if(ES2.Exists("tankLevelDicKey"))
        {
			tankLevelDic = ES2.LoadDictionary<int, int>("tankLevelDicKey");
        }
		else
        {
			tankLevelDic = new Dictionary<int, int>();
        }


		if(ES2.Exists("ownerTankSkinLisKey"))
        {
			ownerTankSkinLis = ES2.LoadList<int>("ownerTankSkinLisKey");
		}
		else
        {
			ownerTankSkinLis = new List<int>();
        }

		if(ES2.Exists("lastTankSkinOfModleKey"))
        {
            lastTankSkinOfModle = ES2.LoadDictionary<int, int>("lastTankSkinOfModleKey");
        }
		else
        {
			lastTankSkinOfModle = new Dictionary<int, int>();
		}


		// The stars are read from startOfLevelDicKey, the same key SetLevelStar writes, so both
		// must stay the same.
		if(ES2.Exists("startOfLevelDicKey"))
        {
			starOfLevelDic = ES2.LoadDictionary<int,int>("startOfLevelDicKey");
        }
		else
        {
			starOfLevelDic = new Dictionary<int, int>();
        }
	
		if(ES2.Exists("numOfCardDicKey"))
        {
			numOfCardDic = ES2.LoadDictionary<int, int>("numOfCardDicKey");
		}
		else
        {
			numOfCardDic = new Dictionary<int, int>();
		}

		coinCount = new ReactiveProperty<int>(TjTools.Instance.LoadES2<int>("coinCountKey", 0));
		coinCount.Subscribe(x=>
		{
			ES2.Save(x, "coinCountKey");
		});

		// No subscription here; RefleshTotalStar saves this value itself.
		starCount = new ReactiveProperty<int>(TjTools.Instance.LoadES2<int>("startCountKey", 0));
		currentTankSkinID = new ReactiveProperty<int>( TjTools.Instance.LoadES2<int>("currentTankSkinIDKey", 1103));
		currentTankSkinID.Subscribe(x=>

		 {
			ES2.Save(currentTankSkinID.Value, "currentTankSkinIDKey");
			Debug.Log("当前选用的皮肤是："+x);

		});

		// An empty skin list marks a first run. Granting and saving the starter skin fills the
		// list, so later runs skip this block.
		if(ownerTankSkinLis.Count <= 0 )
        {
			UnlockTank(1103);
			SetSkillLevel(SkillType.SanShe,1);
        }

		GameEvent.onTankUpgradeEvent.AddListener(OnTankUpgradeSuccess);

	}

	/// <summary>
	/// 设置装备的皮肤Id 
	/// </summary>
	/// <param name="skinID">Skin ID.</param>
	public static void SetCurrentSkinId(int skinID)
	{
		//如果是解锁的坦克,且是没有主战坦克的车
		if(TankSkinAndModleMgr.GetSkinInfo(skinID)[1] == 0 )
		{
			// When the second field of the skin info is 0, the model's level value times 10 is
			// added. For example, skin 2101 with a value of 2 becomes 2121.
			skinID += DataMgr.Instance.GetTankModleLevel(skinID / 1000, PlayerMgr.Instance.GetTankLvel(skinID / 1000)) * 10;
		}

		currentTankSkinID.Value = skinID;
		// Also records this as the last skin worn for its model, so GetLastSKinOfModle returns it.
		PlayerMgr.Instance.SetLastSkinOfModle(skinID / 1000, skinID);
	}

	/// <summary>
	/// 获取当前装备的皮肤Id
	/// </summary>
	/// <returns>The current skin identifier.</returns>
	public static int GetCurrentSkinId()
	{
		return currentTankSkinID.Value;
	}

	/// <summary>
	///  获取   相对的  颜色-->resourceId
	/// </summary>
	/// <returns>The current skin color identifier.</returns>
	public static int GetCurrentSkinColorId(int modleId)
	{
		// Last two digits of the model's last skin: 2305 gives 5.
		return PlayerMgr.Instance.GetLastSKinOfModle(modleId) % 100;
	}

	public SanSheSkill GetSanSheSkillInfo()
	{
		if(skillLevelDic.ContainsKey(SkillType.SanShe))
		{
			// An unlearned skill logs an error and gives null.
			return DataMgr.Instance.GetSanSheSkillData(skillLevelDic[SkillType.SanShe]);
		}

		Debug.LogError("还没有这个技能");
		return null;
	}

	public PointShootingSkill GetPointShootingSkillInfo()
	{
		if(skillLevelDic.ContainsKey(SkillType.PointShooting))
		{
			return DataMgr.Instance.GetPointShootSkillData(skillLevelDic[SkillType.PointShooting]);
		}

		Debug.LogError("还没有这个技能");
		return null;
	} 

	public void SetSkillLevel(SkillType skillType,int level)
	{
		if(skillLevelDic.ContainsKey(skillType))
		{
			skillLevelDic[skillType] = level;

		}
		else
		{
			skillLevelDic.Add(skillType,level);

		}

		ES2.Save(skillLevelDic, "skillLevelKey");

	}

	public void SetCurrentSkill(SkillType skillType)
	{
		// A missing skill is only logged; the type is still set and the switch still runs.
		if(!skillLevelDic.ContainsKey(skillType))
		{
			Debug.LogError("还没有这个技能");
		}
		currentSkillType = skillType;
		switch(currentSkillType)
        {
			case SkillType.PointShooting:
				PointShootingSkill skillInfo = PlayerMgr.Instance.GetPointShootingSkillInfo();
				// energyValue is text, parsed with the invariant culture so a dot is the decimal
				// mark on any device locale.
				totalSkillEnergyValue = float.Parse(skillInfo.energyValue, CultureInfo.InvariantCulture);
				break;
			case SkillType.SanShe:
				SanSheSkill skill = PlayerMgr.Instance.GetSanSheSkillInfo();
				totalSkillEnergyValue = float.Parse(skill.energyValue, CultureInfo.InvariantCulture);
				
				break;
        }

	}


	/// <summary>
	/// 设置坦克对应的坦克等级
	/// </summary>
	/// <param name="tankID">Tank identifier.</param>
	/// <param name="level">Level.</param>
	public void SetTankLvel(int tankID, int level)
	{

		// Levels above 10 are ignored; any lower value, including 0, is stored and saved.
		if(level > 10)
		{
			return;
		}
		if(!tankLevelDic.ContainsKey(tankID))
		{
			tankLevelDic.Add(tankID, level);
		}
		tankLevelDic[tankID] = level;
		ES2.Save(tankLevelDic, "tankLevelDicKey");
	}

	/// <summary>
	/// 获取当前坦克等级-如果没有则返回一级
	/// </summary>
	/// <returns>The tank lvel.</returns>
	/// <param name="tankID">Tank I.</param>
	public int GetTankLvel(int tankID)
	{
		if(tankLevelDic.ContainsKey(tankID))
		{
			return tankLevelDic[tankID];
		}
		// Tanks with no stored level report level 1.
		return 1;

	}

	/// <summary>
	/// 解锁对应id的皮肤
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void UnlockTank(int id)
	{
		// Duplicate ids are ignored. The first skin of a model also stores level 1 for that model
		// when none exists, so unlocking 1103 gives model 1 level 1.
		if(!ownerTankSkinLis.Contains(id))
		{
			ownerTankSkinLis.Add(id);

			if(!tankLevelDic.ContainsKey(id/1000))
			{
				SetTankLvel(id / 1000,1);
			}
			ES2.Save(ownerTankSkinLis, "ownerTankSkinLisKey");
		}

	}
	/// <summary>
	/// 判断是否拥有了指定皮肤的坦克
	/// </summary>
	/// <returns><c>true</c>, if owner tank skin was ised, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	public bool IsOwnerTankSKin(int id)
	{
		if(ownerTankSkinLis == null)
		{
			return false;
		}

		if(ownerTankSkinLis.Contains(id))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public bool IsOwnerTankModle(int id)
	{
		if(ownerTankSkinLis == null)
		{
			return false;
		}

		foreach(var skinId in ownerTankSkinLis)
        {
			//可忽略皮肤系统
            if(skinId/1000 == id)
            {
				return true;
            }
        }
		return false;
	}

	/// <summary>
	/// 通过坦克Id，查询拥有的所有的该坦克模型的坦克皮肤
	/// </summary>
	/// <returns>The owner skin.</returns>
	/// <param name="id">Identifier.</param>
	public List<int> GetOwnerSkin(int id)
	{
		List<int> tempLis = new List<int>();
		foreach(var skinId in ownerTankSkinLis)
        {
            if(skinId/1000 == id)
            {
				tempLis.Add(skinId);
            }
        }
		return tempLis;
	}

	/// <summary>
	/// 获取指定模型上一次穿戴的皮肤Ｉｄ
	/// </summary>
	/// <returns>The ast ST kin of modle.</returns>
	/// <param name="modleId">Modle identifier.</param>
	public int GetLastSKinOfModle(int modleId)
	{
		// Falls back in order: the saved last skin, then the model's first owned skin in list
		// order, then model*1000+101. For example, model 3 with neither gives 3101.
		if(lastTankSkinOfModle.ContainsKey(modleId))
		{
			return lastTankSkinOfModle[modleId];
		}

		if(IsOwnerTankModle(modleId))
        {
			return GetOwnerSkin(modleId)[0];
        }
		return modleId * 1000  + 101;
	}

	/// <summary>
	/// 上一次装备过的正常色的皮肤
	/// </summary>
	/// <param name="modleId"></param>
	/// <param name="color"></param>
	/// <returns></returns>
	public int GetLastSKinOfModle(int modleId,int color)
	{
		int lastSkinID = GetLastSKinOfModle(modleId);
		// Keeps all but the last two digits and puts the colour there: 2305 with colour 2 gives
		// 2302.
		lastSkinID = (lastSkinID / 100 )*100 + color;
		return lastSkinID;
	}

	/// <summary>
	/// Sets the last color of the skin of modle.
	/// </summary>
	/// <param name="modle">Modle.</param>
	/// <param name="skinID">Skin I.</param>
	public void SetLastSkinOfModle(int modle,int skinID)
	{
		if(lastTankSkinOfModle.ContainsKey(modle))
		{
			lastTankSkinOfModle[modle] = skinID;
		}
		else
		{
			lastTankSkinOfModle.Add(modle,skinID);
		}

		// The whole dictionary is saved on every call.
		ES2.Save(lastTankSkinOfModle,"lastTankSkinOfModleKey");
	}

	/// <summary>
	/// 用作升级成功后的皮肤对应
	/// </summary>
	/// <param name="modleId"></param>
	private void OnTankUpgradeSuccess(int modleId)
    {
		//当certainID 传入的是皮肤Id的时候
		if(modleId > 1000)
        {
			// Ids above 1000 are taken as skin ids and cut to their model: 2305 gives 2.
			modleId = modleId / 1000;
        }
		//获取升级后获得的皮肤
		int colorLevel = DataMgr.Instance.GetTankModleLevel(modleId, tankLevelDic[modleId]);
		//如果是这个模型之前用过的皮肤则
		if(lastTankSkinOfModle.ContainsKey(modleId))
        {
			int lastSkinID = lastTankSkinOfModle[modleId];
			// Replaces the hundreds digit with colorLevel and keeps the model and the last two
			// digits: 2105 with colorLevel 3 gives 2305.
			lastSkinID = lastSkinID / 1000 * 1000 + colorLevel * 100 + lastSkinID % 100;
			SetLastSkinOfModle(modleId,lastSkinID);
		}

		//如果是这个模型之前装备过的皮肤
		if(currentTankSkinID.Value /1000 == modleId)
        {
			// Going through SetCurrentSkinId applies its skin-info check and also updates the
			// model's last skin.
			SetCurrentSkinId(currentTankSkinID.Value / 1000 * 1000 + colorLevel * 100 + currentTankSkinID.Value % 100);
        }

		for(int i = 0 ; i < ownerTankSkinLis.Count ; i++)
        {
			int skinId = ownerTankSkinLis[i];
			if(skinId/1000 == modleId)
            {
				// Each owned skin of this model is rewritten in place, and the list is saved after
				// each change.
				ownerTankSkinLis[i] = skinId / 1000 * 1000 + colorLevel * 100 + skinId % 100;
				ES2.Save(ownerTankSkinLis,"ownerTankSkinLisKey");
            }
        }
    }

	/// <summary>
	/// 设置关卡星星数
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="starNum">Star count.</param>
	public static void SetLevelStar(int level,int starNum)
	{
		// Keeps the best result. A lower or equal count for a known level changes nothing, while a
		// new level is added with any count.
		if(PlayerMgr.Instance.starOfLevelDic.ContainsKey(level))
		{
			if(PlayerMgr.Instance.starOfLevelDic[level] < starNum)
			{
				PlayerMgr.Instance.starOfLevelDic[level] = starNum;
				PlayerMgr.Instance.RefleshTotalStar();
				ES2.Save(PlayerMgr.Instance.starOfLevelDic ,"startOfLevelDicKey");
			}
		}
		else
		{
			PlayerMgr.Instance.starOfLevelDic.Add(level,starNum);
			PlayerMgr.Instance.RefleshTotalStar();
			ES2.Save(PlayerMgr.Instance.starOfLevelDic ,"startOfLevelDicKey");
		}
	}

	/// <summary>
	/// 刷新总数
	/// </summary>
	private void RefleshTotalStar()
	{
		int totalNum = 0;
		foreach(var item in starOfLevelDic)
		{
			totalNum += item.Value;
		}
		// Setting Value notifies subscribers of starCount.
		starCount.Value = totalNum;
		ES2.Save(starCount.Value, "startCountKey");
	}

	/// <summary>
	/// 获取总的星星数量
	/// </summary>
	/// <returns>The total stars.</returns>
	public int GetTotalStar()
	{
		// Gives 0 before Init has created starCount.
		if(starCount != null)
			return starCount.Value;
		return 0;
	}

	/// <summary>
	/// 设置 参数一卡牌Id 参数二增加的卡牌数量
	/// </summary>
	/// <param name="cardId">Card identifier.</param>
	/// <param name="cardAddNum">Card add number.</param>
	public void SetCard(int cardId,int cardAddNum)
	{
		if(numOfCardDic.ContainsKey(cardId))
		{
			// Adds to the stored count, so a negative cardAddNum lowers it; a first entry stores
			// cardAddNum as given.
			numOfCardDic[cardId] += cardAddNum;
		}
		else
		{
			numOfCardDic.Add(cardId,cardAddNum);
		}

		ES2.Save(numOfCardDic, "numOfCardDicKey");

	}

	/// <summary>
	/// 获取卡牌
	/// </summary>
	/// <returns>The card.</returns>
	/// <param name="cardId">Card identifier.</param>
	public int GetCard(int cardId)
	{
		if(numOfCardDic.ContainsKey(cardId))
		{
			return numOfCardDic[cardId];
		}
		else
		{
			return 0;
		}
	}
}
