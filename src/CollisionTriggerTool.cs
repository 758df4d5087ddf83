/*
 * Lets a dragged tool react when it passes over target colliders. Start points the drag's hover
 * messages at OnToolHover and OnToolHoverOut, and registers the colliders under the object at
 * layerPath with CollisionManager. At each drag begin, UpdateCollision refreshes the colliders
 * array, enables those colliders, starts the drag particle, resets m_sendCount and shows tooltips.
 * While dragging, OnToolHover matches hovered colliders against that array, plays the hover
 * effects and raises m_onHoverCollisions. Drag end or OnDisable stops the particles, raises the
 * end event and clears tooltips. ResetStatus disables the targets again.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class CollisionTriggerTool : BaseTool
{
    [Header("Collision Trigger Tool")]
    public bool sendHoverEvtOnce;
    /// <summary>
    /// 拖拽粒子
    /// </summary>
    public ParticleSystem dragingParticle;
    /// <summary>
    /// 碰撞粒子效果
    /// </summary>
    public ParticleSystem hoverParticle;
    /// <summary>
    /// 碰撞环境音效
    /// </summary>
    public string hoverSoundPath;
	/// <summary>
	/// 提示框的路径
	/// </summary>
	public string toolTipsPrefabPath;
    /// <summary>
    /// 碰撞发送次数
    /// </summary>
    protected int m_sendCount;


    /// <summary>
    /// GUID of the hover sound now playing; empty means none, so only one hover sound is started at
    /// a time until ClearHoverSound resets it.
    /// </summary>
    private string m_hoverSoundId = string.Empty;
    private Collider2D m_currentCollider;
    /// <summary>
    /// 提示信息（气泡提示）
    /// </summary>
    public bool IsShowToolTips = true;

    private Transform colliderLayer;
    public string layerPath = string.Empty;
    public Collider2D[] colliders;
    /// <summary>
    /// True only when Start found the layer object and it held at least one Collider2D;
    /// UpdateCollision uses it to choose where targets come from.
    /// </summary>
    private bool isLayerCollider = false;

    public Collider2D currentCollider
    {
        get { return m_currentCollider; }
        set { this.m_currentCollider = value; }
    }

    /// <summary>
    /// Gets the on hover collisions evt.
    /// </summary>
    /// <value>The on hover collisions evt.</value>
    public UnityEvent onHoverCollisionsEvt
    {
        get
        {
            return this.m_onHoverCollisions;
        }
    }

    [SerializeField]
    protected UnityEvent m_onHoverCollisions = new UnityEvent();
    /// <summary>
    /// Gets the on hover out evt.
    /// </summary>
    /// <value>The on hover out evt.</value>
    public UnityEvent onHoverOutEvt
    {
        get
        {
            return this.m_onHoverOut;
        }
    }
    [SerializeField]
    protected UnityEvent m_onHoverOut = new UnityEvent();


    protected override void Start()
    {
        base.Start();
        if (m_drag)
        {
            m_drag.sendHoverEvent = true;
            // These are method names given as strings, so renaming OnToolHover or OnToolHoverOut
            // below must be matched here.
            m_drag.onHoverMethodName = "OnToolHover";
            m_drag.onHoverOutMethodName = "OnToolHoverOut";
        }
        GameObject layerGo = GameObject.Find(layerPath);
        if (layerGo)
        {
            colliderLayer = layerGo.transform;
            // GetComponentsInChildren includes the layer object itself and, by default, only
            // colliders on active objects.
            Collider2D[] cols = colliderLayer.GetComponentsInChildren<Collider2D>();
            if (cols!= null && cols.Length>0)
            {
                isLayerCollider = true;
                SingleTon<CollisionManager>.Instance.setData(cols);
            }
            else
            {
                Debug.LogWarning("如果需要碰撞区域请按需求创建需要检测的Collider2D");
            }
        }
        else
        {
            Debug.LogWarning("如果需要碰撞区域请按需求创建存放检测Collider2D的Layer");
        }
    }

    /// <summary>
    /// 更新碰撞盒子
    /// </summary>
    public void UpdateCollision()
    {
        if (isLayerCollider)
        {
            // The manager gives null once it holds no colliders at all; that means no targets.
            colliders =  SingleTon<CollisionManager>.Instance.getCollidersByName(m_drag.name) ?? new Collider2D[0];
        }
        else
        {
            // Without a layer, the inspector-set array is compacted, dropping unassigned or
            // destroyed entries, e.g. [A, null, B] becomes [A, B].
            List<Collider2D> colliList = new List<Collider2D>();
            foreach (Collider2D col in colliders)
            {
                if (col!=null)
                {
                    colliList.Add(col);
                }
            }
            colliders = colliList.ToArray();
        }
    }

    /// <summary>
    /// 检查是否碰到和碰到物体
    /// </summary>
    /// <param name="hoverObjs">Hover objs.</param>
    protected virtual void OnToolHover(Collider2D[] hoverObjs)
    {
        // With sendHoverEvtOnce, only the first matching hover in a drag plays effects and raises
        // the event; the count resets at drag begin and in ResetStatus.
        if (sendHoverEvtOnce && m_sendCount > 0)
        {
            return;
        }
        if (colliders != null && colliders.Length > 0)
        {
            
            bool isOverLaped = false;
            // Every hovered/target pair is compared; the first hovered collider, in hoverObjs
            // order, that is a target becomes m_currentCollider, e.g. hover [X, B, A] with targets
            // [A, B] gives B.
            foreach (Collider2D hoverObj in hoverObjs)
            {
                foreach (Collider2D col in colliders)
                {
                    if (hoverObj == col)
                    {
                        if (!isOverLaped)
                        {
                            //同时碰撞只赋第一个的碰撞体数据
                            m_currentCollider = hoverObj;
                        }
                        isOverLaped = true;
                    }

                }
            }
            if (isOverLaped)
            {
                //播放粒子
                if (hoverParticle && !hoverParticle.isPlaying)
                {
                    hoverParticle.enableEmission = true;
                    hoverParticle.Play();
                }
                //播放音效
                if (!string.IsNullOrEmpty(hoverSoundPath))
                {
					// A new sound starts only when no id is held, so repeated hovers within the
					// 0.5 s window don't layer copies of it.
					if(m_hoverSoundId.Equals(string.Empty) || m_hoverSoundId == null)
					{
						m_hoverSoundId = AudioManager.Instance.PlayMusic(hoverSoundPath, 1f, false, false, true);
						StartCoroutine(ClearHoverSound());
					}
                }
                //碰撞次数
                m_sendCount++;
                m_onHoverCollisions.Invoke();
            }
        }
    }

	/// <summary>
	/// 因为拖拽会多次触发碰撞，因此目前用PlayMusic，多次触发时会产生音效叠加的问题
	/// 设置一个延时，保证一个场景一次只有一个音效
	/// </summary>
	/// <returns>The hover sound.</returns>
	IEnumerator ClearHoverSound()
	{
		// Runs 0.5 s after the sound starts, then stops it and frees the id so the next hover can
		// play again.
		yield return new WaitForSeconds (0.5f);
		if(!m_hoverSoundId.Equals(string.Empty))
		{
			AudioManager.Instance.StopMusicByGUID(m_hoverSoundId);
			m_hoverSoundId = string.Empty;
		}
	}

    /// <summary>
    /// 碰撞撤销无碰撞的状态
    /// </summary>
    protected virtual void OnToolHoverOut()
    {
        if (hoverParticle)
        {
            hoverParticle.Stop();
        }
        m_onHoverOut.Invoke();
    }
    /// <summary>
    /// 拖拽瞬间打开碰撞装置
    /// </summary>
    /// <param name="drag">Drag.</param>
    /// <param name="eventData">Event data.</param>
    protected override void OnDragToolBegin(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolBegin(drag, eventData);
        UpdateCollision();
        // Targets are switched on at each drag begin; ResetStatus switches them off again when
        // keepStatus is false.
        if(colliders != null &&colliders.Length>0){
            foreach (Collider2D col in colliders)
            {
                if (col)
                {
                    ((Behaviour)col).enabled = true;
                }
            }
        }
        if (dragingParticle)
        {
            dragingParticle.Play();
        }
        // Resetting here makes sendHoverEvtOnce count per drag rather than for the tool's
        // lifetime.
        this.m_sendCount = 0;
        if(IsShowToolTips){ showIndicators();}
    }
    /// <summary>
    /// 拖拽释放碰撞触发效果
    /// </summary>
    /// <param name="drag">Drag.</param>
    /// <param name="eventData">Event data.</param>
    protected override void OnDragToolEnd(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnDragToolEnd(drag, eventData);
        if (dragingParticle)
        {
            dragingParticle.Stop();
        }
        if (hoverParticle && hoverParticle.isPlaying)
        {
            hoverParticle.Stop();
        }
        m_OnToolEnd.Invoke();
        if(IsShowToolTips){ removeIndicators();}
    }

    public override void ResetStatus()
    {
        //清理运行时对象也关闭
        if (!keepStatus)
        {
            // Leaves the targets disabled until the next OnDragToolBegin enables them.
            foreach (Collider2D col in colliders)
            {
                if (col)
                {
                    ((Behaviour)col).enabled = false;
                }
            }
        }
        this.m_sendCount = 0;
    }

    /// <summary>
    /// 轨迹上不显示ToolTips
    /// </summary>
	void OnDisable()
	{
		// Disabling the component runs the same cleanup as a drag end, with null drag and event
		// data passed on to the base class.
		OnDragToolEnd(null,null);
	}

    /// <summary>
    /// 编辑器模式下的初始化
    /// </summary>
    public override void  InitStatus()
    {
    }

    /// <summary>
    /// 显示ToolTips气泡框
    /// </summary>
    public void showIndicators()
    {
		// One tooltip per target; showIndicator filters out disabled colliders and inactive
		// objects.
		foreach (Collider2D col in colliders) {
			showIndicator(col);
		}
    }
	
	/// <summary>
	/// 显示ToolTips气泡框
	/// </summary>
	/// <param name="col">Col.</param>
	public void showIndicator(Collider2D col)
	{
		// The tooltip sits at the collider's bounds centre and carries its object's name;
		// activeSelf checks only the object itself, not its parents.
		if (IsShowToolTips && col.enabled && col.gameObject.activeSelf) {
			Indicators.Instance.showIndicator (col.bounds.center, col.gameObject.name, ToolTips.Direction.FACE_DEFAULT,toolTipsPrefabPath);
		}
	}
    /// <summary>
    /// 隐藏指示符
    /// </summary>
    public void removeIndicators()
    {
        // Clears every tooltip under Indicators, not only those this tool created.
        Indicators.Instance.removeIndicators();
    }
	/// <summary>
	/// 隐藏指示符
	/// </summary>
	/// <param name="indicatorName">Indicator name.</param>
	public void removeIndicator(string indicatorName)
	{
		// Passes the name through; Indicators destroys just the first child with exactly that
		// name.
		Indicators.Instance.removeIndicator(indicatorName);
	}
}
