// Stand-in for the Unity engine's UI module (UnityEngine.UI). Nothing is laid out or drawn: the components
// hold what scripts set; sizes come from sprite rectangles.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
    }

    public class Image : Graphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        // The sprite's size in pixels, or 0 without a sprite.
        public float preferredWidth { get { return sprite != null ? sprite.rect.width : 0f; } }
        public float preferredHeight { get { return sprite != null ? sprite.rect.height : 0f; } }

        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight);
        }
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Button : MonoBehaviour
    {
        private Image target;

        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }

        // The button's target graphic: the Image set here, else the Image on the button's own object.
        public Image image
        {
            get { return target != null ? target : GetComponent<Image>(); }
            set { target = value; }
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        // Nothing is laid out on screen, so no graphic is ever under the pointer.
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
        }
    }

    public class ScrollRect : MonoBehaviour
    {
    }

    public class GridLayoutGroup : MonoBehaviour
    {
    }
}
