/*
 * Turns tank model numbers, levels and skin ids into resource paths, textures and colours. A skin
 * id packs three numbers into its decimal digits: the thousands give the model, the hundreds the
 * level and the last two digits the skin number. For example, 2305 is model 2, level 3, skin 5.
 * The path builders and SetTankSkin all rely on GetSkinInfo for this split.
 */
using UnityEngine;

public class TankSkinAndModleMgr : Singleton<TankSkinAndModleMgr>
{
    private TankSkinAndModleMgr() { }

    #region 坦克模型

    public void Init()
    {


    }

    /// <summary>
    /// 获取模型地址
    /// </summary>
    /// <param name="modle"></param>
    /// <returns></returns>
    public string GetModlePath(int modle,int level)
    {
        // DataMgr maps model and level to a model id; only models 1 and 2 with ids 1 to 3 have
        // paths, and any other combination returns an empty string.
        int id = DataMgr.Instance.GetTankModleLevel(modle, level);
        string path=string.Empty;
        switch (modle)
        {
            case 1:
                switch (id)
                {
                    case 1:
                        path = "Tank/Tank_1_lv1";
                        break;
                    case 2:
                        path = "Tank/Tank_1_lv2";
                        break;
                    case 3:
                        path = "Tank/Tank_1_lv3";
                        break;
                }
                break;
            case 2:
                switch (id)
                {
                    case 1:
                        path = "Tank/Tank_2_lv1";
                        break;
                    case 2:
                        path = "Tank/Tank_2_lv2";
                        break;
                    case 3:
                        path = "Tank/Tank_2_lv3";
                        break;
                }
                break;
        }
        return path;
    }
    /// <summary>
    /// 获得玩家模型路径（主要在ai切换时，可能会用到)
    /// </summary>
    /// <returns></returns>
    public string GetPlayerModlePath()
    {
        // The model comes from the current skin id, and the level from the player's stored level
        // for that model.
        int modle=PlayerMgr.GetCurrentSkinId()/1000;
        return GetModlePath(modle, PlayerMgr.Instance.GetTankLvel(modle));
    }
    #endregion

    #region 坦克皮肤
    /// <summary>
    /// 获取坦克模型 ：1 2
    /// </summary>
    /// <returns></returns>
    public static int GetSkinModle(int skinID)
    {
        return skinID/1000;
    }
    /// <summary>
    /// 获取坦克皮肤信息：data[0] -> 模型编号 data[1] ->等级 data[2] ->编号
    /// </summary>
    public static int[] GetSkinInfo(int skinID)
    {
        int[] data=new int[3];
        data[0] = skinID/1000;
        // Only one digit is kept for the level, so levels above 9 cannot be represented.
        data[1] = skinID/100%10;
        data[2] = skinID% 100;
        return data;
    }

    /// <summary>
    /// 获坦克皮肤的颜色id
    /// </summary>
    public static int GetSkinColorId(int skinId)
    {
        // Gives the same value as GetSkinInfo's third element.
        return skinId % 100;
    }

    public static Color GetTankSkinColor(TankSKinColor tankSKinColor)
    {
        // White is returned for any colour that is not listed.
        Color c=Color.white; 
        switch (tankSKinColor)
        {
            case TankSKinColor.red:
                c=Color.red;
                break;
            case TankSKinColor.orange:
                c=new Color(1,0.7f,0.1f);
                break;
            case TankSKinColor.yellow:
                c =Color.yellow;
                break;
            case TankSKinColor.green:
                c = Color.green;
                break;
            case TankSKinColor.blue:
                c = new Color(0.02f, 0.7f, 0.97f);
                break;
            case TankSKinColor.indigo:
                c =Color.cyan;
                break;
            case TankSKinColor.purple:
                c = new Color(0.5f, 0, 0.5f);
                break;
            case TankSKinColor.pink:
                c = new Color(1, 0.11f, 0.6f);
                break;
        }
        return c;
    }

    /// <summary>
    /// 设置坦克皮肤
    /// </summary>
    public static void SetTankSkin(GameObject tank,int skinId)
    {

        MeshRenderer bodyRend = tank.GetComponent<MeshRenderer>();
        // The turret must be a direct child named "paota" with its own MeshRenderer.
        MeshRenderer headRend = tank.transform.Find("paota").GetComponent<MeshRenderer>();
        int[] data = GetSkinInfo(skinId);
        // sharedMaterial is the material asset itself, so the new textures appear on every
        // renderer that uses it, not only on this tank.
        bodyRend.sharedMaterial.SetTexture("_MainTex", Resources.Load<Texture>(string.Format("TankTex/tank_{0}_lv{1}_dizuo_skin_{2}", data[0], data[1], data[2])));
        headRend.sharedMaterial.SetTexture("_MainTex", Resources.Load<Texture>(string.Format("TankTex/tank_{0}_lv{1}_paota_skin_{2}", data[0], data[1], data[2])));
    }



    #endregion
    /// <summary>
    /// 获取皮肤资源路径
    /// </summary>
    public static string GetSkinPath(int skinId)
    {
        int[] data = GetSkinInfo(skinId);
        // For skin 2305 this builds TankSkin/tank_2_lv3_skin5; single-digit skin numbers are not
        // zero-padded.
        return string.Format("TankSkin/tank_{0}_lv{1}_skin{2}",data[0],data[1],data[2]);
    }


}
