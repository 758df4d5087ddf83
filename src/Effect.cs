using DG.Tweening;
using System.Collections;
using UnityEngine;

/// <summary>
/// 特效的基类
/// 表现形式现在有显示和消失２种基本动作
/// </summary>
public class Effect : MonoBehaviour
{
    /// <summary>
    /// UI隐藏特效事件
    /// </summary>
    public const string EVENT_UI_DISAPPEAR_EFFECT = "event_ui_disappear_effect";


    /// <summary>
    /// 目标对象 transform
    /// </summary>
    public Transform effectTarget;

    /// <summary>
    ///是否自动显示(Start后马上显示)
    /// </summary>
	public bool autoShow = true;

    /// <summary>
    /// 是否展示消失效果
    /// </summary>
    public bool showDisAppearEffect = true;

    /// <summary>
    /// 延迟时间
    /// </summary>
    public float delay, disappearDelay;

    /// <summary>
    /// 显示结束的回调方法
    /// </summary>
    public event System.Action OnShowEnd;

    /// <summary>
    /// 消失结束的回调方法
    /// </summary>
    public event System.Action OnDisAppearEnd;


    /// <summary>
    /// Listens only while enabled, so inactive effects ignore DisAppearUI.
    /// </summary>
    protected virtual void OnEnable()
    {
        Messenger.AddListener(EVENT_UI_DISAPPEAR_EFFECT, OnDisAppear);
    }


    /// <summary>
    /// Removing the listener here keeps a destroyed effect from being called by later broadcasts.
    /// </summary>
    protected virtual void OnDisable()
    {
        Messenger.RemoveListener(EVENT_UI_DISAPPEAR_EFFECT, OnDisAppear);
    }



    /// <summary>
    /// ui消失
    /// </summary>
    public static void DisAppearUI()
    {
        Messenger.DispatchEvent(EVENT_UI_DISAPPEAR_EFFECT);
    }


    /// <summary>
    /// UI消失时延迟执行
    /// </summary>
    void OnDisAppear()
    {
        if (!showDisAppearEffect)
            return;
        delayDisAppear(disappearDelay);
    }


    protected virtual void Start()
    {
    }


    /// <summary>
    /// 显示
    /// </summary>
    [ContextMenu("Show")]
    public virtual void show()
    {
    }

    /// <summary>
    /// 延时展示
    /// </summary>
    /// <param name="time">延迟时间。单位秒</param>
    public void delayShow(float time)
    {
        if (time > 0.01)
            StartCoroutine(doDelayShow(time));
        else
            show();
    }

    /// <summary>
    /// Stopping or disabling this object cancels the coroutine, and show is then never called.
    /// </summary>
    IEnumerator doDelayShow(float time)
    {
        yield return new WaitForSeconds(time);
        show();
    }


    /// <summary>
    /// 消失
    /// </summary>
    public virtual void disAppear()
    {
    }


    /// <summary>
    /// 根据条件判断是否开启消失
    /// </summary>
    public void delayDisAppear(float time)
    {
        if (time > 0.01)
            StartCoroutine(doDelayDisAppear(time));
        else
            disAppear();
    }

    IEnumerator doDelayDisAppear(float time)
    {
        yield return new WaitForSeconds(time);
        disAppear();
    }



    /// <summary>
    /// 显示结束
    /// </summary>
    protected void showEnd()
    {
        if (OnShowEnd != null)
        {
            OnShowEnd();
        }
    }

    /// <summary>
    /// 消失结束
    /// </summary>
    protected void disAppearEnd()
    {
        if (OnDisAppearEnd != null)
            OnDisAppearEnd();
    }

}
