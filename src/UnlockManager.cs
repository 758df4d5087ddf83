/*
 * Keeps unlock and progress state in PlayerPrefs behind a singleton that is created lazily, plus a
 * few static checks. Permanent unlocks are int flags set to 1: full_version counts toward
 * everything, while all_content and all_level each cover one group. Timed unlocks store the
 * current DateTime ticks as a string under a key and count as unlocked for 24 hours after saving.
 * Their keys are a level lock per AppConfigs.levelNum, an icon id, a tool id, or an item name with
 * the level number appended. Other members keep the current level, the highest unlocked map level,
 * a rate flag and two counters.
 */
using UnityEngine;

/// <summary>
/// unlock status storage
/// </summary>
public class UnlockManager
{
    private static UnlockManager m_instance;
    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UnlockManager();
            }
            return UnlockManager.m_instance;
        }
    }

    /// <summary>
    /// Static and held in memory; Init reads it from "CurrentLv" with a default of 1, and only
    /// SaveCurrentlv or ResetMapLevel writes it back.
    /// </summary>
    public static int currentLv = 1;
    public static string full_version = "full_version";
    public static string all_content = "all_content";
    public static string all_level = "all_level";

    public static string no_ads = "no_ads";

    public void Init()
    {
        currentLv = PlayerPrefs.GetInt("CurrentLv", 1);
    }
    public void SaveCurrentlv()
    {
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        PlayerPrefs.Save();
    }
    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("UnlockMapLevel", 1);
    }

    public void SetUnlockMapLevel(int value)
    {
        // Only ever raises the stored value: with 3 stored, 2 is ignored and 5 is written.
        if (GetUnlockMapLevel() < value)
        {
            PlayerPrefs.SetInt("UnlockMapLevel", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Resets both the stored map level and currentLv to 1 and saves them together.
    /// </summary>
    public void ResetMapLevel()
    {
        PlayerPrefs.SetInt("UnlockMapLevel", 1);
        currentLv = 1;
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        PlayerPrefs.Save();
    }

    public bool GetUnlockFullVersion()
    {
        // True when full_version is set, since both checks accept it, or when all_content and
        // all_level are both set.
        return GetUnlockAllContent() && GetUnlockAllLevel();
    }

    public void SaveUnlockFullVersion()
    {
        PlayerPrefs.SetInt(full_version, 1);
        PlayerPrefs.Save();
    }


    public bool GetUnlockAllContent()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same as GetUnlockAllContent, plus the timed unlock of the current level saved by
    /// SaveLevelUnlock.
    /// </summary>
    public bool GetUnlockAllContentByHours()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }
        if (!string.IsNullOrEmpty("level_lock" + AppConfigs.levelNum))
        {
            if (PlayerPrefs.HasKey("level_lock" + AppConfigs.levelNum))
            {
                var time = long.Parse(PlayerPrefs.GetString("level_lock" + AppConfigs.levelNum));
                // Ticks are 100 nanosecond units, so multiplying by 0.0000001 gives seconds and
                // dividing by 3600 gives hours. Example: a save made 12 hours ago differs by
                // 432,000,000,000 ticks, which gives 12, still under 24.
                var hours = (System.DateTime.Now.Ticks - time) * 0.0000001f / 3600;
                if (hours < 24)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void SaveUnlockAllContent()
    {
        PlayerPrefs.SetInt(all_content, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllLevel()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same as GetUnlockAllLevel plus the same timed level key, so one SaveLevelUnlock opens both
    /// ByHours checks for that level.
    /// </summary>
    public bool GetUnlockAllLevelByHours()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        
        if (PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }
        
        if (!string.IsNullOrEmpty("level_lock" + AppConfigs.levelNum))
        {
            if (PlayerPrefs.HasKey("level_lock" + AppConfigs.levelNum))
            {
                var time = long.Parse(PlayerPrefs.GetString("level_lock" + AppConfigs.levelNum));
                var hours = (System.DateTime.Now.Ticks - time) * 0.0000001f / 3600;
                if (hours < 24)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Stores the current time under "level_lock" plus the level number, starting the 24 hour
    /// window that the ByHours checks read.
    /// </summary>
    public void SaveLevelUnlock()
    {
        if (!string.IsNullOrEmpty("level_lock" + AppConfigs.levelNum))
        {
            PlayerPrefs.SetString("level_lock" + AppConfigs.levelNum, System.DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }

    public void SaveUnlockAllLevel()
    {
        PlayerPrefs.SetInt(all_level, 1);
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Any positive int stored under id unlocks the scene, as do the level-wide flags.
    /// </summary>
    public bool GetMapSceneUnlockStatus(string id)
    {
        if (GetUnlockFullVersion())
        {
            return true;
        }
        if (GetUnlockAllLevel())
        {
            return true;
        }
        return PlayerPrefs.GetInt(id, 0) > 0;
    }

    public void SaveMapSceneUnlocked(string id)
    {
        PlayerPrefs.SetInt(id, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Purchase flags count only for icons with a matching iapShopType: Full_Decora icons accept
    /// all_content and Full_Level icons accept all_level. Only Video icons can be opened by time,
    /// for 24 hours after SaveSideIconUnlock stored their id.
    /// </summary>
    public bool GetSideIconUnlockStatus(ToolIconButton icon)
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if (icon.iapShopType == IapPopUp.IapShopType.Full_Decora && PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }
        if (icon.iapShopType == IapPopUp.IapShopType.Full_Level && PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }
        if (icon.lockType == ToolIconButton.LockType.Video)
        {

            if (!string.IsNullOrEmpty(icon.id))
            {
                if (PlayerPrefs.HasKey(icon.id))
                {
                    var time = long.Parse(PlayerPrefs.GetString(icon.id));
                    var hours = (System.DateTime.Now.Ticks - time) * 0.0000001f / 3600;
                    if (hours < 24)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// ToolIconButton.Unlock calls this; it stores the time for any icon that has an id, though
    /// only Video icons read it back.
    /// </summary>
    public void SaveSideIconUnlock(ToolIconButton icon)
    {
        if (!string.IsNullOrEmpty(icon.id))
        {
            PlayerPrefs.SetString(icon.id, System.DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Writes the same tick format as the other timed unlocks, so an id saved here is read by
    /// whichever timed check uses that key.
    /// </summary>
    public void SaveById(string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            PlayerPrefs.SetString(id, System.DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Tool items fall under all_level and decorations under all_content. Both use the item name
    /// joined to the level number, so the same item unlocks separately on each level.
    /// </summary>
    public static bool GetToolUnlockStatus(ScrollViewItem image)
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }
        var imgName = image.name + "_" + AppConfigs.levelNum;
        if (!string.IsNullOrEmpty(imgName))
        {
            if (PlayerPrefs.HasKey(imgName))
            {
                var time = long.Parse(PlayerPrefs.GetString(imgName));
                var hours = (System.DateTime.Now.Ticks - time) * 0.0000001f / 3600;
                if (hours < 24)
                {
                    return true;
                }
            }
        }
        return false;
    }
    public static bool GetToolUnlockStatus(BaseTool tool)
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }
        var imgName = tool.id;
        if (!string.IsNullOrEmpty(imgName))
        {
            if (PlayerPrefs.HasKey(imgName))
            {
                var time = long.Parse(PlayerPrefs.GetString(imgName));
                var hours = (System.DateTime.Now.Ticks - time) * 0.0000001f / 3600;
                if (hours < 24)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Reads the same key as the ScrollViewItem tool check, so SaveToolUnlock on an item also opens
    /// it here.
    /// </summary>
    public static bool GetDecorationUnlockStatus(ScrollViewItem image)
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }
        var imgName = image.name + "_" + AppConfigs.levelNum;
        if (!string.IsNullOrEmpty(imgName))
        {
            if (PlayerPrefs.HasKey(imgName))
            {
                var time = long.Parse(PlayerPrefs.GetString(imgName));
                var hours = (System.DateTime.Now.Ticks - time) * 0.0000001f / 3600;
                if (hours < 24)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The key is the item name, an underscore and AppConfigs.levelNum, matching the two
    /// ScrollViewItem checks.
    /// </summary>
    public void SaveToolUnlock(ScrollViewItem image)
    {
        var imgName = image.name + "_" + AppConfigs.levelNum;
        if (!string.IsNullOrEmpty(imgName))
        {
            PlayerPrefs.SetString(imgName, System.DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// BaseTool unlocks are keyed by tool.id alone, so they do not depend on the level number.
    /// </summary>
    public void SaveToolUnlock(BaseTool tool)
    {
        var imgName = tool.id;
        if (!string.IsNullOrEmpty(imgName))
        {
            PlayerPrefs.SetString(imgName, System.DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }

    public void SaveRateused()
    {
        PlayerPrefs.SetInt("rate_us", 1);
        PlayerPrefs.Save();
    }

    public bool GetRateused()
    {
        return PlayerPrefs.GetInt("rate_us", 0) == 1;
    }

    /// <summary>
    /// Reads, adds one and writes: a stored 4 becomes 5, and an unset count becomes 1.
    /// </summary>
    public void SaveLvCompleteCount()
    {
        PlayerPrefs.SetInt("lv_complete_count", GetLvCompleteCount() + 1);
        PlayerPrefs.Save();
    }
    public void ResetLvCompleteCount()
    {
        PlayerPrefs.SetInt("lv_complete_count", 0);
        PlayerPrefs.Save();
    }

    public int GetLvCompleteCount()
    {
        return PlayerPrefs.GetInt("lv_complete_count", 0);
    }


    /// <summary>
    /// Counts level entries the same way, starting from 0 when unset.
    /// </summary>
    public void SaveLvInCount()
    {
        PlayerPrefs.SetInt("lv_in", GetLvInCount() + 1);
        PlayerPrefs.Save();
    }

    public int GetLvInCount()
    {
        return PlayerPrefs.GetInt("lv_in", 0);
    }
}
