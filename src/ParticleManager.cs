/*
 * Instantiates a ParticleSystem prefab loaded from Resources, parents it, sets its world position,
 * and returns it.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
    public static ParticleSystem ParticlePlay(string url, Transform parent, Vector3 position)
    {
        var particleSystem = Instantiate(UnityEngine.Resources.Load<ParticleSystem>(url));
        particleSystem.transform.parent = parent;
		particleSystem.transform.position = position;
        return particleSystem;
    }
}
