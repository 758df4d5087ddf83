/*
 * Keeps a registry of 2D colliders alongside a parallel list of their names, and answers queries
 * by name. setData replaces the whole registry each time it is called. Lookups match on a
 * substring of the name, while removal needs the exact name. getColliderIndex parses the integer
 * after the first underscore in a name.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollisionManager : SingleTon<CollisionManager>
{
    /// <summary>
    /// 识别碰撞
    /// </summary>
    List<Collider2D> colliderList;
    /// <summary>
    /// 碰撞对应的GameObject名字
    /// </summary>
    List<string> names;

    public CollisionManager()
    {
        // names[i] is the name colliderList[i] had when registered; the two lists must keep the
        // same length and order.
        colliderList = new List<Collider2D>();
        names = new List<string>();
    }

    public List<Collider2D> list
    {
        get
        {
            return this.colliderList;
        }
    }

    public void resetData()
    {
        colliderList.Clear();
        names.Clear();
    }

    /// <summary>
    /// 设置碰撞列表
    /// </summary>
    /// <param name="cols"></param>
    public void setData(Collider2D[] cols=null)
    {
        resetData();
        if (cols != null && cols.Length > 0)
        {
            foreach (Collider2D col in cols)
            {
                colliderList.Add(col);
                names.Add(col.name);
            }
        }
    }

    public Collider2D[] getCollidersByName(string name)
    {
        List<Collider2D> tmpCollider = new List<Collider2D>();
        if (colliderList != null && colliderList.Count > 0)
        {
            for (int i = 0; i < colliderList.Count; i++)
            {
                string colname = names[i];
                // Substring match: "wall" finds both "wall_1" and "bigwall".
                if (colname.Contains(name))
                {
                    tmpCollider.Add(colliderList[i]);
                }
            }
            return tmpCollider.ToArray();
        }
        // Null only when the registry is empty; a non-empty registry with no match gives an empty
        // array.
        return null;
    }

    /// <summary>
    /// 移除碰撞体
    /// </summary>
    /// <param name="name"></param>
    public void removeCollider(string name)
    {
        bool isFind = false;
        for (int i = 0; i < colliderList.Count; i++)
        {
            string tmpName = names[i];
            if (tmpName == name)
            {
                // List.Remove drops the first entry equal to name, which is index i because the
                // loop stops at the first match, so both lists stay aligned.
                names.Remove(name);
                colliderList.Remove(colliderList[i]);
                isFind = true;
                break;
            }
        }
        if (!isFind)
        {
            Debug.LogWarning("未找到对应Collider2D");
        }
    }

    public void removeCollider(Collider2D collider)
    {
        // Uses the collider's current name, so a collider renamed since setData is not found and
        // only a warning is logged.
        removeCollider(collider.name);
    }

    public int getColliderIndex(string name)
    {
        // For "tile_12", IndexOf gives 4 and "12" is parsed to 12; with no underscore IndexOf is
        // -1 and the whole name is parsed, and int.Parse throws on a non-numeric remainder.
        int index = name.IndexOf("_");
        string tmpName = name.Substring(index + 1);
        return int.Parse(tmpName);
    }
    public int getColliderIndex(Collider2D collider)
    {
        return getColliderIndex(collider.name);
    }
}
