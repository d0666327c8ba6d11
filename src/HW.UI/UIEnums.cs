namespace HW.UI
{
    /// <summary>
    /// 页面层级: PopUp pages stay above Normal ones.
    /// </summary>
    public enum UIType
    {
        Normal,
        PopUp
    }

    /// <summary>
    /// 页面显示方式 (passed in by the pages, no effect here).
    /// </summary>
    public enum UIMode
    {
        DoNothing,
        HideOther,
        NeedBack,
        NoNeedBack
    }

    /// <summary>
    /// 页面背景遮罩 (passed in by the pages, no effect here).
    /// </summary>
    public enum UICollider
    {
        None,
        WithBg
    }
}
