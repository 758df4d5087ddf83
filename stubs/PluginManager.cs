// Stands in for the phone SDK (PluginManager, SkuType, ModuleManager, AndroidHelper): network check, ads, billing, rating, analytics; billing answers unpaid.
using System;
using System.Collections.Generic;
using StubEngine;
using UnityEngine;

public enum SkuType { Iap_Type }

public partial class PluginManager
{
    const string AdsRemovedKey = "sdk.IsAdRemovedByIAP";
    // Game seconds between the start and the end of a billing request.
    const float BillingSeconds = 1f;

    static PluginManager s_instance;

    readonly List<Timer> timers = new List<Timer>();

    public readonly InternalSdk internalSDk = new InternalSdk();
    public readonly MoreGame moreGame = new MoreGame();

    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;

    // Engine.Reset starts a fresh SDK: no listeners, no pending requests.
    static PluginManager()
    {
        Engine.FrameTick += () =>
        {
            if (s_instance != null)
            {
                s_instance.Tick();
            }
        };
        Engine.Resetting += () => s_instance = null;
    }

    public static PluginManager Instance
    {
        get { return s_instance ?? (s_instance = new PluginManager()); }
    }

    // Kept in PlayerPrefs, so a bought "no ads" survives a restart.
    public bool IsAdRemovedByIAP
    {
        get { return PlayerPrefs.GetInt(AdsRemovedKey, 0) == 1; }
        set
        {
            Engine.Report("[sdk] IsAdRemovedByIAP = " + (value ? "true" : "false"));
            PlayerPrefs.SetInt(AdsRemovedKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public void AddNetworkCheckCallBack(Action<string> callBack)
    {
        Engine.Report("[sdk] AddNetworkCheckCallBack");
        After(0, () => callBack("network ok"));
    }

    public void PurchaseById(string iapId, SkuType type)
    {
        Engine.Report("[sdk] PurchaseById(" + iapId + ")");
        Raise(OnStartIapEvent);
        After(BillingSeconds, () =>
        {
            Engine.Report("[sdk] purchase " + iapId + " ended, not paid");
            Raise(OnEndIapEvent);
        }).purchase = iapId;
    }

    public void RestoreAllPurchases()
    {
        Engine.Report("[sdk] RestoreAllPurchases");
        Raise(OnStartIapEvent);
        After(BillingSeconds, () =>
        {
            Engine.Report("[sdk] restore found nothing");
            if (OnRestoreQuerySuccessEvent != null)
            {
                OnRestoreQuerySuccessEvent(new string[0]);
            }
            Raise(OnEndIapEvent);
        });
    }

    // No reward video is ever ready: the cross-promotion shows and the callback is never called.
    public void ShowRewardAdOrShowCrossIfRewardNotReady(Action<string, int, bool> callBack)
    {
        Engine.Report("[sdk] ShowRewardAdOrShowCrossIfRewardNotReady: no video ready, cross-promotion shown");
    }

    public void QuitGame()
    {
        Engine.Report("[sdk] QuitGame");
        Application.Quit();
    }

    public void RateUs()
    {
        Engine.Report("[sdk] RateUs");
    }

    // Test only: the store reports that the player paid for iapId (ending its open request first).
    internal void SucceedPurchase(string iapId)
    {
        Engine.Report("[sdk] purchase " + iapId + " paid (test)");
        Timer request = timers.Find(t => t.purchase == iapId);
        if (request != null)
        {
            timers.Remove(request);
            Raise(OnEndIapEvent);
        }
        if (OnPurchaseSuccessEvent != null)
        {
            OnPurchaseSuccessEvent(iapId);
        }
    }

    static void Raise(Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    sealed class Timer
    {
        internal int frame;
        internal float time;
        internal Action action;
        internal string purchase;
    }

    // Runs action once `seconds` of game time have passed, and never before the next frame.
    Timer After(float seconds, Action action)
    {
        Timer timer = new Timer { frame = Time.frameCount + 1, time = Time.time + seconds, action = action };
        timers.Add(timer);
        return timer;
    }

    void Tick()
    {
        foreach (Timer timer in timers.ToArray())
        {
            if (timers.Contains(timer) && Time.frameCount >= timer.frame && Time.time >= timer.time)
            {
                timers.Remove(timer);
                timer.action();
            }
        }
    }

    public partial class InternalSdk
    {
        public void popAlertDialog(string message)
        {
            Engine.Report("[sdk] alert: " + message);
        }
    }

    public partial class MoreGame
    {
        public void show(int type)
        {
            Engine.Report("[sdk] moreGame.show(" + type + ")");
        }
    }
}

public partial class ModuleManager
{
    static ModuleManager s_instance;

    public static ModuleManager Instance
    {
        get { return s_instance ?? (s_instance = new ModuleManager()); }
    }

    // Analytics: the module the player entered, and whether an interstitial ad may show there.
    public void EnterModule(string moduleName, bool showAd = true)
    {
        Engine.Report("[sdk] EnterModule(" + moduleName + ", " + (showAd ? "ad" : "no ad") + ")");
    }
}

public static partial class AndroidHelper
{
    // platformCode 32 is the Google Play build (AppConfigs.getPlatformCode).
    const int GooglePlayCode = 32;

    public static AndroidJavaObject getIapManagerAndroidObject()
    {
        return AndroidJavaObject.WithStatic("platformCode", GooglePlayCode);
    }
}
