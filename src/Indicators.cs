/*
 * Holds every tooltip as a child of this object, reachable through the static Instance set in
 * Awake. showIndicator loads a ToolTips prefab, with a default path when none is given, and
 * parents the copy here; the remove methods destroy those children.
 */
using UnityEngine;
using System;


/// <summary>
/// 总开关显示和隐藏ToolTips
/// </summary>
public class Indicators : MonoBehaviour
{
    public ToolTips tipsPrefab;

    public static Indicators Instance;

    private void Awake()
    {
        Instance = this;
    }
    private void OnDestroy()
    {
        Instance = null;
    }
    /// <summary>
    /// 添加指示符
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="name">Name.</param>
    /// <param name="dire">Dire.</param>
    public void showIndicator(Vector3 pos, string name, ToolTips.Direction dire = ToolTips.Direction.FACE_DEFAULT, string prefabName = "")
    {
        // Only an empty string selects the default path.
        if(prefabName == string.Empty)
        {
            prefabName = "prefeb/ToolTips";
        }
        ToolTips toolTipsPrefab = Resources.Load<ToolTips> (prefabName);
        var toolTip = Instantiate (toolTipsPrefab);
        toolTip.transform.SetParent(transform, false);
        // FACE_DEFAULT uses the overload without a direction; any other direction is passed
        // through.
        if (dire == ToolTips.Direction.FACE_DEFAULT) {
            toolTip.showIndicator (pos, name);
        } else {
            toolTip.showIndicator (pos, dire, name);
        }
    }

    /// <summary>
    /// 删除全部指示符
    /// </summary>
    public void removeIndicators()
    {
        // Destroy takes effect at frame end, so childCount and the indices stay stable during the
        // loop and every child is reached.
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject obj = transform.GetChild(i).gameObject;
            Destroy(obj);
        }
    }

	public void removeIndicator(string indicatorName)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject obj = transform.GetChild(i).gameObject;
			// Only the first child whose name matches exactly is destroyed.
			if(obj.name.Equals( indicatorName)){
				Destroy(obj);
				break;
			}
		}
	}
}
