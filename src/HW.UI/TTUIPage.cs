using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace HW.UI
{
    /// <summary>
    /// UI 页面基类: one page per type while its object lives, made from the prefab at uiPath.
    /// </summary>
    public abstract class TTUIPage
    {
        static readonly Dictionary<Type, TTUIPage> pages = new Dictionary<Type, TTUIPage>();

        public string uiPath;
        public GameObject gameObject;
        protected object _data;
        readonly UIType type;

        public TTUIPage(UIType type, UIMode mode, UICollider col)
        {
            this.type = type;
        }

        /// <summary>
        /// Called once, when the page's object has been made.
        /// </summary>
        public virtual void Awake(GameObject go)
        {
        }

        /// <summary>
        /// Called on every show.
        /// </summary>
        public virtual void Active()
        {
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Called once when the page's object is gone.
        /// </summary>
        public virtual void UIOnDestroy()
        {
        }

        /// <summary>
        /// The page's object of that name, depth first, the page root included.
        /// </summary>
        protected GameObject Find(string name)
        {
            return Find(gameObject.transform, name);
        }

        static GameObject Find(Transform t, string name)
        {
            if (t.name == name)
            {
                return t.gameObject;
            }
            foreach (Transform child in t)
            {
                GameObject found = Find(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static void ShowPage<T>() where T : TTUIPage, new()
        {
            ShowPage<T>(null);
        }

        /// <summary>
        /// Makes the page if there is none, shows it on top and calls Active().
        /// </summary>
        public static void ShowPage<T>(object pageData) where T : TTUIPage, new()
        {
            TTUIPage page = GetPage<T>();
            if (page == null)
            {
                page = new T();
                page.gameObject = Object.Instantiate(Resources.Load<GameObject>(page.uiPath), TTUIRoot.Instance.transform);
                pages[typeof(T)] = page;
                page.Awake(page.gameObject);
            }
            page.gameObject.SetActive(true);
            // Re-parenting puts a page last among the root's children, i.e. on top; PopUp pages go last.
            page.gameObject.transform.SetParent(TTUIRoot.Instance.transform);
            foreach (TTUIPage p in pages.Values)
            {
                if (p.type == UIType.PopUp && p != page && p.gameObject != null)
                {
                    p.gameObject.transform.SetParent(TTUIRoot.Instance.transform);
                }
            }
            page._data = pageData;
            page.Active();
        }

        /// <summary>
        /// The live page of that type, or null.
        /// </summary>
        public static T GetPage<T>() where T : TTUIPage
        {
            TTUIPage page;
            if (!pages.TryGetValue(typeof(T), out page))
            {
                return null;
            }
            if (page.gameObject == null)
            {
                pages.Remove(typeof(T));
                page.UIOnDestroy();
                return null;
            }
            return (T)page;
        }

        public static void ClosePage<T>() where T : TTUIPage
        {
            T page = GetPage<T>();
            if (page != null)
            {
                page.Hide();
            }
        }

        /// <summary>
        /// The root is going with its scene: every page runs UIOnDestroy() and is dropped.
        /// </summary>
        internal static void DropAll()
        {
            List<TTUIPage> gone = new List<TTUIPage>(pages.Values);
            pages.Clear();
            foreach (TTUIPage page in gone)
            {
                page.UIOnDestroy();
            }
        }
    }
}
