/*
 * A shop popup for in-app purchases (full version, all levels, all content, ad removal), purchase
 * restore, and an optional rewarded-video unlock. OnStart subscribes to PluginManager's purchase
 * events, greys out what is already owned, and starts a bobbing tween on the full-version button.
 * Click handlers apply the unlock directly in the editor; on device they alert if the item is
 * owned or start a store purchase. Success and restore callbacks map product ids to the Unlock
 * methods, which save state through UnlockManager, post unlock notifications and refresh the
 * buttons. OnDestroy removes the event subscriptions.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class IapPopUp : BasePopUp
{
    /// <summary>
    /// Set in Awake, so it refers to whichever popup awoke last; each new popup overwrites it.
    /// </summary>
    public static IapPopUp Instance;
    /// <summary>
    /// Decides which buttons InitBtns hides and whether a successful unlock closes the popup.
    /// </summary>
    public IapShopType shopType;

    public Button btnFullVersion,btnAllLevel, btnAllContent, btnNoAds ,btnRestore,btnVideo;
    public Image miniMainShop;
    public Image miniPartTitle;

    /// <summary>
    /// Filled by SetVideoUnlockCallback; while it is null or empty, OnClickVideo does nothing.
    /// </summary>
    private string m_videoId;
    private Action callBack;
    private void Awake()
    {
        Instance = this;
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Paired with RemoveIapListener in OnDestroy, so handlers stay subscribed for the popup's
        // whole lifetime.
        AddIapListener();
        //初始化按钮
        InitBtns();
        // Moves the button up 10 units over 1 second, then back down 10, for a net offset of 0 per
        // 2-second cycle. SetLoops(-1) applies to the whole sequence, so it repeats forever.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(btnFullVersion.transform.DOBlendableLocalMoveBy(new Vector2(0, 10), 1));
        sequence.Append(btnFullVersion.transform.DOBlendableLocalMoveBy(new Vector2(0, -10), 1)).SetLoops(-1);
        sequence.Play();
    }

    private void InitBtns()
    {
        // The full version covers every other product, so each check below ORs this flag in.
        bool unFullVersion = UnlockManager.instance.GetUnlockFullVersion();
        if (unFullVersion)
        {
            //解锁完整版则禁用所有按钮
            btnFullVersion.enabled = false;
            btnFullVersion.GetComponent<Image>().color = Color.gray;
            //按钮去除上下动画
            btnFullVersion.transform.DOKill();
        }

        // All shows every product. Full_Decora hides the level button and Full_Level hides the
        // content button. The no-ads button is only greyed in All mode.
        if (this.shopType == IapShopType.All)
        {
            if (unFullVersion || UnlockManager.instance.GetUnlockAllLevel())
            {
                btnAllLevel.enabled = false;
                btnAllLevel.GetComponent<Image>().color = Color.gray;
            }

            if (unFullVersion || UnlockManager.instance.GetUnlockAllContent())
            {
                btnAllContent.enabled = false;
                btnAllContent.GetComponent<Image>().color = Color.gray;
            }

            if (unFullVersion || PluginManager.Instance.IsAdRemovedByIAP)
            {
                btnNoAds.enabled = false;
                btnNoAds.GetComponent<Image>().color = Color.gray;
            }
        }
        else if (shopType == IapShopType.Full_Decora)
        {
            btnAllLevel.gameObject.SetActive(false);
            if (unFullVersion || UnlockManager.instance.GetUnlockAllContent())
            {
                btnAllContent.enabled = false;
                btnAllContent.GetComponent<Image>().color = Color.gray;
            }
        }
        else if (shopType == IapShopType.Full_Level)
        {
            btnAllContent.gameObject.SetActive(false);
            if (unFullVersion || UnlockManager.instance.GetUnlockAllLevel())
            {
                btnAllLevel.enabled = false;
                btnAllLevel.GetComponent<Image>().color = Color.gray;
            }
        }
    }

    #region 按钮点击事件

    /// <summary>
    /// 获取完整版按钮
    /// </summary>
    public void OnClickGetFullVersion()
    {
        // This checks the popup component's enabled flag. Owned buttons are blocked separately,
        // through Button.enabled in InitBtns.
        if (!this.enabled)
            return;
        // In the editor the unlock is applied at once, before any ownership check or store call.
        if (Application.isEditor)
        {
            UnlockedFullVersion();
            return;
        }
        PluginManager.Instance.PurchaseById(AppConfigs.Iapid_unlockall, SkuType.Iap_Type);
    }

    /// <summary>
    /// 获取全部内容按钮
    /// </summary>
    public void OnClickGetAllContent()
    {
        if (!this.enabled)
            return;
        if (Application.isEditor)
        {
            UnlockAllContent();
            return;
        }
        // The full version is checked first, so an owner of everything gets the "all items"
        // message instead of the single-item one.
        if (UnlockManager.instance.GetUnlockFullVersion()) 
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            return;
        }
        if (UnlockManager.instance.GetUnlockAllContent())
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            return;
        }
        PluginManager.Instance.PurchaseById(AppConfigs.Iapid_decoration, SkuType.Iap_Type);
    }

    /// <summary>
    /// 获取全部关卡按钮
    /// </summary>
    public void OnClickGetAllLevel()
    {
        if (!this.enabled)
            return;
        if (Application.isEditor)
        {
            UnlockAllLevel();
            return;
        }
        if (UnlockManager.instance.GetUnlockFullVersion())
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            return;
        }
        if(UnlockManager.instance.GetUnlockAllLevel())
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            return;
        }
        PluginManager.Instance.PurchaseById(AppConfigs.Iapid_level, SkuType.Iap_Type);
    }

    /// <summary>
    /// 获取去广告按钮
    /// </summary>
    public void OnClickGetNoAds()
    {
        if (!this.enabled)
            return;
        if (Application.isEditor)
        {
            UnlockNoAds();
            return;
        }

        if(UnlockManager.instance.GetUnlockFullVersion())
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            return;
        }

        if(PluginManager.Instance.IsAdRemovedByIAP)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            return;
        }
        PluginManager.Instance.PurchaseById(AppConfigs.Iapid_ads, SkuType.Iap_Type);
    }

    /// <summary>
    /// 获取恢复按钮
    /// </summary>
    public void OnClickRestore()
    {
        // There is no editor shortcut here. Restored ids arrive later through
        // OnRestoreQuerySuccess.
        if (!this.enabled)
            return;

        if (UnlockManager.instance.GetUnlockFullVersion())
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            return;
        }
        PluginManager.Instance.RestoreAllPurchases();
    }

    /// <summary>
    /// Must be called before OnClickVideo can do anything. The action runs once, after the popup
    /// closes.
    /// </summary>
    public void SetVideoUnlockCallback(string id, Action callBack)
    {
        this.callBack = callBack;
        m_videoId = id;    
    }

    public void OnClickVideo()
    {
        if (!this.enabled || string.IsNullOrEmpty(m_videoId))
            return;
        if (Application.isEditor)
        {
            OnUnlocked();
            return;
        }
        // The result comes back through OnAdsRewardHandler, which unlocks only when the ad was not
        // skipped.
        PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady(OnAdsRewardHandler);
    }

    private void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {
        if(!isSkipped)
        {
            OnUnlocked();
        }
    }

    /// <summary>
    /// The listener runs when onCloseEvent is raised. It destroys the popup, then invokes the
    /// callback and clears it, so it fires at most once.
    /// </summary>
    private void OnUnlocked()
    {
        this.onCloseEvent.AddListener(() => {
            Destroy(this.gameObject);
            if (callBack != null)
            {
                callBack();
            }
            callBack = null;
        });
        this.Close();
    }

    /// <summary>
    /// 商店按钮
    /// </summary>
    public void OnClickStore()
    {
        if (!this.enabled)
            return;
        // Replaces this popup with a fresh one loaded from the shop prefab, once the close has
        // finished.
        this.onCloseEvent.AddListener(() =>
        {
            Destroy(this.gameObject);
            BasePopUp.Show<IapPopUp>("prefeb/shopLayer");
        });
        this.Close();


    }
    #endregion

    #region 内购信息处理
    //添加监听
    private void AddIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
    }

    //移除监听
    private void RemoveIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
    }

    //内购成功
    private void OnPurchaseSuccess(string iapId)
    {
        // Ids matching no known product are ignored.
        if (iapId.Equals(AppConfigs.Iapid_unlockall))
        {
            UnlockedFullVersion();
        }
        else if (iapId.Equals(AppConfigs.Iapid_decoration))
        {
            UnlockAllContent();

        }
        else if (iapId.Equals(AppConfigs.Iapid_level))
        {
            UnlockAllLevel();

        }
        else if (iapId.Equals(AppConfigs.Iapid_ads))
        {
            UnlockNoAds();
        }
    }

    //内购恢复成功
    private void OnRestoreQuerySuccess(string[] iapIds)
    {
        // A null or empty array does nothing.
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                string id = iapIds[i];
                if (id.Equals(AppConfigs.Iapid_unlockall))
                {
                    UnlockedFullVersion();
                    // The full version covers everything, so later ids are skipped. For example,
                    // [level, unlockall, ads] unlocks levels, then the full version (which also
                    // sets IsAdRemovedByIAP), and never reaches ads.
                    break;
                }
                else if (id.Equals(AppConfigs.Iapid_decoration))
                {
                    UnlockAllContent();
                }
                else if (id.Equals(AppConfigs.Iapid_level))
                {
                    UnlockAllLevel();
                }
                else if (id.Equals(AppConfigs.Iapid_ads))
                {
                    UnlockNoAds();
                }
            }
        }
    }

    //内购请求开始
    private void OnProductRequestBegin()
    {
        // Shown while a store request is running; OnProductRequestEnd removes it.
        BlockLayer.Show("BlockLayer");
    }

    //内购请求结束
    private void OnProductRequestEnd()
    {
        BlockLayer.Remove(0.5f);
    }


    //解锁完整版
    private void UnlockedFullVersion()
    {
        // The guard makes the save and notifications happen only on the first unlock. InitBtns and
        // the close still run on repeats.
        if (!UnlockManager.instance.GetUnlockFullVersion())
        {
            UnlockManager.instance.SaveUnlockFullVersion();
            // The full version includes ad removal, and both unlock events are posted so content
            // and level views update.
            PluginManager.Instance.IsAdRemovedByIAP = true;
            SingleTon<NotificationCenter>.Instance.postNotificationEvent("event_unlock_content");
            SingleTon<NotificationCenter>.Instance.postNotificationEvent("event_unlock_level");
        }
        InitBtns();
        // In All mode the popup stays open, so the buyer sees the newly greyed buttons.
        if (this.shopType != IapShopType.All)
            Close();
    }
    //解锁所有装饰
    private void UnlockAllContent()
    {
        if (!UnlockManager.instance.GetUnlockAllContent())
        {
            UnlockManager.instance.SaveUnlockAllContent();
            //广播事件  让所有页面解锁装饰 所有View 只会发送一次
            SingleTon<NotificationCenter>.Instance.postNotificationEvent("event_unlock_content");
        }
        InitBtns();
        if (this.shopType != IapShopType.All)
            Close();
    }
    
    //解锁所有关卡
    private void UnlockAllLevel()
    {
        if (!UnlockManager.instance.GetUnlockAllLevel())
        {
            UnlockManager.instance.SaveUnlockAllLevel();
            SingleTon<NotificationCenter>.Instance.postNotificationEvent("event_unlock_level");
        }
        InitBtns();
        if (this.shopType != IapShopType.All)
            Close();
    }

    /// <summary>
    /// Unlike the other Unlock methods, this has no ownership guard, posts no notification and
    /// never closes the popup.
    /// </summary>
    private void UnlockNoAds()
    {
        PluginManager.Instance.IsAdRemovedByIAP = true;
        InitBtns();
    }

    /// <summary>
    /// Unsubscribing keeps PluginManager from calling handlers on a destroyed popup.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        RemoveIapListener();
    }
    #endregion
    /// <summary>
    /// Selected per popup through the shopType field.
    /// </summary>
    public enum IapShopType { All, Full_Level,Full_Decora }
}
