/*
 * Moves a UI object in from an offset start and back out again with DOTween. Start computes the
 * resting spot from a screen anchor plus an offset, then derives a start spot from it. It places
 * the object at the start spot and shows it, unless autoShow is off. show and disAppear tween
 * between these two cached points. On hide, the parent object is destroyed when
 * disAppearAffterEffect is set.
 */
using DG.Tweening;
using UnityEngine;

public class UIEffect : Effect
{

    public enum TargetType
    {
        None = 0,
        /// <summary>
        /// 显示在当前位置
        /// </summary>
        CURRENT,
        /// <summary>
        /// 显示在屏幕中间，会根据偏移量计算
        /// </summary>
        CENTER,
        /// <summary>
        /// 显示在屏幕顶部中间，会根据偏移量计算
        /// </summary>
        TOP,
        /// <summary>
        /// 显示在屏幕底部中间，会根据偏移量计算
        /// </summary>
        BOTTOM,
        /// <summary>
        /// 显示在屏幕左侧中间，会根据偏移量计算
        /// </summary>
        LEFT,
        /// <summary>
        /// 显示在屏幕右侧中间，会根据偏移量计算
        /// </summary>
        RIGHT,
        /// <summary>
        /// 显示在屏幕左上角，会根据偏移量计算
        /// </summary>
        TOP_LEFT,
        /// <summary>
        /// 显示在屏幕右上角，会根据偏移量计算
        /// </summary>
        TOP_RIGHT,
        /// <summary>
        /// 显示在屏幕左下角，会根据偏移量计算
        /// </summary>
        BOTTOM_LEFT,
        /// <summary>
        /// 显示在屏幕右下角，会根据偏移量计算
        /// </summary>
        BOTTOM_RIGHT
    }


    /// <summary>
    /// 出现的方向
    /// </summary>
    public enum AppearDirection
    {
        None = 0,
        Left,
        Right,
        Center,
        Up,
    }


    public enum DisAppearType
    {
        None = 0,
        /// <summary>
        /// 消失在起始位置
        /// </summary>
        AppearPoint = 1,
        /// <summary>
        /// 消失在起始位置对立的位置,这样制作会根据目标比较
        /// </summary>
        OppositeAppearPoint = 2,
    }

    /// <summary>
    /// 出现的方向
    /// </summary>
    public AppearDirection appearDirection = AppearDirection.None;


    /// <summary>
    /// 目标基于目标位置的判断
    /// </summary>
    public TargetType targetType = TargetType.None;


    /// <summary>
    /// 消失方向
    /// </summary>
    public DisAppearType disAppearType = DisAppearType.AppearPoint;


    /// <summary>
    /// 目标在默认目标的偏移
    /// </summary>
    public Vector2 targetOffset = Vector2.zero;


    /// <summary>
    /// 出现的时候在目标位置的偏移
    /// </summary>
    public float appearOffset = 1;


    /// <summary>
    /// 移动的方式
    /// </summary>
    public Ease easeShow = Ease.InBack;

    /// <summary>
    /// 移动的方式
    /// </summary>
    public Ease easeDisappear;

    /// <summary>
    /// 移动的时间
    /// </summary>
    public float tweenTime = 0.5f;


    /// <summary>
    /// 消失移动时间
    /// </summary>
    public float tweenTimeDisappear = 0.5f;


    /// <summary>
    /// 是否开启回弹显示(到终点位移10完成)
    /// </summary>
    public bool showMoveBackEffect = false;


    /// <summary>
    /// 消失之后摧毁绑定的物体
    /// </summary>
    public bool disAppearAffterEffect = true;

    /// <summary>
    /// The resting and start points are cached once in Start and never refreshed. Until Start runs
    /// they are zero vectors, so show or disAppear called before Start would move toward the
    /// origin.
    /// </summary>
    Vector3 m_targetPos;

    Vector3 m_appearPos;

    protected Vector3 targetPos
    {
        get { return m_targetPos; }
    }

    protected Vector3 appearPos
    {
        get
        {
            return m_appearPos;
        }
    }

    protected override void Start()
    {
        // With no effectTarget set, the component animates its own transform.
        if (effectTarget == null)
            effectTarget = transform;

        // The target must be computed first, because the appear point is derived from it.
        m_targetPos = getTargetPosition();

        m_appearPos = getAppearPosition(m_targetPos);

        // The object jumps to the start point before any tween, so it does not flash at its
        // resting place.
        effectTarget.position = m_appearPos;

        if (autoShow)
            delayShow(delay);
    }

    /// <summary>
    /// 获取不同类型的动起始位置
    /// </summary>
    /// <returns></returns>
    private Vector3 getAppearPosition(Vector3 targetPos)
    {
        // Left or Right shifts x by appearOffset, and Up shifts y. For example, a target of
        // (2,1,0) with Left and offset 1 gives (1,1,0). Center zeroes x and y whatever the target
        // is. None returns the target itself, so show then moves nowhere.
        Vector3 pos = targetPos;
        switch (appearDirection)
        {
            case AppearDirection.Left:
                pos.x = targetPos.x - appearOffset;
                break;
            case AppearDirection.Right:
                pos.x = targetPos.x + appearOffset;
                break;
            case AppearDirection.Center:
                pos.x = 0;
                pos.y = 0;
                break;
            case AppearDirection.Up:
                pos.y = targetPos.y + appearOffset;
                break;
        }
        return pos;
    }

    /// <summary>
    /// 获取目标位置
    /// </summary>
    /// <returns></returns>
    private Vector3 getTargetPosition()
    {
        // None and CURRENT both keep the current position; every other type takes a screen anchor
        // from Native2dScreenUtil.
        Vector3 pos = effectTarget.position;
        switch (targetType)
        {
            case TargetType.CURRENT:
                pos = effectTarget.position;
                break;
            case TargetType.CENTER:
                pos = Native2dScreenUtil.GetScreenCenter();
                break;
            case TargetType.TOP:
                pos = Native2dScreenUtil.GetScreenTopCenter();
                break;
            case TargetType.BOTTOM:
                pos = Native2dScreenUtil.GetScreenBottomCenter();
                break;
            case TargetType.LEFT:
                pos = Native2dScreenUtil.GetScreenMiddleLeft();
                break;
            case TargetType.RIGHT:
                pos = Native2dScreenUtil.GetScreenMiddleRight();
                break;
            case TargetType.TOP_LEFT:
                pos = Native2dScreenUtil.GetScreenTopLeft();
                break;
            case TargetType.TOP_RIGHT:
                pos = Native2dScreenUtil.GetScreenTopRight();
                break;
            case TargetType.BOTTOM_LEFT:
                pos = Native2dScreenUtil.GetScreenBottomLeft();
                break;
            case TargetType.BOTTOM_RIGHT:
                pos = Native2dScreenUtil.GetScreenBottomRight();
                break;
        }

        // With a scale of 1, targetOffset is added as given. For example, the CENTER anchor plus
        // (0.5,-1) moves half a unit right and one unit down.
        float offsetScale = 1;
        pos.x = pos.x + targetOffset.x * offsetScale;
        pos.y = pos.y + targetOffset.y * offsetScale;
        // The z value always comes from the object itself, never from the anchor.
        pos.z = effectTarget.position.z;
        return pos;
    }

    public override void show()
    {
        if (showMoveBackEffect)
        {
            Vector3 endPos = m_targetPos;
            Vector3 offset = m_targetPos - m_appearPos;
            // The end point overshoots the target by 10% of the travel distance. For example,
            // appear (1,1) and target (2,1) give an offset of (1,0) and an end point of (2.1,1).
            endPos = m_targetPos + new Vector3(offset.x * 0.1f, offset.y * 0.1f, 0);
            Sequence sequence = DOTween.Sequence();
            // The object tweens in with easeShow, overshoots for 0.2 s, then settles back for 0.1
            // s. showEnd fires after tweenTime plus 0.3 s.
            sequence.Append(effectTarget.DOMove(m_targetPos, tweenTime).SetEase(easeShow));
            sequence.Append(effectTarget.DOMove(endPos, 0.2f));
            sequence.Append(effectTarget.DOMove(m_targetPos, 0.1f));
            sequence.Play().OnComplete(() =>
            {
                showEnd();
            });
        }
        else
        {
            // Without the bounce, showEnd fires as soon as the single tween completes.
            effectTarget.DOMove(m_targetPos, tweenTime).SetEase(easeShow).OnComplete(() =>
            {
                showEnd();
            });
        }
    }


    public override void disAppear()
    {
        // Effect.OnDisAppear reaches this method through delayDisAppear when the UI-disappear
        // event is dispatched.
        Vector3 pos = getDisAppearPosition(m_appearPos, m_targetPos);
        effectTarget.DOMove(pos, tweenTimeDisappear).SetEase(easeDisappear).OnComplete(() =>
        {
            if (disAppearAffterEffect)
            {
                effectTarget.gameObject.SetActive(false);
                // The parent of effectTarget is destroyed, not just effectTarget, so the whole
                // hierarchy above it goes. This line needs effectTarget to have a parent.
                Destroy(effectTarget.parent.gameObject);
            }
        });
    }


    /// <summary>
    /// 获取消失到的位置
    /// </summary>
    /// <param name="appearPos">起始位置</param>
    /// <param name="targetPos">目标位置</param>
    /// <returns></returns>
    private Vector3 getDisAppearPosition(Vector3 appearPos, Vector3 targetPos)
    {
        // When the type is None, the current position is returned, so the hide tween does not move
        // the object.
        Vector3 pos = effectTarget.position;
        switch (disAppearType)
        {
            case DisAppearType.AppearPoint:
                pos = appearPos;
                break;
            case DisAppearType.OppositeAppearPoint:
                // The exit mirrors the entry through the target. For example, appear (1,1) and
                // target (2,1) give an exit point of (3,1).
                Vector3 offset = targetPos - appearPos;
                pos = targetPos + offset;
                break;
        }
        return pos;
    }
}
