using UnityEngine;
using DG.Tweening;

public class Bezier : MonoBehaviour {


    /// <summary>
    /// Quadratic curve; t = 0 gives P0, t = 1 gives P2, and t = 0.5 gives 0.25*P0 + 0.5*P1 +
    /// 0.25*P2.
    /// </summary>
    public static Vector3 BezierCurve(Vector3 P0, Vector3 P1, Vector3 P2, float t)
    {
        Vector3 point = Vector3.zero;

        //二阶贝塞尔曲线 B(t) = (1-t)^2 * P0 + 2t * (1-t) * P1 + t^2 P2 
        float factor0 = (1 - t) * (1 - t);
        float factor1 = 2 * ((1 - t) * t);
        float factor2 = t * t;
        point = factor0 * P0 + factor1 * P1 + factor2 * P2;
        return point;
    }
}
