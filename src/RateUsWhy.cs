/*
 * Runs a popup that either opens the rate-us popup or rates directly. It uses the same setup,
 * registration and single-press guard as RateUS. Unlike RateUS, it closes by destroying its own
 * object immediately rather than through the view effect.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class RateUsWhy : SoundView
{

    private ViewEffect m_viewEffect;
    private bool m_clickEnable = true;

    public static void ShowRateUsWhy(Transform parent, Action callBack = null)
    {
        // Built from the "RateUsWhy" Resources prefab. Parenting with false keeps its local
        // layout.
        GameObject rateObj = GameObject.Instantiate(Resources.Load<GameObject>("RateUsWhy"));
        rateObj.transform.SetParent(parent, false);
        if (callBack != null)
        {
            RateUsWhy rateUs = rateObj.GetComponent<RateUsWhy>();
            rateUs.OnCloseCallBack += callBack;
        }
    }

    private void Start()
    {
        // Button handlers run on pointer down.
        EventTriggerListener.Get(transform.Find("content/btn_why").gameObject).OnDown += (GameObject go, PointerEventData eventData) =>
        {
            OnClickWhy();
        };

        EventTriggerListener.Get(transform.Find("content/btn_ok").gameObject).OnDown += (GameObject go, PointerEventData eventData) =>
        {
            OnClickOk();
        };

        m_viewEffect = GetComponent<ViewEffect>();
        m_viewEffect.delayShow(m_viewEffect.delay);
        OpenSound();
        PopUpManager.Instance.addView(transform);
    }

    void OnDestroy()
    {
        PopUpManager.Instance.removeView(transform);
    }


    public void OnClickWhy()
    {
        clickAction(0);
    }

    public void OnClickOk()
    {
        clickAction(1);
    }

    private void clickAction(int actionType)
    {
        // Only the first press acts; later presses return here.
        if (!m_clickEnable)
            return;
        m_clickEnable = false;
        if (actionType == 0)
        {
            // The leading slash in the path limits the search to a root-level object named Canvas.
            // The new popup opens before this one is destroyed, so both exist during this frame.
            RateUS.ShowRateUS(GameObject.Find("/Canvas").transform, null);
        }
        if (actionType == 1)
        {
            PluginManager.Instance.RateUs();
            // Sets the same isClickRateUs flag as RateUS, only when it is still 0 and without
            // saving.
            if (PlayerPrefs.GetInt("isClickRateUs", 0) == 0) {
                PlayerPrefs.SetInt("isClickRateUs", 1);
            }
        }
        if (OnCloseCallBack != null)
            OnCloseCallBack();
        close();
    }

    void close()
    {
        CloseSound();
        // Destroy takes effect at the end of the frame, and then OnDestroy unregisters this popup
        // from PopUpManager.
        Destroy(this.transform.gameObject);
    }

    public event Action OnCloseCallBack;
}
