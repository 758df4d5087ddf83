/*
 * Base for popups. On Start it hides the container, and once loading completes it slides the
 * container down or scales it in. Close slides it back up or shrinks it away, then destroys the
 * popup. Show instantiates a Resources prefab under the scene object named Canvas and hands it an
 * optional scaleCenter, which the animations move from and back to. Start and OnDestroy pair the
 * listener registrations for the two unlock messages, which subclasses handle by overriding the
 * two hooks.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using DG.Tweening;

public class BasePopUp : BasePopManager
{
    public enum AnimType
    {
        TopToCenter,
        Scale, 
        None,
    }
    public AnimType animType = AnimType.Scale;
    public RectTransform container;

    public UnityEvent onStartEvent;
    public UnityEvent onShowEvent;
    public UnityEvent onCloseEvent;

    [HideInInspector]
    public Transform scaleCenter;
    /// <summary>
    /// World position captured in Start before any animation; playShowAnimation returns the
    /// container here after snapping it to scaleCenter.
    /// </summary>
    private Vector3 m_ContainerPos;

    protected override void Start()
    {
        base.Start();

        m_ContainerPos = container.position;

        if (animType != AnimType.None)
        {
            StartCoroutine(hideBeforeShow());
        }

        Messenger.AddListener("event_unlock_content", OnUnlockContents);
        Messenger.AddListener("event_unlock_level", OnUnlockLevels);
    }

    protected virtual void OnUnlockContents(){}
    protected virtual void OnUnlockLevels(){}

    protected void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            foreach (ToolIconButton icon in icons.GetComponentsInChildren<ToolIconButton>(true))
                icon.Unlock(false);
        }
    }
    /// <summary>
    /// Puts the container in its hidden start state: 1200 units above its anchor for TopToCenter,
    /// and zero scale for every other type, including Scale.
    /// </summary>
    IEnumerator hideBeforeShow()
    {
        if (animType == AnimType.TopToCenter)
        {
            container.anchoredPosition = new Vector2(container.anchoredPosition.x, 1200);
        }
        else
        {
            container.localScale = Vector3.zero;
        }

        if (animType == AnimType.TopToCenter)
        {
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            yield return new WaitForSeconds(0.4f);
        }
    }
    IEnumerator playShowAnimation()
    {
        if (animType == AnimType.TopToCenter)
        {
            yield return container.DOAnchorPosY(0, 0.6f).SetEase(Ease.OutBack).WaitForCompletion();
        }
        else
        {
            yield return container.DOScale(1f, 0.8f).SetEase(Ease.OutQuart).WaitForCompletion();
        }

        // Runs only after the slide or scale has finished, so with a scaleCenter the popup first
        // appears at that point and then glides back to its stored position over 0.8 seconds.
        if (scaleCenter)
        {
            container.position = scaleCenter.position;
            container.DOMove(m_ContainerPos, 0.8f).SetEase(Ease.OutQuart);
        }
    }

    /// <summary>
    /// OnStart fires before the show animation begins and OnShow right after it is started, not
    /// when it ends, because the animation runs as a separate coroutine.
    /// </summary>
    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();
        OnStart();
        if (animType != AnimType.None)
        {
            StartCoroutine(playShowAnimation());
        }

        OnShow();
    }


    protected virtual void OnStart()
    {
        onStartEvent.Invoke();
    }

    protected virtual void OnShow()
    {
        onShowEvent.Invoke();
    }
    
    public virtual void Close()
    {
        StartCoroutine(_Close());
    }
    public virtual void CloseDelay(float delay)
    {
        StartCoroutine(_CloseDelay(delay));
    }

    public IEnumerator _CloseDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        Close();
    }
    IEnumerator _Close()
    {
        // Close always waits half a second first; with AnimType.None it skips the tweens and goes
        // straight to OnClose and destruction.
        yield return new WaitForSeconds(0.5f);

        if (animType != AnimType.None)
        {
            if (animType == AnimType.TopToCenter)
            {
                yield return container.DOAnchorPosY(1200, 0.6f).SetEase(Ease.InBack).WaitForCompletion();
            }
            else
            {
                // The move toward scaleCenter runs alongside the shrink rather than before it, so
                // the popup collapses into that point.
                if (scaleCenter)
                {
                    container.DOMove(scaleCenter.position, 0.6f).SetEase(Ease.OutQuart);
                }
                yield return container.DOScale(0, 0.6f).SetEase(Ease.OutQuart).WaitForCompletion();
            }
        }

        OnClose();
        Destroy(gameObject);
    }

    protected virtual void OnClose()
    {
        onCloseEvent.Invoke();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
        Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
    }

    /// <summary>
    /// The instance is parented to Canvas and reset to unit scale at its local origin; scaleCenter
    /// is set only when the root has a BasePopUp, and T is looked up on that same root object.
    /// </summary>
    public static T Show<T>(string name, Transform scaleCenter = null)
    {
        Transform popupWindow = Instantiate(Resources.Load<Transform>(name));
        GameObject canvas = GameObject.Find("Canvas");
        popupWindow.SetParent(canvas.transform);
        popupWindow.localScale = Vector3.one;
        popupWindow.localPosition = Vector3.zero;

        BasePopUp popup = popupWindow.GetComponent<BasePopUp>();
        if (popup)
        {
            popup.scaleCenter = scaleCenter;
        }

        return popupWindow.GetComponent<T>();
    }
}
