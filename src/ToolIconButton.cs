/*
 * A UI icon that can be locked behind a video or a purchase. On Start, if lockType is set and
 * UnlockManager reports the icon still locked, it adds a lock image and makes any attached Toggle
 * non-interactive; a non-null m_lockImg is what marks the icon as locked. Clicks on a locked icon
 * open a video popup or the shop instead of firing onClickEvent. A successful video unlock runs
 * OnUnlock, which saves, removes the overlay and plays an effect. Unlocked icons fire onClickEvent
 * from the click itself, or from the Toggle turning on when one is attached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// icon button,can add unlock button or others buttons
/// </summary>
public class ToolIconButton : MonoBehaviour, IPointerClickHandler
{
    [Header("Unlock Setting")]
    public string id;
    public LockType lockType = LockType.None;
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Decora;
    public Sprite iapUnlockSprite;
    public Sprite adUnlockSprite;
    public Material unlockMat;

    public enum LockType
    {
        None,

        Iap,

        Video
    }

    [Header("Call Funtions")]
    [SerializeField]
    private UnityEvent m_onClick = new UnityEvent();
    public UnityEvent onClickEvent
    {
        get
        {
            return m_onClick;
        }
    }

    private Toggle m_tg;
    private bool m_tgLastIsOn;
    private Image m_lockImg;
    public Vector2 lockImgPos;
    public float lockImgScale = 1f;

    // Use this for initialization
    private void Start()
    {
        m_tg = GetComponent<Toggle>();
        if (m_tg)
        {
            m_tg.onValueChanged.AddListener(OnToggleChange);
            m_tgLastIsOn = m_tg.isOn;

        }

        if (lockType != LockType.None)
        {
            // Iap icons show iapUnlockSprite and the others adUnlockSprite; OnPointerClick later
            // tells them apart by this sprite.
            Sprite iconSp = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;
            if (!UnlockManager.instance.GetSideIconUnlockStatus(this))
            {
                GameObject lockimg = new GameObject("lockImg");
                m_lockImg = lockimg.AddComponent<Image>();
                m_lockImg.raycastTarget = false;

                m_lockImg.sprite = iconSp;
                m_lockImg.material = unlockMat;

                m_lockImg.rectTransform.SetParent(this.transform);
                // A z of -0.01 places the lock image slightly in front of the icon.
                m_lockImg.transform.localPosition = new Vector3(lockImgPos.x, lockImgPos.y, -0.01f);
                m_lockImg.transform.localScale = Vector3.one * lockImgScale;
                m_lockImg.SetNativeSize();
                if (m_tg)
                {
                    m_tg.interactable = false;
                }
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_lockImg != null && lockType != LockType.None)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // Clicks that end a drag are ignored, so scrolling past the icon does not open a
            // popup.
            if (lockType == LockType.Video && m_lockImg.sprite == adUnlockSprite)
            {
                if (eventData.dragging == false)
                {
                    ShowVideoAlert();
                }
            }
            else if (lockType == LockType.Iap && m_lockImg.sprite == iapUnlockSprite)
            {
                if (eventData.dragging == false)
                {
                    ShowShop();
                }
            }
        }
        else if (m_tg == null)
        {
            onClickEvent.Invoke();
        }
    }

    /// <summary>
    /// video
    /// </summary>
    void ShowVideoAlert()
    {
        IapPopUp popup = BasePopUp.Show<IapPopUp>("MiniIapPopup");
        popup.shopType = iapShopType;
        // The popup receives this icon's id, and OnUnlock runs only through this callback.
        popup.SetVideoUnlockCallback(this.id, () =>
        {
            OnUnlock();
        });
        
    }

    /// <summary>
    /// iap
    /// </summary>
    void ShowShop()
    {
        var obj = Instantiate(Resources.Load<Transform>("Shop"));
        obj.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        obj.localScale = Vector3.one;
        obj.localPosition = Vector3.zero;
    }

    void OnUnlock()
    {
        Unlock();
        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock");
        //show effect
        var ef = Instantiate(Resources.Load<Transform>("IconParticle"));

        ef.transform.SetParent(this.transform);
        ef.transform.localScale = Vector3.one;
        ef.transform.localPosition = Vector3.zero;

        Destroy(ef.gameObject, 3f);

        //icon change
        Sequence sq = DOTween.Sequence();
        // Both scale targets are read before the sequence plays: at scale 1 the icon grows to 1.2
        // over 0.2 seconds, then returns to 1, using x for every axis.
        sq.Append(transform.DOScale(transform.localScale.x + 0.2f, 0.2f));
        sq.Append(transform.DOScale(transform.localScale.x, 0.2f));
        sq.Play();
    }

    /// <summary>
    /// With save false nothing is written, so the icon is unlocked only for this object's lifetime;
    /// with true, UnlockManager stores the current time under id.
    /// </summary>
    public void Unlock(bool save = true)
    {
        if (save)
        {
            UnlockManager.instance.SaveSideIconUnlock(this);
        }
        if (m_lockImg)
        {
            Destroy(m_lockImg.gameObject);
        }

        if (m_tg)
        {
            m_tg.interactable = true;
        }

        m_lockImg = null;
    }

    void OnToggleChange(bool isOn)
    {
        // Fires only on a change from off to on, so turning the toggle off, or setting it on again
        // while already on, does nothing.
        if (isOn && m_tgLastIsOn != isOn)
        {
            onClickEvent.Invoke();
        }
        m_tgLastIsOn = isOn;
    }
}
