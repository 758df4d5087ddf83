/*
 * Destroys its GameObject after delay seconds; a ParticleSystem on it is stopped first and the
 * object is removed after half its duration, and Reset restarts the countdown.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float delay;

    void Start()
    {
        Invoke("DestroyThis", delay);
    }

    void DestroyThis()
    {
        ParticleSystem particleSys = GetComponent<ParticleSystem>();
        if (particleSys)
        {
            particleSys.Stop();
            Destroy(gameObject, particleSys.duration* 0.5f);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Reset()
    {
        CancelInvoke();
        Invoke("DestroyThis", delay);
    }
}
