/*
 * Holds scene names as string constants, which the scene-loading calls must match exactly.
 */
using UnityEngine;


/// <summary>
/// 场景的名称
/// </summary>
public class MyScenesConfigs
{
	public const string HomeScene = "HomeScene";
	public const string LoadingScene = "LoadingScene";
	public const string StoryScene = "StoryScene";
	public const string GuideScene = "GuideScene";
	public const string OpeningScene = "OpeningScene";
	public const string Level1EndingScene = "Level1EndingScene";
	public const string Level2EndingScene = "Level2EndingScene";
    public const string Level5EndingScene = "Level5EndingScene";
	public const string InWater = "InWater";
	public const string MapScene = "MapScene";
	public const string BookScene = "BookScene";

	/// <summary>
	/// The array is zero-based, so index 0 is "Level1" and index 5 is "Level6".
	/// </summary>
	public static string[] LevelScenes = new string[]{"Level1","Level2","Level3","Level4","Level5", "Level6"};
	/// <summary>
	/// These three are static fields, not const, so code can reassign them at runtime.
	/// </summary>
	public static string Level6OpenningScene = "Level6OpenningScene";
	public static string Level6OpenningScene1 = "Level6OpenningScene1";
	public static string Level6EndingScene = "Level6EndingScene";
}
