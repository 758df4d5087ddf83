/*
 * Tracks the popup transforms that are currently open, in one shared instance. Popups add
 * themselves when they start and remove themselves when destroyed, and listeners can subscribe to
 * those changes. getViewCount reports how many are registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopUpManager
{
    /// <summary>
    /// The private constructor forces all access through Instance, which creates the single object
    /// on first use.
    /// </summary>
    private PopUpManager() { }

    private static PopUpManager m_instance = null;


    public static PopUpManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PopUpManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// addView does not check for duplicates, so the same transform can appear more than once.
    /// </summary>
    private List<Transform> viewList = new List<Transform>();


    public event Action<Transform> OnRemoved;


    public event Action<Transform> OnAdded;

    /// <summary>
    /// 移除所有弹窗
    /// </summary>
    public void removeAll()
    {
        // Empties the list without raising OnRemoved for any entry.
        viewList.Clear();
    }

    /// <summary>
    /// 移除transform
    /// </summary>
    /// <param name="view"></param>
	public void removeView(Transform view)
    {
        // Only the first matching entry is removed. OnRemoved fires only when a match is found.
        foreach (var item in viewList)
        {
            if (item == view)
            {
                viewList.Remove(view);
                //移除
                if (OnRemoved != null)
                {
                    OnRemoved(view);
                }
                // The break is required: after Remove, continuing the foreach would throw
                // InvalidOperationException because the list changed during enumeration.
                break;
            }
        }

    }

    /// <summary>
    /// 增加transform
    /// </summary>
    /// <param name="view"></param>
    public void addView(Transform view)
    {
        viewList.Add(view);
        if (OnAdded != null)
        {
            OnAdded(view);
        }
    }


    public int getViewCount()
    {
        return viewList.Count;
    }
}
