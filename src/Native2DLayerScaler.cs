using UnityEngine;

/// <summary>
/// Root of a layer of world-space 2D art laid out in world units for a screen designHeight pixels
/// high at 100 pixels per unit: on Awake the layer is scaled uniformly to the camera's view height
/// (scale 1 when the view is exactly that high).
/// </summary>
public class Native2DLayerScaler : MonoBehaviour
{
    public float designHeight = 750f;

    void Awake()
    {
        if (designHeight > 0)
        {
            float s = Native2dScreenUtil.GetScreenHeight() * 100f / designHeight;
            transform.localScale = new Vector3(s, s, 1f);
        }
    }
}
