using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags its object with the pointer, keeping the grab offset. While dragged, its trigger area is
/// tested against enabled 2D colliders; with sendHoverEvent the hits go to onHoverMethodName and
/// the end of a hover to onHoverOutMethodName, by SendMessage. On release it can tween back, then
/// stay or be destroyed.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Point: the trigger point; Circle: triggerRadius around it; Square: a triggerRange box
    /// (world units) around it; Range: this object's own rectangle.
    /// </summary>
    public enum TriggerType
    {
        Point,
        Circle,
        Square,
        Range
    }

    public enum DragBackEffect
    {
        Keep,
        Destroy
    }

    private const float BackTime = 0.3f;

    public TriggerType triggerType = TriggerType.Point;
    /// <summary>
    /// Centre of the trigger area; this object's position when not set.
    /// </summary>
    public Transform triggerPos;
    public float triggerRadius = 1f;
    public Vector2 triggerRange = Vector2.one;
    public bool releaseAutoBack = true;
    public DragBackEffect backEffect = DragBackEffect.Keep;
    public bool sendHoverEvent;
    public string onHoverMethodName = string.Empty;
    public string onHoverOutMethodName = string.Empty;

    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public event Action<UGUIDrag, PointerEventData> OnEndDragAction;
    public event Action<UGUIDrag> OnTweenOverAction;

    private bool m_started;
    private PointerEventData m_pendingBegin;
    private bool m_inDrag;
    private bool m_following;
    private bool m_hovering;
    private bool m_backing;
    private Vector3 m_offset;
    private Vector3 m_backPosition;

    void Awake()
    {
        m_backPosition = transform.localPosition;
    }

    void Start()
    {
        m_started = true;
    }

    /// <summary>
    /// A drag begun before Start (e.g. on a just made copy) starts here, after every Start of the
    /// object has run.
    /// </summary>
    void Update()
    {
        if (m_pendingBegin != null)
        {
            PointerEventData data = m_pendingBegin;
            m_pendingBegin = null;
            OnBeginDrag(data);
        }
    }

    void OnDisable()
    {
        m_pendingBegin = null;
        m_inDrag = false;
        m_following = false;
        m_hovering = false;
    }

    void OnDestroy()
    {
        transform.DOKill();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }
        if (!m_started)
        {
            m_pendingBegin = eventData;
            return;
        }
        m_inDrag = true;
        m_following = true;
        m_hovering = false;
        // Grabbed on its way back: the way back stops and its target stays the place to return to.
        if (m_backing)
        {
            m_backing = false;
            transform.DOKill();
        }
        else
        {
            m_backPosition = transform.localPosition;
        }
        // The grab point is where the press was when this object was pressed, else (a drag handed
        // over by another object, e.g. a list) where the pointer is now.
        Vector2 grab = eventData.pointerDrag == gameObject ? eventData.pressPosition : eventData.position;
        m_offset = transform.position - PointerWorld(grab);
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this, eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!enabled || !m_following)
        {
            return;
        }
        Vector3 world = PointerWorld(eventData.position) + m_offset;
        transform.position = new Vector3(world.x, world.y, transform.position.z);
        CheckHover();
    }

    /// <summary>
    /// Ends the drag: OnEndDragAction, then with releaseAutoBack the way back (unless BackPosition
    /// already started it). A drag whose component was disabled meanwhile just ends.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_pendingBegin != null)
        {
            m_pendingBegin = null;
            return;
        }
        if (!enabled || !m_inDrag)
        {
            return;
        }
        bool following = m_following;
        m_inDrag = false;
        m_following = false;
        m_hovering = false;
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this, eventData);
        }
        if (following && releaseAutoBack && this)
        {
            BackPosition();
        }
    }

    /// <summary>
    /// Stops following the pointer and tweens back to where the last drag began; then
    /// OnTweenOverAction, and with DragBackEffect.Destroy the object is destroyed.
    /// </summary>
    public void BackPosition()
    {
        m_following = false;
        m_hovering = false;
        m_backing = true;
        transform.DOLocalMove(m_backPosition, BackTime).OnComplete(() =>
        {
            m_backing = false;
            if (OnTweenOverAction != null)
            {
                OnTweenOverAction(this);
            }
            if (backEffect == DragBackEffect.Destroy)
            {
                Destroy(gameObject);
            }
        });
    }

    Vector3 PointerWorld(Vector2 position)
    {
        Camera cam = Camera.main;
        Vector3 screen = new Vector3(position.x, position.y, 0);
        return cam ? cam.ScreenToWorldPoint(screen) : screen;
    }

    void CheckHover()
    {
        Collider2D[] hits = Overlaps();
        if (hits.Length > 0)
        {
            m_hovering = true;
            if (sendHoverEvent && !string.IsNullOrEmpty(onHoverMethodName))
            {
                SendMessage(onHoverMethodName, hits, SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (m_hovering)
        {
            m_hovering = false;
            if (sendHoverEvent && !string.IsNullOrEmpty(onHoverOutMethodName))
            {
                SendMessage(onHoverOutMethodName, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Enabled colliders in the trigger area, leaving out this object's own.
    /// </summary>
    Collider2D[] Overlaps()
    {
        Vector3 p = triggerPos ? triggerPos.position : transform.position;
        Vector2 centre = new Vector2(p.x, p.y);
        Collider2D[] found;
        if (triggerType == TriggerType.Circle)
        {
            found = Physics2D.OverlapCircleAll(centre, triggerRadius);
        }
        else if (triggerType == TriggerType.Square)
        {
            Vector2 half = triggerRange * 0.5f;
            found = Physics2D.OverlapAreaAll(centre - half, centre + half);
        }
        else if (triggerType == TriggerType.Range)
        {
            Vector2 min;
            Vector2 max;
            OwnRect(out min, out max);
            found = Physics2D.OverlapAreaAll(min, max);
        }
        else
        {
            found = Physics2D.OverlapPointAll(centre);
        }
        List<Collider2D> own = new List<Collider2D>(GetComponentsInChildren<Collider2D>());
        List<Collider2D> hits = new List<Collider2D>();
        foreach (Collider2D col in found)
        {
            if (col && col.enabled && !own.Contains(col))
            {
                hits.Add(col);
            }
        }
        return hits.ToArray();
    }

    /// <summary>
    /// World corners of this object's rect: size times lossy scale, placed by the pivot.
    /// </summary>
    void OwnRect(out Vector2 min, out Vector2 max)
    {
        Vector3 scale = transform.lossyScale;
        Vector3 p = transform.position;
        RectTransform rt = (RectTransform)transform;
        Vector2 size = new Vector2(rt.sizeDelta.x * scale.x, rt.sizeDelta.y * scale.y);
        min = new Vector2(p.x - size.x * rt.pivot.x, p.y - size.y * rt.pivot.y);
        max = min + size;
    }
}
