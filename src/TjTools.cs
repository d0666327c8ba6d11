/*
 * Groups UI, storage and transform helpers behind one singleton instance. Sprite sizing and one
 * UpdateUIPosition overload keep their working values in instance fields, so each call overwrites
 * the previous call's values. The other helpers work on their arguments only. The rotation helpers
 * are static and need no instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;

public class TjTools:Singleton<TjTools>
{
    Sprite sp;
    Bounds bounds;
    float width;
    float height;
    float scal;
    Vector3 pos;
    private TjTools() { }

    public double GetSeconds(DateTime startTime, DateTime endTime)
    {
        // The result is negative when endTime is earlier than startTime.
        return new TimeSpan(endTime.Ticks - startTime.Ticks).TotalSeconds;
    }
    /// <summary>
    /// 注册事件
    /// </summary>
    public void AddEventTrigger(Transform insObject, EventTriggerType eventType, UnityAction<BaseEventData> myFunction)
    {
        // The object must already carry an EventTrigger; this adds an entry to it and does not
        // create the component.
        EventTrigger eventTrigger = insObject.GetComponent<EventTrigger>();//EventTrigger组件
        EventTrigger.Entry entry = new EventTrigger.Entry();//Entry事件
        entry.eventID = eventType;//事件类型
        entry.callback.AddListener(myFunction);
        eventTrigger.triggers.Add(entry);//给EventTrigger组件添加事件
    }

    public T LoadES2<T>(string key, T defaultValue =default(T))
    {
        // A missing key gives defaultValue and does not throw.
        if (ES2.Exists(key))
        {
            return ES2.Load<T>(key);
        }
        return defaultValue;
    }
  

    public void SetTextureFit(RectTransform traget,Vector2 tragetScal)
    {
        //拿到sprie 大小 
        sp = traget.GetComponent<Image>().sprite;
        bounds = sp.bounds;
        //该种方式 获取的长宽比较准确 = 真正的bounds size
         width = (bounds.max.x - bounds.min.x) * 100;
         height =  (bounds.max.y - bounds.min.y) * 100;
        //计算缩放比例 折中
        // The smaller ratio keeps the sprite inside the target with its aspect kept. A 200x100
        // sprite in a 100x100 target gives ratios 0.5 and 1, so it becomes 100x50.
        scal = tragetScal.x / width < tragetScal.y / height ? tragetScal.x / width : tragetScal.y / height;
      
        traget.sizeDelta = new Vector2(width * scal, height * scal);
    }
    /// <summary>
    /// Same fit as the RectTransform overload, taking the sprite from the Image directly.
    /// </summary>
    public void SetTextureFit(Image traget, Vector2 tragetScal)
    {
        //拿到sprie 大小 
        sp = traget.sprite;
        bounds = sp.bounds;
        //该种方式 获取的长宽比较准确 = 真正的bounds size
        width = (bounds.max.x - bounds.min.x) * 100;
        height = (bounds.max.y - bounds.min.y) * 100;
        //计算缩放比例 折中
        scal = tragetScal.x / width < tragetScal.y / height ? tragetScal.x / width : tragetScal.y / height;

        traget.GetComponent<RectTransform>().sizeDelta = new Vector2(width * scal, height * scal);
    }

    public Transform GetLastChildInScenes(Transform parentTf)
    {
        Transform childTf=null;
        // Scans all children and keeps overwriting, so it returns the last child that is active in
        // the hierarchy, or null if none is.
        for (int i = 0; i < parentTf.childCount; i++)
        {
            if (parentTf.GetChild(i).gameObject.activeInHierarchy)
            {
                childTf = parentTf.GetChild(i);
            }
        }
        return childTf;
    }

    public Text CreateLink(Text text, UnityAction onClickBtn = null)
    {
        if (text == null)
        {
            return null;
        }
        // The clone becomes a stretched child of the original, so it is drawn over the same area
        // and its text can be replaced with underscores.
        Text underline = GameObject.Instantiate(text);
        underline.name = "Underline";
        underline.transform.SetParent(text.transform);
        RectTransform underlineRectTransform = underline.rectTransform;
        underlineRectTransform.anchoredPosition3D = Vector3.zero;
        underlineRectTransform.offsetMax = Vector3.zero;
        underlineRectTransform.offsetMin = Vector3.zero;
        underlineRectTransform.anchorMax = Vector3.one;
        underlineRectTransform.anchorMin = Vector3.zero;
        underline.text = "_";
        float charWidth = underline.preferredWidth;//获得这个字符串的首选宽度（比如超过阅读窗口需要换行，而这就是首选宽度）
        Debug.Log(charWidth);
        float textWidth = text.preferredWidth;
        Debug.Log(textWidth);
        // For example, text 94 wide and "_" 10 wide gives 9. The clone already holds one "_", so
        // the loop adds 8 more.
        int repeatNumber = (int)Mathf.Round(textWidth / charWidth);
        Debug.Log(repeatNumber);
        for (int i = 1; i < repeatNumber; i++)
        {
            underline.text += "_";
        }
        if (onClickBtn != null)
        {
            // The click handler goes on the original text, not on the underline.
            Button btnClick = text.gameObject.AddComponent<Button>();
            btnClick.onClick.AddListener(onClickBtn);
        }

        return underline;
    }

    /// <summary>
    /// 实时获取物体在Ui界面上的坐标
    /// 参数1:  需要在Ui界面标记的对象的 世界坐标
    /// 参数2:  ui_Canvas   -- ui的画布
    /// 参数3:  UI_Camera    --- ui摄像机
    ///参数4： 当前标记的Icon  RectTransform 
    /// </summary>
    public void UpdateUIPosition(Vector3 traget, GameObject ui_Canvas,Camera UI_Camera,RectTransform uiRect)
    {
        // The world point is projected with Camera.main; UI_Camera is used only for the canvas
        // conversion.
        Vector2 screenPoint = Camera.main.WorldToScreenPoint(traget);           //由摄像机的空间-》转到屏幕2D空间
        Vector2 localPoint;
      
        var isConverted = RectTransformUtility.ScreenPointToLocalPointInRectangle(ui_Canvas.transform as RectTransform, screenPoint, UI_Camera, out localPoint);
        if (isConverted)
        {
            uiRect.anchoredPosition = localPoint;
            //再次减去画布自身相对于像素坐标系的高
            Vector3 pos = uiRect.transform.localPosition;
            pos.z = 0;
            // The position is written back with z set to 0. Nothing changes when the conversion
            // fails.
            uiRect.anchoredPosition = pos;
        }
    }

    public Vector3 ScreenToUIPos(Vector3 screenPos,Canvas canvas)
    {
        Vector2 pos;
        // The conversion's return value is ignored, so a failed conversion returns whatever pos
        // holds.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, screenPos, canvas.worldCamera, out pos);
        return new Vector3(pos.x,pos.y,0);


    }

    public Vector3 UpdateUIPosition(Vector3 traget, GameObject ui_Canvas, Camera UI_Camera, RectTransform uiRect,Vector3 offset)
    {
        Vector2 screenPoint = Camera.main.WorldToScreenPoint(traget);           //由摄像机的空间-》转到屏幕2D空间
        Vector2 localPoint;

        var isConverted = RectTransformUtility.ScreenPointToLocalPointInRectangle(ui_Canvas.transform as RectTransform, screenPoint, UI_Camera, out localPoint);
        if (isConverted)
        {
            uiRect.anchoredPosition = localPoint;
            //再次减去画布自身相对于像素坐标系的高
            pos = uiRect.transform.localPosition;
            pos.z = 0;
        }
        // Unlike the other overload, this writes to the shared pos field. A failed conversion
        // returns the previous call's position plus offset.
        return pos+offset;
    }

    /// <summary>
    /// 递归查找指定名称子物体 
    /// </summary>
    /// <param name="ob">父脚本</param>
    /// <param name="childName">子物体的名字</param>
    /// <returns></returns>
    public GameObject Find(GameObject ob, string childName)
    {
        // Depth-first and pre-order: ob itself is checked first, then each child's subtree in
        // index order. The first match wins, and null means no match.
        if (ob.name == childName)
        {
            return ob;
        }

        if (ob.transform.childCount < 1)
        {
            return null;
        }

        GameObject found = null;
        for (int i = 0; i < ob.transform.childCount; i++)
        {
            found = Find(ob.transform.GetChild(i).gameObject, childName);
            if (found != null)
            {
                break;
            }
        }
        return found;
    }


    #region Rotation

        public static void LookAtDir(Transform traget, Vector3 dir)
        {
            traget.rotation = Quaternion.LookRotation(dir);
        }

        public static void LookAtPos(Transform traget, Vector3 pos)
        {
            // Faces from the transform's own position toward pos, unlike LookAtDir, which takes a
            // direction.
            traget.rotation = Quaternion.LookRotation(pos - traget.position);
        }

    #endregion


   
}
