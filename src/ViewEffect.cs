/*
 * Sets up a UIEffect in Awake (no auto show, Up direction, offset 9, 0.8 s tween) and pairs it
 * with a dimming mask. show fades the mask to half opacity while the target eases to targetPos
 * with overshoot. disAppear fades the mask out alongside the base hide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ViewEffect : UIEffect
{
    public Image mask;

    void Awake()
    {
        autoShow = false;
        appearDirection = UIEffect.AppearDirection.Up;
        targetType = UIEffect.TargetType.CURRENT;
        appearOffset = 9f;
        tweenTime = 0.8f;
    }

    protected override void Start()
    {
        base.Start();
        if (this.mask != null)
        {
            // The mask starts fully transparent, so the first show fades it in from nothing.
            Color color = this.mask.color;
            color.a = 0f;
            this.mask.color = color;
        }
    }

    public override void show()
    {
        if (this.mask != null)
        {
            this.mask.DOFade(0.5f, 0.25f);
        }
        effectTarget.DOLocalMove(targetPos, tweenTime).SetEase(Ease.OutBack).OnComplete(() =>
        {
            showEnd();
        });
    }

    public override void disAppear()
    {
        base.disAppear();
        if (this.mask != null)
        {
            this.mask.DOFade(0f, 0.25f);
        }
        // Called at once rather than after the 0.25 s mask fade completes.
        disAppearEnd();
    }
}
