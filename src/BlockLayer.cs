/*
 * Keeps a stack of every awake BlockLayer in a static list: Show instantiates a BlockLayer prefab
 * from Resources, and its Awake pushes it; Remove pops and destroys the newest one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockLayer : MonoBehaviour
{
    private static List<BlockLayer> blocks = new List<BlockLayer>();

    void Awake()
    {
        blocks.Add(this);
    }

    // A layer destroyed with its scene leaves the list too.
    void OnDestroy()
    {
        blocks.Remove(this);
    }

    public static void Show(string name = "BlockLayer2")
    {
        Object.Instantiate(Resources.Load<BlockLayer>(name));
    }

    public static void Remove(float delay = 0)
    {
        if (blocks.Count > 0)
        {
            var block = blocks[(blocks.Count - 1)];
            // The entry leaves the list at once, even with a delay, so a second Remove call pops
            // the next-newest layer rather than this one.
            blocks.RemoveAt(blocks.Count - 1);

            if (delay > 0)
                Object.Destroy(block.gameObject, delay);
            else
                Object.Destroy(block.gameObject);
        }

    }

}
