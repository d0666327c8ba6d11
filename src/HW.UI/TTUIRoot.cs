using UnityEngine;

namespace HW.UI
{
    /// <summary>
    /// UI 根节点: pages are made under it. It belongs to the scene, so a scene change drops every page.
    /// </summary>
    public class TTUIRoot : MonoBehaviour
    {
        static TTUIRoot instance;

        public Camera uiCamera;

        /// <summary>
        /// The live root, found in the scene or made: "UIRoot" (Canvas) with a child "UICamera".
        /// </summary>
        public static TTUIRoot Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (TTUIRoot)FindObjectOfType(typeof(TTUIRoot));
                }
                if (instance == null)
                {
                    GameObject go = new GameObject("UIRoot");
                    go.AddComponent<RectTransform>();
                    go.AddComponent<Canvas>();
                    GameObject cameraGo = new GameObject("UICamera");
                    cameraGo.transform.SetParent(go.transform);
                    Camera camera = cameraGo.AddComponent<Camera>();
                    camera.orthographic = true;
                    instance = go.AddComponent<TTUIRoot>();
                    instance.uiCamera = camera;
                }
                return instance;
            }
        }

        void OnDestroy()
        {
            TTUIPage.DropAll();
        }
    }
}
