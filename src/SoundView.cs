/*
 * Gives popups three sound paths that can be set per instance, plus protected helpers that play
 * them through AudioManager with identical arguments.
 */
using UnityEngine;

/// <summary>
/// 声音弹窗
/// </summary>
public class SoundView:MonoBehaviour {


    /// <summary>
    /// 音乐相关
    /// </summary>
    [Header("sound")]
    public string openSoundPath = "UI/pop_up_open";
    /// <summary>
    /// These are serialized fields, so each popup prefab can override its sounds in the inspector.
    /// </summary>
    public string closeSoundPath = "UI/pop_up_close";
    public string clickSoundPath = "UI/button_common";


    /// <summary>
    /// 弹窗音乐
    /// </summary>
    protected void OpenSound()
    {
        // All three helpers pass the same 1, 0, true arguments and differ only in the path.
        AudioManager.Instance.PlaySoundEffect(openSoundPath, 1, 0, true);
    }

    /// <summary>
    /// 关闭弹窗
    /// </summary>
    protected void CloseSound()
    {
        AudioManager.Instance.PlaySoundEffect(closeSoundPath, 1, 0, true);
    }

    /// <summary>
    /// 点击音乐
    /// </summary>
    protected void ClickSound()
    {
        AudioManager.Instance.PlaySoundEffect(clickSoundPath, 1, 0, true);
    }


}
