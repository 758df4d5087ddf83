/*
 * Loads the next scene in two steps: one of two notifications selects which assets to preload
 * through loadNextCache, and AfterCacheLoaded, the base-class hook this class overrides, then
 * opens either the map scene or a level scene. Jump2NextScene sets jumpTarget to "level" and picks
 * its asset list by levelNum. Jump2Map leaves jumpTarget at its "map" default and preloads only
 * the map sprite sheet. jumpTarget is the state these paths share, so it has to hold the right
 * value by the time AfterCacheLoaded runs. Listeners added in Start are removed in OnDestroy.
 */
using UnityEngine;
using Spine.Unity;
using System;

public class GuideManager : BaseSceneManager
{
    public Action loadCompleta = null;

    /// <summary>
    /// Copied from AppConfigs.levelNum when the component is created. Because it is an int, later
    /// changes to AppConfigs.levelNum do not reach this instance.
    /// </summary>
    private int levelNum = AppConfigs.levelNum;
    /// <summary>
    /// Holds "map" by default. In the shown code only Jump2NextScene changes it, to "level", and
    /// AfterCacheLoaded branches on it.
    /// </summary>
    private string jumpTarget = "map";
    protected override void AfterCacheLoaded()
    {
        if (jumpTarget == "map")
        {
            // The map is opened with the synchronous LoadScene, while both level branches use
            // LoadSceneAsync.
            UnityEngine.SceneManagement.SceneManager.LoadScene("MapScene");

        }
        else
        {
            // Level 6 opens its opening scene instead of an entry in LevelScenes.
            if (levelNum == 6)
            {
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(MyScenesConfigs.Level6OpenningScene);
            }
            else
            {
                // LevelScenes is zero-based, so levelNum 2 loads LevelScenes[1] and levelNum 1
                // loads LevelScenes[0].
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(MyScenesConfigs.LevelScenes[levelNum - 1]);

            }
        }
    }


    protected override void Start()
    {
        base.Start();
        // "Jump2NextScene" starts the preload for the current level, and "OnSceneDone" starts the
        // preload for the map.
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("Jump2NextScene", Jump2NextScene);
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("OnSceneDone",Jump2Map);

    }
    private void Jump2NextScene(Notification nofification)
    {
        jumpTarget = "level";

        string[] resourcePath = null;

        ResManager.AssetType[] resourceType = null;
        // For level 1, and for any levelNum outside 1 to 6, both arrays stay null and are passed
        // to loadNextCache as null.
        if (levelNum == 1) { 

        }
        else if (levelNum == 2)
        {
            // resourcePath and resourceType are parallel arrays, so resourceType[i] says how
            // resourcePath[i] is loaded and their lengths and order must match. For example,
            // levelNum 2 gives "levels/level2/level2_banner1.xml", loaded as Sprites.
            resourcePath = new string[] { string.Format("levels/level{0}/level{1}_banner1.xml", levelNum,levelNum), string.Format("levels/level{0}/level{1}_banner2.xml",levelNum,levelNum), "SpineRes/elissa/skeleton.png", "bg/icecreamvan_inside1.jpg" };
            resourceType = new ResManager.AssetType[] { ResManager.AssetType.Sprites, ResManager.AssetType.Sprites, ResManager.AssetType.Texture2D, ResManager.AssetType.Sprite };
        }
        else if (levelNum == 3)
        {
            resourcePath = new string[] { string.Format("levels/level{0}/level{1}_banner1.xml", levelNum, levelNum), string.Format("levels/level{0}/level{1}_banner2.xml", levelNum,levelNum), "SpineRes/makeup/skeleton.png", "bg/elissa_room.jpg" };
            resourceType = new ResManager.AssetType[] { ResManager.AssetType.Sprites, ResManager.AssetType.Sprites, ResManager.AssetType.Texture2D, ResManager.AssetType.Sprite };
        }
        else if (levelNum == 4)
        {
            resourcePath = new string[] { string.Format("levels/level{0}/level{1}_banner1.xml", levelNum, levelNum), "SpineRes/thomas/skeleton.png", "SpineRes/thomas/skeleton2.png", "bg/Thomas_room.jpg" };
            resourceType = new ResManager.AssetType[] { ResManager.AssetType.Sprites, ResManager.AssetType.Texture2D, ResManager.AssetType.Texture2D, ResManager.AssetType.Sprite };
        }
        else if (levelNum == 5)
        {
            resourcePath = new string[] { string.Format("levels/level{0}/level{1}_banner1.xml", levelNum, levelNum), "bg/swimmingpool.jpg" };
            resourceType = new ResManager.AssetType[] { ResManager.AssetType.Sprites, ResManager.AssetType.Sprite };
        }
        else if (levelNum == 6)
        {
            resourcePath = new string[] { "SpineRes/elissa/skeleton.png", "SpineRes/rebecca/skeleton.png", "SpineRes/rebecca/skeleton2.png","bg/necklace.jpg" };
            resourceType = new ResManager.AssetType[] { ResManager.AssetType.Texture2D, ResManager.AssetType.Texture2D, ResManager.AssetType.Texture2D, ResManager.AssetType.Sprite };
        }
        loadNextCache(resourcePath, resourceType);
    }
    private void Jump2Map(Notification nofification)
    {
        string[] resourcePath =  new string[] {"map/map.xml"};
        ResManager.AssetType[] resourceType = new ResManager.AssetType[] { ResManager.AssetType.Sprites };
        loadNextCache(resourcePath, resourceType);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the same event names and delegates that Start registered.
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("Jump2NextScene", Jump2NextScene);
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("OnSceneDone", Jump2Map);

    }
}
