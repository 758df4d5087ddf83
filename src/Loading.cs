using UnityEngine;

/// <summary>
/// Loading cover; current is the one on screen (null when none), so input such as the back key can
/// be ignored while it shows.
/// </summary>
public class Loading : MonoBehaviour
{
    public static Loading current;

    void OnEnable()
    {
        current = this;
    }

    void OnDisable()
    {
        if (current == this)
        {
            current = null;
        }
    }
}
