using UnityEngine;

/// <summary>
/// Screen edges, corners and size in world units, read from the orthographic main camera (its
/// position, orthographicSize and aspect).
/// </summary>
public static class Native2dScreenUtil
{
    /// <summary>
    /// World height of the view: twice the orthographic size (10 when there is no main camera).
    /// </summary>
    public static float GetScreenHeight()
    {
        Camera cam = Camera.main;
        return cam ? cam.orthographicSize * 2f : 10f;
    }

    public static float GetScreenWidth()
    {
        Camera cam = Camera.main;
        float aspect = cam ? cam.aspect : (float)Screen.width / Screen.height;
        return GetScreenHeight() * aspect;
    }

    public static Vector2 GetScreenCenter()
    {
        Camera cam = Camera.main;
        if (cam)
        {
            Vector3 p = cam.transform.position;
            return new Vector2(p.x, p.y);
        }
        return Vector2.zero;
    }

    public static Vector2 GetScreenTopLeft()
    {
        return Edge(-1, 1);
    }

    public static Vector2 GetScreenTopCenter()
    {
        return Edge(0, 1);
    }

    public static Vector2 GetScreenTopRight()
    {
        return Edge(1, 1);
    }

    public static Vector2 GetScreenMiddleLeft()
    {
        return Edge(-1, 0);
    }

    public static Vector2 GetScreenMiddleRight()
    {
        return Edge(1, 0);
    }

    public static Vector2 GetScreenBottomLeft()
    {
        return Edge(-1, -1);
    }

    public static Vector2 GetScreenBottomCenter()
    {
        return Edge(0, -1);
    }

    public static Vector2 GetScreenBottomRight()
    {
        return Edge(1, -1);
    }

    /// <summary>
    /// Centre moved by half the view size times the signs, e.g. (1, 1) is the top right corner.
    /// </summary>
    private static Vector2 Edge(int sx, int sy)
    {
        Vector2 c = GetScreenCenter();
        return new Vector2(c.x + sx * GetScreenWidth() * 0.5f, c.y + sy * GetScreenHeight() * 0.5f);
    }
}
