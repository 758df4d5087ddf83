// Stands in for the UI particle renderer Particle2DUGUI: plain, Play() is reported.
using StubEngine;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public partial class Particle2DUGUI : MonoBehaviour
{
    public RectTransform rectTransform
    {
        get { return transform as RectTransform; }
    }

    public void Play()
    {
        Engine.Report("[particles] " + name);
    }
}
