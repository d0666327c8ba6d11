/*
 * Pop-up that shows the page data's text and hides itself after showTime seconds through a
 * coroutine started on each Active.
 */
using HW.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TipPanel : TTUIPage
{
    MyText tipTxt;

    float showTime = 1.6f;

    public TipPanel() : base(UIType.PopUp, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "UIPanel/TipPanel";
    }

    public override void Awake(GameObject go)
    {
        tipTxt = Find("tipTxt").GetComponent<MyText>();
    }

    public override void Active()
    {
        base.Active();
        if (_data != null)
        {
            SetTip(_data.ToString());
        }

        MonoCtr.Instance.RunCoroutine(HideUI());
    }

    IEnumerator HideUI()
    {
        yield return new WaitForSeconds(showTime);
        Hide();
    }

    void SetTip(string tip)
    {
        tipTxt.text = tip;
        // The same text goes to the first child's MyText, so that child must exist.
        tipTxt.transform.GetChild(0).GetComponent<MyText>().text = tip;
    }
}
