// Stands in for UnityEngine.UI: Button, Image, Text and RawImage as stored values.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A clickable control; the host's Click invokes onClick.</summary>
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public float fillAmount { get; set; } = 1;
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Font font { get; set; }

        /// <summary>10 pixels per character.</summary>
        public float preferredWidth => (text ?? "").Length * 10;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture { get; set; }
    }
}
