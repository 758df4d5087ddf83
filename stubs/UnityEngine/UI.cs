// Stand-in for Unity's UI (UnityEngine.UI): graphics, buttons, toggles, scroll rect, mask, layout groups.
using System.Collections.Generic;
using System.Text;
using StubEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material material { get; set; }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform ?? GetComponent<RectTransform>(); }
        }
    }

    public partial class Image : Graphic
    {
        public Sprite sprite { get; set; }

        // Unity: the sprite's pixel size (sprite and canvas both at 100 pixels per unit).
        public void SetNativeSize()
        {
            if (sprite == null)
            {
                return;
            }
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }

        internal override string Describe()
        {
            return sprite != null ? sprite.name : null;
        }
    }

    public partial class Text : Graphic
    {
        private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (value == m_Text)
                {
                    return;
                }
                m_Text = value;
                // Writing a [text] line to the engine log is this stub's own addition, since
                // Unity's Text only stores the string and redraws. The line is skipped for empty
                // text, for an inactive object and for a value equal to the current one, so each
                // shown change is logged once.
                if (value.Length > 0 && gameObject.activeInHierarchy)
                {
                    Engine.Report("[text] " + OneLine(value));
                }
            }
        }

        private static string OneLine(string s)
        {
            return s.Replace("\r", "").Replace('\n', ' ');
        }

        internal override string Describe()
        {
            return "\"" + OneLine(m_Text) + "\"";
        }
    }

    public partial class Selectable : UIBehaviour, IPointerDownHandler
    {
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // Unity: the target graphic, which defaults to the Graphic on the same object.
        public Image image
        {
            get { return GetComponent<Image>(); }
        }

        /// <summary>
        /// Unity also returns false when a CanvasGroup above the object blocks interaction; here
        /// only the interactable flag counts.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        // Unity only updates the visual state here; kept because it decides which object is pressed.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        internal override string Describe()
        {
            return m_Interactable ? null : "not interactable";
        }
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        public partial class ButtonClickedEvent : UnityEvent
        {
        }

        private readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button and Toggle ignore clicks made with any pointer button but the left
            // one; this stub takes a click from any button.
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public partial class Toggle : Selectable, IPointerClickHandler
    {
        public partial class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }

        internal override string Describe()
        {
            return (m_IsOn ? "on" : "off") + (interactable ? "" : ", not interactable");
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class Mask : UIBehaviour
    {
        public bool showMaskGraphic = true;
    }

    // Dragging moves content; the content is held inside the view as with Unity's Clamped movement
    // (no elastic overshoot, no inertia).
    public partial class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;

        private bool m_Dragging;
        private Vector2 m_PointerStart;
        private Vector3 m_ContentStart;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null)
            {
                return;
            }
            m_PointerStart = eventData.position;
            m_ContentStart = content.localPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive() || content == null)
            {
                return;
            }
            Vector3 world = UiGeometry.ScreenToWorld(eventData.position) - UiGeometry.ScreenToWorld(m_PointerStart);
            Vector3 scale = content.parent != null ? content.parent.lossyScale : Vector3.one;
            Vector3 pos = m_ContentStart;
            if (horizontal && scale.x != 0)
            {
                pos.x += world.x / scale.x;
            }
            if (vertical && scale.y != 0)
            {
                pos.y += world.y / scale.y;
            }
            content.localPosition = pos;
            Clamp();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        // Unity's LateUpdate brings the content back inside the view when it is not dragged.
        private void Update()
        {
            if (!m_Dragging && content != null)
            {
                Clamp();
            }
        }

        private void Clamp()
        {
            RectTransform view = transform as RectTransform;
            if (view == null)
            {
                return;
            }
            Vector2 vMin, vMax, cMin, cMax;
            UiGeometry.WorldRect(view, out vMin, out vMax);
            UiGeometry.WorldRect(content, out cMin, out cMax);
            Vector3 scale = content.parent != null ? content.parent.lossyScale : Vector3.one;
            Vector3 pos = content.localPosition;
            if (horizontal && scale.x != 0)
            {
                pos.x += Offset(cMin.x, cMax.x, vMin.x, vMax.x, content.pivot.x) / scale.x;
            }
            if (vertical && scale.y != 0)
            {
                pos.y += Offset(cMin.y, cMax.y, vMin.y, vMax.y, content.pivot.y) / scale.y;
            }
            if (pos != content.localPosition)
            {
                content.localPosition = pos;
            }
        }

        // Unity's CalculateOffset: a content smaller than the view counts as view-sized around its pivot.
        private static float Offset(float cMin, float cMax, float vMin, float vMax, float pivot)
        {
            float excess = (vMax - vMin) - (cMax - cMin);
            if (excess > 0)
            {
                cMin -= excess * pivot;
                cMax += excess * (1 - pivot);
            }
            if (vMin - cMin < -0.001f)
            {
                return vMin - cMin;
            }
            if (vMax - cMax > 0.001f)
            {
                return vMax - cMax;
            }
            return 0;
        }
    }

    // Children keep their own sizes (childControlWidth/Height off), stacked from the top left in
    // order; the layout is redone when a child, a size or the spacing changes. Only the vertical
    // group is used; the padding is read by the game when it sizes the content, and only the
    // host's bottom padding is set, which stacking from the top leaves out.
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class HorizontalOrVerticalLayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public float spacing;
        private string m_Layout;

        private void Update()
        {
            Rebuild();
        }

        internal void Rebuild()
        {
            RectTransform self = transform as RectTransform;
            if (self == null)
            {
                return;
            }
            List<RectTransform> children = new List<RectTransform>();
            StringBuilder key = new StringBuilder();
            key.Append(self.sizeDelta.x).Append(',').Append(self.sizeDelta.y).Append(',').Append(self.pivot.x).Append(',')
                .Append(self.pivot.y).Append(',').Append(spacing);
            for (int i = 0; i < self.childCount; i++)
            {
                RectTransform c = self.GetChild(i) as RectTransform;
                if (c != null && c.gameObject.activeSelf)
                {
                    children.Add(c);
                    key.Append('|').Append(c.GetHashCode()).Append(',').Append(c.sizeDelta.x).Append(',')
                        .Append(c.sizeDelta.y).Append(',').Append(c.pivot.x).Append(',').Append(c.pivot.y);
                }
            }
            string k = key.ToString();
            if (k == m_Layout)
            {
                return;
            }
            m_Layout = k;
            float left = -self.pivot.x * self.sizeDelta.x;
            float top = (1 - self.pivot.y) * self.sizeDelta.y;
            foreach (RectTransform c in children)
            {
                Vector2 size = c.sizeDelta;
                c.localPosition = new Vector3(left + size.x * c.pivot.x, top - size.y * (1 - c.pivot.y), c.localPosition.z);
                top -= size.y + spacing;
            }
        }
    }

    public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
