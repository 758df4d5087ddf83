/*
 * Adds tap feedback to a UI element: a scale tween, a click sound and two UnityEvents. Pointer
 * down and click both check that the element and any Button or Toggle on the target are active.
 * The sound plays on down or on click, never both. Click runs the animation and then onTouchClick.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// 增加图片点击效果
/// </summary>
[DisallowMultipleComponent]
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{

    /// <summary>
    /// 点击执行动画的目标物体
    /// </summary>
    public Transform target;


    /// <summary>
    /// 只是缩放
    /// </summary>
    public bool onlyScale;


    /// <summary>
    /// 变化大小
    /// </summary>
    public float changeScale = 0.14f;
    /// <summary>
    /// 执行的动画总时长
    /// </summary>
    public float during = 0.5f;
    /// <summary>
    /// 需要动画
    /// </summary>
    public bool animable = true;

    /// <summary>
    /// 基础缩放大小
    /// </summary>
    public Vector3 baseScale = Vector3.one;


    /// <summary>
    /// 点击音乐
    /// </summary>
    public string clickSound = "UI/button_common";

    /// <summary>
    /// These are looked up on target, not necessarily on this object, so the checks follow the
    /// animated element.
    /// </summary>
    private Button m_btn;
    private Toggle m_Toggle;

    /// <summary>
    /// 按下回调
    /// </summary>
    public UnityEvent onTouchDown = null;

    /// <summary>
    /// 点击回调
    /// </summary>
    public UnityEvent onTouchClick = null;


    /// <summary>
    /// 按下时候播放声音(否则就是点击时播放声音)
    /// </summary>
    public bool downPlaySound = false;


    void Start()
    {
        // With no target set, the component animates its own transform.
        if (!target)
        {
            target = transform;
        }
        m_btn = target.GetComponent<Button>();
        m_Toggle = target.GetComponent<Toggle>();

    }

    #region 事件处理
    /// <summary>
    /// 按下时候的触发
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        // Presses are ignored while this component is disabled, or while the target's Button or
        // Toggle is disabled or not interactable.
        if (!CheckEnable())
            return;
        if (onTouchDown != null)
            onTouchDown.Invoke();

        //按下执行音乐
        if (downPlaySound)
        {
            // An empty sound path plays nothing.
            if (!string.IsNullOrEmpty(clickSound))
            {
                AudioManager.Instance.PlaySoundEffect(clickSound, 1, 0, true);
            }
        }
    }
    /// <summary>
    /// 释放时候的触发
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!CheckEnable())
            return;
        // The animation and the sound run before onTouchClick, so listeners see a tween already in
        // progress.
        if (animable)
            Anim();
        //放开时候执行音乐 默认
        if (!downPlaySound)
        {
            if (!string.IsNullOrEmpty(clickSound))
            {
                AudioManager.Instance.PlaySoundEffect(clickSound, 1, 0, true);
            }
        }

        if (onTouchClick != null)
            onTouchClick.Invoke();
    }

    #endregion

    /// <summary>
    /// 检测是否可以执行
    /// </summary>
    /// <returns></returns>
    private bool CheckEnable()
    {
        // This component's enabled flag is checked first, so a disabled UITouchScale blocks
        // everything even if the button is active.
        if (!enabled)
            return false;
        if (m_Toggle != null)
        {
            if (!m_Toggle.IsInteractable() || !m_Toggle.enabled)
                return false;
        }
        if (m_btn != null)
        {
            if (!m_btn.IsInteractable() || !m_btn.enabled)
                return false;
        }

        return true;
    }

    /// <summary>
    /// 动画逻辑处理
    /// </summary>
    public void Anim()
    {
        if (onlyScale)
        {
            //保持缩放
            Sequence seq = DOTween.Sequence();
            // baseScale 1 with changeScale 0.14 and during 0.5 grows to 1.14 in 0.25 s and returns
            // in 0.25 s. The return step forces z to 1.
            seq.Append(target.DOScale(baseScale * (1 + changeScale), during / 2));
            seq.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1), during / 2));
            seq.Play();
        }
        else
        {
            Sequence seq = DOTween.Sequence();
            // A positive product means neither axis, or both, is mirrored. For base (1,1) and
            // change 0.14, the element squashes to (1.14,0.86) and then stretches to (0.86,1.14).
            if (baseScale.x * baseScale.y > 0)
            {
                seq.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y - changeScale, 1), during / 4));
                seq.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y + changeScale, 1), during / 4));
            }
            else
            {
                // A negative product means exactly one axis is mirrored. For base (-1,1), the
                // scale goes to (-1.14,0.86) and then (-0.86,1.14), giving the same visible squash
                // and stretch.
                seq.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y - changeScale, 1), during / 4));
                seq.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y + changeScale, 1), during / 4));
            }
            // The whole sequence lasts during × (1/4 + 1/4 + 1/3). For during 0.5, that is about
            // 0.42 s.
            seq.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1), during / 3));
            seq.Play();
        }
    }
}
