using UnityEngine;

/// <summary>
/// Marks the root of a layer of world-space 2D art laid out at 100 pixels per unit; GameHelper
/// measures colliders under it without the further 0.01.
/// </summary>
public class Native2DLayerScaler : MonoBehaviour
{
}
