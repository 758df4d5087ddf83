/*
 * Runs a rate-us popup. ShowRateUS builds it from a Resources prefab and can attach a close
 * callback. Start wires the two buttons, plays the show effect and sound, and registers the popup
 * with PopUpManager. Only the first button press acts; it runs the callback and starts the hide.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class RateUS : SoundView
{

    private ViewEffect m_viewEffect;
    private bool m_clickEnable = true;

    public static void ShowRateUS(Transform parent, Action callBack = null)
    {
        // The Resources.Load result goes straight into Instantiate. SetParent with false keeps the
        // prefab's local layout under the new parent.
        GameObject rateObj = GameObject.Instantiate(Resources.Load<GameObject>("RateUs"));
        rateObj.transform.SetParent(parent, false);
        if (callBack != null)
        {
            RateUS rateUs = rateObj.GetComponent<RateUS>();
            // This subscription happens before the popup's Start runs.
            rateUs.OnCloseCallBack += callBack;
        }
    }

    private void Start()
    {
        // The buttons respond on pointer down, not on click.
        EventTriggerListener.Get(transform.Find("content/btn_cancel").gameObject).OnDown += (GameObject go, PointerEventData eventData) =>
           {
               OnClickCancel();
           };

        EventTriggerListener.Get(transform.Find("content/btn_ok").gameObject).OnDown += (GameObject go, PointerEventData eventData) =>
        {
            OnClickOk();
        };

        m_viewEffect = GetComponent<ViewEffect>();
        m_viewEffect.delayShow(m_viewEffect.delay);
        OpenSound();
        // OnDestroy below removes the same transform, keeping PopUpManager's count in step with
        // the popups that exist.
        PopUpManager.Instance.addView(transform);
    }

    void OnDestroy()
    {
        PopUpManager.Instance.removeView(transform);
    }


    public void OnClickCancel()
    {
        clickAction(0);
    }

    public void OnClickOk()
    {
        clickAction(1);
    }

    private void clickAction(int actionType)
    {
        // This guard makes every press after the first do nothing, so double taps cannot rate
        // twice or run the callback twice.
        if (!m_clickEnable)
            return;
        m_clickEnable = false;
        if (actionType == 1)
        {
            PluginManager.Instance.RateUs();
            // The flag is written only the first time, and nothing here calls PlayerPrefs.Save.
            if (PlayerPrefs.GetInt("isClickRateUs", 0) == 0) {
                PlayerPrefs.SetInt("isClickRateUs", 1);
            }
        }
        // The callback runs for both buttons and before the popup starts closing.
        if (OnCloseCallBack != null)
            OnCloseCallBack();
        close();
    }

    void close()
    {
        CloseSound();
        // This method hands the hide to the ViewEffect component and does not destroy the object
        // itself.
        m_viewEffect.disAppear();
    }

    public event Action OnCloseCallBack;
}
