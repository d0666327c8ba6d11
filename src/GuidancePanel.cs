/*
 * Shows the tutorial tip. GuidancePanel starts listening to GameEvent.guidanceEvent in Awake, maps
 * each GuidanceState value it receives to a tip string, and stops listening in UIOnDestroy.
 */
using HW.UI;
using UnityEngine;
using UnityEngine.UI;

public enum GuidanceState {
    move,
    enterGrass,
    moveToAi,
    killAi,
    moveToSkillAi,
    killAiInSkill,
    finish
}

public class GuidancePanel : TTUIPage {

    MyText tipTxt;

    public GuidancePanel() : base(UIType.Normal, UIMode.NeedBack, UICollider.WithBg) {
        uiPath = "UIPanel/GuidancePanel";
    }

    public override void Awake(GameObject go) {
        tipTxt = Find("tipTxt").GetComponent<MyText>();
        GameEvent.guidanceEvent.AddListener(OnGuidance);
    }

    /// <summary>
    /// Writes the same tip to tipTxt and to the MyText on its first child, so that child must exist
    /// and carry a MyText.
    /// </summary>
    private void SetTipTxt(string tip) {
        tipTxt.text = tip;
        tipTxt.transform.GetChild(0).GetComponent<MyText>().text = tip;
    }

    /// <summary>
    /// Every GuidanceState value has a case. moveToAi and moveToSkillAi show the same tip.
    /// </summary>
    private void OnGuidance(GuidanceState guidanceState) {
        switch (guidanceState) {
            case GuidanceState.move:
                SetTipTxt("移动到指定目标点");
                break;
            case GuidanceState.enterGrass:
                SetTipTxt("移动到草丛中目标点");
                break;
            case GuidanceState.moveToAi:
                SetTipTxt("移动到指定目标点去攻击敌人");
                break;
            case GuidanceState.killAi:
                SetTipTxt("杀死敌人");
                break;
            case GuidanceState.moveToSkillAi:
                SetTipTxt("移动到指定目标点去攻击敌人");
                break;
            case GuidanceState.killAiInSkill:
                SetTipTxt("用技能杀死敌人");
                break;
            case GuidanceState.finish:
                SetTipTxt("新手引导结束");
                break;
        }
    }

    public override void UIOnDestroy() {
        GameEvent.guidanceEvent.RemoveListener(OnGuidance);
    }

}
