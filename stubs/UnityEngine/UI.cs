// Stand-in for Unity's UI (UnityEngine.UI): graphics, buttons, toggles, scroll rect, mask, layout groups.
using System;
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

        public virtual void SetNativeSize()
        {
        }
    }

    public abstract partial class MaskableGraphic : Graphic
    {
    }

    public partial class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        // Unity: the sprite's pixel size (sprite and canvas both at 100 pixels per unit).
        public override void SetNativeSize()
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

    public partial class Text : MaskableGraphic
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

    public partial class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private bool m_Interactable = true;
        private Image m_Image;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // Unity: the target graphic, which defaults to the Graphic on the same object.
        public Image image
        {
            get { return m_Image != null ? m_Image : GetComponent<Image>(); }
            set { m_Image = value; }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        // Unity only updates the visual state here; kept because they decide which object is pressed.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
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

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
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
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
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
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;

        private bool m_Dragging;
        private Vector2 m_PointerStart;
        private Vector3 m_ContentStart;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
            {
                return;
            }
            m_PointerStart = eventData.position;
            m_ContentStart = content.localPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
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
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                m_Dragging = false;
            }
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
            RectTransform view = viewport != null ? viewport : transform as RectTransform;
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

    [RequireComponent(typeof(RectTransform))]
    public abstract partial class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    // Children keep their own sizes (childControlWidth/Height off), placed from the upper left in
    // order; the layout is redone when a child, a size, the padding or the spacing changes.
    public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        private string m_Layout;

        internal abstract bool IsVertical { get; }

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
                .Append(self.pivot.y).Append(',').Append(spacing).Append(',').Append(padding.left).Append(',')
                .Append(padding.right).Append(',').Append(padding.top).Append(',').Append(padding.bottom);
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
            float left = -self.pivot.x * self.sizeDelta.x + padding.left;
            float top = (1 - self.pivot.y) * self.sizeDelta.y - padding.top;
            float pos = 0;
            foreach (RectTransform c in children)
            {
                Vector2 size = c.sizeDelta;
                float x = left + size.x * c.pivot.x + (IsVertical ? 0 : pos);
                float y = top - size.y * (1 - c.pivot.y) - (IsVertical ? pos : 0);
                c.localPosition = new Vector3(x, y, c.localPosition.z);
                pos += (IsVertical ? size.y : size.x) + spacing;
            }
        }
    }

    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override bool IsVertical
        {
            get { return false; }
        }
    }

    public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override bool IsVertical
        {
            get { return true; }
        }
    }
}
