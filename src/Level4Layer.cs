/*
 * Sets up the level-4 backdrop: enters the module named for the scene, then bobs the smoke sprite
 * 0.1 up and down, one second each way, forever.
 */
using UnityEngine;
using DG.Tweening;

public class Level4Layer : LevelLayer
{
    public SpriteRenderer smoke;
    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        ModuleManager.Instance.EnterModule("salon2.0_core_dressup_boy"); 
        Sequence sequence = DOTween.Sequence();
        sequence.Append(smoke.transform.DOBlendableMoveBy(new Vector3(0f, 0.1f), 1f));
        sequence.Append(smoke.transform.DOBlendableMoveBy(new Vector3(0f, -0.1f), 1f)).SetLoops(-1);
        sequence.Play();
    }
}
