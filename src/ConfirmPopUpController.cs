/*
 * Drives a yes/no popup. Awake sets the static instance, makes the mask transparent and shrinks
 * the container to zero. Show chooses which image to display, dispatches event_popup, adds the
 * callback, fades the mask in and scales the container up. A YES or NO click records the result
 * and calls Close, which blocks further clicks, animates the popup out, then calls back with the
 * result and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// 弹出框按钮的事件
/// </summary>
public class ConfirmPopUpController : MonoBehaviour
{
    public static ConfirmPopUpController instance;

    public Image mask;
    public RectTransform container;
	public Image reset;
	public Image backMap;
    public event System.Action<bool> OnCallBack;
    private bool m_result = false;

    void Awake()
    {
        instance = this;
        Color tempColor = mask.color;
        tempColor.a = 0;
        mask.color = tempColor;
        container.localScale = Vector3.zero;
    }

    public void Show(string info, System.Action<bool> callBack)
    {
		// Only the exact string "reset" shows the reset image; any other value shows backMap, and
		// info is not displayed otherwise.
		if (info == "reset") {
			reset.gameObject.SetActive (true);
			backMap.gameObject.SetActive(false);
		} else {
			backMap.gameObject.SetActive(true);
			reset.gameObject.SetActive (false);
		}

		Messenger.DispatchEvent("event_popup");

		container.localScale = Vector3.zero;
		// Callbacks accumulate with +=, so repeated Show calls each get the same result when the
		// popup closes.
		OnCallBack += callBack;
		mask.DOFade(0.5f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0.5f, true);
        container.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutQuart).SetDelay(0.5f);
    }

    public void OnClickYES()
    {
        // Close sets enabled to false, so clicks that arrive during the closing animation are
        // ignored.
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0, true);
            m_result = true;
            Close();
        }
    }
    public void OnClickNO()
    {
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0, true);
            m_result = false;
            Close();
        }
    }

    private void Close()
    {
        this.enabled = false;
        Button[] buttons = this.GetComponentsInChildren<Button>();
        foreach (var button in buttons)
        {
            button.enabled = false;
        }

        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1, 0.5f, true);
        container.DOScale(0f, 0.7f).SetDelay(0.5f).SetEase(Ease.InQuart);
        // The container shrinks from 0.5 s to 1.2 s and the mask fades from 1.0 s to 1.3 s; only
        // then are the callbacks called and cleared and the popup destroyed.
        mask.DOFade(0, 0.3f).SetDelay(1.0f).OnComplete(()=>
        {
            if (OnCallBack != null)
            {
                OnCallBack(m_result);
            }
			OnCallBack = null;
            Destroy(gameObject);
        });
    }


    public static ConfirmPopUpController CreateAlert()
    {
        RectTransform prefab = Resources.Load<RectTransform>("prefeb/ConfirmPopUp");
        if (prefab)
        {
            var obj = Instantiate<RectTransform>(prefab);
            // Parents the popup under the root object named Canvas, then resets scale and
            // position; returns null if the prefab fails to load.
            obj.SetParent(GameObject.Find("/Canvas").transform);
            obj.localScale = Vector3.one;
            obj.localPosition = Vector3.zero;
            return obj.GetComponent<ConfirmPopUpController>();
        }
        return null;
    }


    void OnDestroy()
    {
        instance = null;
    }
}
