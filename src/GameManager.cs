using UnityEngine;

/// <summary>
/// 游戏相关事件处理
/// 游戏相关数据处理
/// </summary>
public class GameManager
{

    /// <summary>
    /// 解锁根据标识
    /// </summary>
    public const string EVENT_UNLOCK_CONTENT = "event_unlock_content";

    /// <summary>
    /// 解锁不根据标识
    /// </summary>
    public const string EVENT_UNLOCK_LEVEL = "event_unlock_level";


    /// <summary>
    /// 弹窗事件
    /// </summary>
    public const string EVENT_POPUP = "event_popup";

    /// <summary>
    /// 设置界面进度数据（name value）
    /// </summary>
    public const string EVENT_UIEVENT_SET_PROGRESS = "EVENT_UIEVENT_SET_PROGRESS";


    private static GameManager m_Instance;
    /// <summary>
    /// 单例
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new GameManager();
            }
            return m_Instance;
        }
    }

}
