/*
 * Runs a level's guide screen by picking sprite keys and voice clip paths for the current level,
 * passing them to the TextManager, setting a background texture, then starting the guide text. For
 * any level but 1 that UnlockManager reports locked, it first puts a lock overlay on top and opens
 * a purchase/video popup. OnTextEnd swaps the background as guide steps end and posts
 * "Jump2NextScene" once all are done. Unlocking comes through the popup callback or the
 * "event_unlock_level" notification, which Start registers and OnDestroy removes.
 */
using Spine.Unity;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GuideUI : BaseLayer
{
    /// <summary>
    /// Copied from AppConfigs.levelNum when the object is constructed; every per-level branch below
    /// uses this copy, while Start and onLockClicked read AppConfigs.levelNum directly.
    /// </summary>
    int levelNum = 0;

    public TextManager manager;
    public Transform backGround;
    /// <summary>
    /// The instantiated lock overlay, created in OnLoadedComplete only when the level is not 1 and
    /// UnlockManager reports it locked; both unlock paths hide it.
    /// </summary>
    Image gray;
    public GuideUI() : base()
    {
        levelNum = AppConfigs.levelNum;
    }
    /// <summary>
    /// Handler for "event_unlock_level": hides the overlay and starts the guide text, the same as
    /// OnUnlock but without saving the unlock.
    /// </summary>
    void OnUnlockLevels(Notification no)
    {
        gray.gameObject.SetActive(false);
        manager.showText();
    }
    protected override void Start()
    {
        base.Start();
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("event_unlock_level", OnUnlockLevels);
        AudioManager.Instance.PlayBgMusic("sounds/bg/lv" + AppConfigs.levelNum);
    }

    Button lockBtn;
    Button mapBtn;

    protected override void OnLoadedComplete()
    {
        base.OnLoadedComplete();

        string[] urlName = null;
        string[] soundName = null;

        // The two arrays pair by index, sprite key i with voice clip i, so each case gives both
        // the same length; for example level 4 yields five pairs, from "5_1" with LV.4/1 to "7_1"
        // with LV.4/5.
        switch (levelNum)
        {
            case 1:
                urlName = new string[] { "1_1" };
                soundName = new string[] {
                    "sounds/guide/LV.1/1"
                };
                break;
            case 2:
                urlName = new string[] { "2_1", "3_1" };
                soundName = new string[] {
                    "sounds/guide/LV.2/1",
                    "sounds/guide/LV.2/2"
                };
                break;
            case 3:
                urlName = new string[] { "4_1" };
                soundName = new string[] {
                    "sounds/guide/LV.3/1"
                };
                break;
            case 4:
                urlName = new string[] { "5_1", "5_2", "6_1", "6_2", "7_1" };
                soundName = new string[] {
                    "sounds/guide/LV.4/1",
                    "sounds/guide/LV.4/2",
                    "sounds/guide/LV.4/3",
                    "sounds/guide/LV.4/4",
                    "sounds/guide/LV.4/5"
                };
                break;
            case 5:
                urlName = new string[] { "8_1" };
                soundName = new string[] {
                    "sounds/guide/LV.5/1"
                };
                break;
            case 6:
                urlName = new string[] { "9_1", "9_2" };
                soundName = new string[] {
                    "sounds/guide/LV.6/1",
                    "sounds/guide/LV.6/2"
                };
                break;
            default:
                break;
        }
        Sprite[] sprites = new Sprite[urlName.Length];
        for (int i = 0; i < sprites.Length; i++)
        {
            // Each key is looked up in the sprite table of the "guide/guide.xml" asset from
            // StreamingAssets, so every key listed above must exist there.
            Sprite asset = ResManager.Instance.GetAsset("guide/guide.xml", ResManager.AssetPath.StreamingAssets).sprites[urlName[i]];
            sprites[i] = asset;

        }
        manager.setData(sprites, soundName);
        // The TextManager calls this back with whether all steps are done and the index of the
        // step that ended.
        manager.onTextEnd = OnTextEnd;

        SpriteRenderer back = backGround.GetComponent<SpriteRenderer>();
        // Background comes from Resources, e.g. level 3 loads "guide/g3", and is wrapped in a
        // sprite covering the whole texture with a centered pivot.
        string url = "guide/g" + levelNum;
        Texture2D texture2d = Resources.Load<Texture2D>(url);
        Sprite sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f));
        back.sprite = sprite;

        // Level 1 shows the text at once; other levels show it at once only if UnlockManager
        // reports them unlocked by hours.
        if (levelNum != 1)
        {
            if (!UnlockManager.instance.GetUnlockAllLevelByHours())
            {
                gray = Resources.Load<Image>("prefeb/ScreenLock");
                gray = Instantiate<Image>(gray);
                // Parented to the Canvas, then scale and local position are reset so the overlay
                // sits at the canvas center at unit size.
                gray.transform.SetParent(GameObject.Find("Canvas").transform);
                gray.transform.localScale = Vector3.one;
                gray.transform.localPosition = Vector3.zero;

                lockBtn = gray.transform.Find("lock").GetComponent<Button>();
                lockBtn.onClick.AddListener(onLockClicked);

                mapBtn = gray.transform.Find("map").GetComponent<Button>();
                // Puts the map button 0.2 world units left of and below the screen's top-right
                // corner.
                mapBtn.transform.position = Native2dScreenUtil.GetScreenTopRight() - new Vector2(0.2f, 0.2f);
                mapBtn.onClick.AddListener(onMapClicked);
                // Opens the popup right away; the text stays hidden until an unlock path calls
                // showText.
                onLockClicked();
            }
            else
            {
                manager.showText();
            }
        }
        else
        {
            manager.showText();
        }
    }

    protected void OnTextEnd(bool allDone, int index)
    {
        if (allDone)
        {
            SingleTon<NotificationCenter>.Instance.postNotificationEvent("Jump2NextScene");
        }
        else
        {
            // Level 4 changes background only twice: after step 2 to "guide/g4_1" and after step 4
            // to "guide/g4_2"; other steps keep the current one.
            if (levelNum == 4)
            {
                if (index == 2)
                {
                    SpriteRenderer back = backGround.GetComponent<SpriteRenderer>();
                    string url = "guide/g" + levelNum + "_1";
                    Texture2D texture2d = Resources.Load<Texture2D>(url);
                    Sprite sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f));
                    back.sprite = sprite;
                }
                else if (index == 4)
                {
                    SpriteRenderer back = backGround.GetComponent<SpriteRenderer>();
                    string url = "guide/g" + levelNum + "_2";
                    Texture2D texture2d = Resources.Load<Texture2D>(url);
                    Sprite sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f));
                    back.sprite = sprite;
                }
            }
            else if (levelNum != 6)
            {
                string url = "guide/g" + levelNum + "_" + index;
                SpriteRenderer back = backGround.GetComponent<SpriteRenderer>();
                Texture2D texture2d = Resources.Load<Texture2D>(url);
                Sprite sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f));
                back.sprite = sprite;
            }
        }
    }
    /// <summary>
    /// Opens the mini purchase popup for full-level unlock and registers a video unlock under
    /// "level_lock" + level, e.g. "level_lock3", which calls OnUnlock when granted.
    /// </summary>
    void onLockClicked()
    {
        IapPopUp popup = BasePopUp.Show<IapPopUp>("MiniIapPopup");
        popup.shopType = IapPopUp.IapShopType.Full_Level;
        popup.SetVideoUnlockCallback("level_lock" + AppConfigs.levelNum, OnUnlock);

    }

    /// <summary>
    /// Leaves the guide by posting "OnSceneDone" after the click sound.
    /// </summary>
    void onMapClicked()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        SingleTon<NotificationCenter>.Instance.postNotificationEvent("OnSceneDone");
    }

    void OnUnlock()
    {
        gray.gameObject.SetActive(false);
        // Saves the unlock before showing the text, so later visits pass the UnlockManager check.
        UnlockManager.instance.SaveLevelUnlock();
        manager.showText();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the handler added in Start so the notification center stops calling into this
        // destroyed layer.
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("event_unlock_level", OnUnlockLevels);
    }
}
