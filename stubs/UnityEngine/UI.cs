// Stand-in for Unity's engine: the UI widgets, RectTransform and the event system, as plain data holders (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f), anchoredPosition, sizeDelta;
    }

    public enum TextAnchor { UpperLeft = 0, LowerLeft = 6, LowerRight = 8 }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        // The engine's objects hold a plain Transform; a UI object gets its RectTransform on first use.
        public RectTransform rectTransform { get { return GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>(); } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public TextAnchor alignment;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        Image targetImage;

        public Image image
        {
            get
            {
                // When no image is set, this stub looks for an Image on the object and adds one if
                // none exists. Unity's Selectable.image instead returns the target graphic as an
                // Image, and null when there is none.
                if (targetImage == null) targetImage = GetComponent<Image>();
                if (targetImage == null) targetImage = gameObject.AddComponent<Image>();
                return targetImage;
            }
            set { targetImage = value; }
        }
    }

    public class Button : Selectable { }
    public class Toggle : Selectable { public bool isOn; }
    public class Slider : Selectable { public float value; }
    public class Scrollbar : Selectable { public float value; }
    public class InputField : Selectable { public string text = ""; }

    public class Outline : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }
}
