/*
 * Stores the game's fixed settings and a small amount of saved progress. Store product ids come in
 * three sets, and the Iapid properties pick one set by asking getPlatformCode on every read. The
 * user-facing messages, event names and scene-lock keys are plain constants. The map-lock helpers
 * read and write PlayerPrefs integers, and a key that was never saved reads as 1.
 */
using UnityEngine;

public class AppConfigs
{
    /// <summary>
    /// Scratch copy of the stored unlock value, used only inside judgeMapLock.
    /// </summary>
    private static int unlockLevel;
    //主要针对于IAP里边的0，1，2，但是老代码里边到处都是，为了以后重新整理系统而准备的，因此现在放在这里，然后让老代码逐步过渡到新代码。
    public enum PlatFormType
    {
        Unity_IOS,
        Unity_GOOGLEPLAY,
        Unity_AMAZON
    }

    /// <summary>
    /// Each of the five purchase kinds has one id per store. The Iapid properties below return one
    /// of these sets depending on getPlatformCode.
    /// </summary>
    public const string Iapid_decoration_IOS = "com.pelmeren.littlemermaidlovetwo.decorations";
    public const string Iapid_level_IOS = "com.pelmeren.littlemermaidlovetwo.levels";
    public const string Iapid_character_IOS = "com.pelmeren.littlemermaidlove.characters";
    public const string Iapid_ads_IOS = "com.pelmeren.littlemermaidlovetwo.noads";
    public const string Iapid_unlockall_IOS = "com.pelmeren.littlemermaidlovetwo.unlockall";


    public const string Iapid_decoration_GOOGLEPLAY = "com.pelmeren.little_mermaid_love_two.decorations";
    public const string Iapid_level_GOOGLEPLAY = "com.pelmeren.little_mermaid_love_two.levels";
    public const string Iapid_character_GOOGLEPLAY = "com.pelmeren.little_mermaid_love.characters";
    public const string Iapid_ads_GOOGLEPLAY = "com.pelmeren.little_mermaid_love_two.noads";
    public const string Iapid_unlockall_GOOGLEPLAY = "com.pelmeren.little_mermaid_love_two.unlockall";


    public const string Iapid_decoration_AMAZON = "com.pelmeren.little_mermaid_lovetwo.decorations";
    public const string Iapid_level_AMAZON = "com.pelmeren.little_mermaid_lovetwo.levels";
    public const string Iapid_character_AMAZON = "com.pelmeren.little_mermaidlove.characters";
    public const string Iapid_ads_AMAZON = "com.pelmeren.little_mermaid_lovetwo.noads";
    public const string Iapid_unlockall_AMAZON = "com.pelmeren.little_mermaid_lovetwo.unlockall";

    public const string Privacy_Url = "https://www.pelmeren.com/privacy/";

    public const string Video_NotAvailable = " Sorry! There is no video clip available.";

    public const string Net_NotAvailable = "Sorry! There is problem with internet connection, please try it later.";

    public const string Coins_NotEnough = "Sorry, you don't have enough coins!Keep playing to earn more coins.";

    public const string GoMap_tips = "Are you sure you want to return to the map?";
    public const string GoHome_tips = "Are you sure you want to return to the home?";

    public const string SkipLevel_tips = "You have not used all of the tools! Are you sure you want to skip current level? ";
    public const string UnlockDayByVideo = "You didn't finish the previous level.Do you want to watch the video to unlock this level?";
   
    public const string LoadedComplate = "LoadedComplate";
    public const string OnSceneDone = "OnSceneDone";
    public const string OnScrollViewLockClicked = "OnScrollViewLockClicked";
    /// <summary>
    /// The stored unlock value at which judgeMapLock advances the map lock.
    /// </summary>
    public static int levelNum=3;
    public static int levelCount;
    /// <summary>
    /// PlayerPrefs keys. getLevelLockNum and getHeadLevel read them back with a default of 1 when
    /// nothing was ever saved.
    /// </summary>
    public const string keyForMapLock = "keyForMapLock";
    public const string headLevel = "headLevel";
    #region 计算地图锁的方法
    /// <summary>
    /// 判断是否该去下一个地图里面
    /// </summary>
    public static void judgeMapLock() {
        // With levelNum 3, a stored value of 3 becomes 4 and is saved. A stored 1, 2 or 4 leaves
        // storage unchanged, so the lock advances only once past levelNum.
        unlockLevel = getLevelLockNum();
        if (unlockLevel == levelNum) {
            unlockLevel++;
            PlayerPrefs.SetInt(keyForMapLock, unlockLevel);
            // Saving here persists the advance right away instead of waiting for a later save.
            PlayerPrefs.Save();
        }

    }
    public static int getLevelLockNum() {

        return PlayerPrefs.GetInt(keyForMapLock, 1);
    }
    public static int getHeadLevel() {

        return PlayerPrefs.GetInt(headLevel, 1);
    }
    public static void setHeadLevel(int level){
      
        PlayerPrefs.SetInt(headLevel, level);
        // Saves right away, so the value survives the app being closed before any later save.
        PlayerPrefs.Save();
    } 
    #endregion

    public static string Iapid_decoration
    {
        get {
            // The platform is looked up again on every read. Outside the editor, each read queries
            // the Android-side object and writes a log line.
            PlatFormType code = getPlatformCode();
            if (code == PlatFormType.Unity_IOS)
            {
                return Iapid_decoration_IOS;
            }
            else if (code == PlatFormType.Unity_GOOGLEPLAY)
            {
                return Iapid_decoration_GOOGLEPLAY;
            }
            else if (code == PlatFormType.Unity_AMAZON)
            {
                return Iapid_decoration_AMAZON;
            }

            return string.Empty;
        }
    }

    public static string Iapid_level
    {
        get {
            PlatFormType code = getPlatformCode();
            if (code == PlatFormType.Unity_IOS)
            {
                return Iapid_level_IOS;
            }
            else if (code == PlatFormType.Unity_GOOGLEPLAY)
            {
                return Iapid_level_GOOGLEPLAY;
            }
            else if (code == PlatFormType.Unity_AMAZON)
            {
                return Iapid_level_AMAZON;
            }

            return string.Empty;
        }
        
    }

    public static string Iapid_character
    {
        get {
            PlatFormType code = getPlatformCode();
            if (code == PlatFormType.Unity_IOS)
            {
                return Iapid_character_IOS;
            }
            else if (code == PlatFormType.Unity_GOOGLEPLAY)
            {
                return Iapid_character_GOOGLEPLAY;
            }
            else if (code == PlatFormType.Unity_AMAZON)
            {
                return Iapid_character_AMAZON;
            }

            return string.Empty;
        }
    }

    public static string Iapid_ads
    {
        get { 
            PlatFormType code = getPlatformCode();
            if (code == PlatFormType.Unity_IOS)
            {
                return Iapid_ads_IOS;
            }
            else if (code == PlatFormType.Unity_GOOGLEPLAY)
            {
                return Iapid_ads_GOOGLEPLAY;
            }
            else if (code == PlatFormType.Unity_AMAZON)
            {
                return Iapid_ads_AMAZON;
            }

            return string.Empty;

        }
    }

    public static string Iapid_unlockall
    {
        get
        {
            PlatFormType code = getPlatformCode();
            if (code == PlatFormType.Unity_IOS)
            {
                return Iapid_unlockall_IOS;
            }
            else if (code == PlatFormType.Unity_GOOGLEPLAY)
            {
                return Iapid_unlockall_GOOGLEPLAY;
            }
            else if (code == PlatFormType.Unity_AMAZON)
            {
                return Iapid_unlockall_AMAZON;
            }

            return string.Empty;
        }
    }


    public static PlatFormType getPlatformCode()
    {
        // In the macOS or Windows editor, the Android query is skipped and Google Play ids are
        // used.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            return PlatFormType.Unity_GOOGLEPLAY;
        }

        // Reads the static int field platformCode from the object returned by
        // AndroidHelper.getIapManagerAndroidObject.
        int code = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
        Debug.Log("platformCode---------->" + code);
        // Code 32 maps to Google Play and 33 to Amazon. Any other value keeps this Google Play
        // default, so this method only ever returns Google Play or Amazon.
        PlatFormType getReturn = PlatFormType.Unity_GOOGLEPLAY;
        switch (code)
        {
            case 32:
                getReturn = PlatFormType.Unity_GOOGLEPLAY;
                break;
            case 33:
                getReturn = PlatFormType.Unity_AMAZON;
                break;
            
        }

        return getReturn;

    }


}
