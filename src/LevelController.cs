/*
 * Base for level screens. It wires two sliding item lists (scroll1 and scroll2) and the map and
 * next buttons, and turns a drag out of either list into a floating copy that reports hits on
 * colliders under Canvas/collisionLayer. Level-specific reactions are left to virtual hooks that
 * subclasses override. A pick in the first list records its name in choosName and slides the lists
 * over; clicks in the second list then post onListViewClicked carrying the index and that name.
 * Removing a collider sets colliderName, and the next Update disables the matching first-list item
 * once CollisionManager has no colliders left under that name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using Spine;

public class LevelController : BaseLayer {
    protected TouchScrollRect scrollView2 = null;
    protected TouchScrollRect scrollView1 = null;
    /// <summary>
    /// True while the first list is the one slid in; changeScrollView flips it.
    /// </summary>
    protected bool isFirstShow = true;
    /// <summary>
    /// Distance each list moves along local x: plus to show, minus to hide.
    /// </summary>
    private float scrollOffset = 134f;
    /// <summary>
    /// The floating copy being dragged; null when no drag is under way.
    /// </summary>
    protected UGUIDrag moveSprite = null;
    //手指点中脚本的sprite名称
    protected string choosName = string.Empty;
    /// <summary>
    /// Name waiting for the Update check; empty means nothing is pending.
    /// </summary>
    private string colliderName = string.Empty;
    protected Transform canvas;
    protected Button cameraBtn;
    private Button nextBtn;
    private Button mapBtn;
    public ScreenCaptureRect screenRect;
    public Transform content;
    /// <summary>
    /// Saved by setScale and restored by setBack; only one collider's values are held at a time.
    /// </summary>
    private Vector3 oldPosition;
    private Vector3 oldScale;

	/// <summary>
	/// Last texture loaded for each slot, kept so it can be destroyed when replaced or when this
	/// layer goes away.
	/// </summary>
	private Dictionary<Slot, Texture2D> _cache = new Dictionary<Slot, Texture2D>();

	private void Update()
	{
		// The name is cleared after the check whether or not the item was disabled, so each
		// removal is checked only once.
		if (colliderName != string.Empty)
		{

			if(scrollView1!=null){
				var colliders = SingleTon<CollisionManager>.Instance.getCollidersByName(colliderName);
				if(colliders==null||colliders.Length==0){
					scrollView1.setItemEnabled(colliderName, false);
				}
			}

            colliderName = string.Empty;
		}
	}

	protected void removeCollider(Collider2D collider)
	{
        colliderName = collider.name;

        SingleTon<CollisionManager>.Instance.removeCollider(colliderName);
        GameObject.Destroy(collider.gameObject);

        if (scrollView1 != null) {
            var items = scrollView1.getItems ();
            foreach (var item in items) {
                // Narrows the name to the first list item whose name it contains. For example,
                // collider "apple_2" with item "apple" becomes "apple". If nothing matches, the
                // full collider name stays.
                if (colliderName.Contains (item.name)) {
                    colliderName = item.name;
                    break;
                }
            }
        }
	}

	protected override void Start()
	{       
        base.Start();

        // Pointer movement under 10 pixels still counts as a click rather than a drag.
        if(EventSystem.current)EventSystem.current.pixelDragThreshold=10;

        //滑动容器
        var scroll1 = this.transform.Find("scroll1");

		if (scroll1)
		{
			scrollView1 = scroll1.GetComponent<TouchScrollRect>();

			// Both lists share the drag-move and drag-end handlers; only click and drag-begin
			// differ between them.
			scrollView1.clickEvent = this.onFirstChooseClicked;
			scrollView1.dragBeginEvent = this.onFirstScrollViewDragBegan;
			scrollView1.dragEndEvent = this.onScrollViewDragEnded;
			scrollView1.dragEvent = this.onScrollViewDraged;
			scrollView1.touchLocked = this.onScrollViewLockUsed;

		}


        var scroll2 = this.transform.Find("scroll2");

		if (scroll2)
		{
			scrollView2 = scroll2.GetComponent<TouchScrollRect>();
			scrollView2.clickEvent = this.onSecondChooseClicked;
			scrollView2.dragBeginEvent = this.onSecondScrollViewDragBegan;
			scrollView2.dragEndEvent = this.onScrollViewDragEnded;
			scrollView2.dragEvent = this.onScrollViewDraged;
			scrollView2.touchLocked = this.onScrollViewLockUsed;
            scrollView2.tipName = "prefeb/tip";
            var btn = scroll2.Find("back");
			if(btn){
				btn.GetComponent<Button>().onClick.AddListener(onBackClicked);
			}
		}

        canvas= GameObject.Find("Canvas").transform;
        //下一关按钮
        mapBtn = Resources.Load<Button>("prefeb/map");
        mapBtn = Instantiate(mapBtn);
        mapBtn.GetComponent<UITouchScale>().onTouchClick.AddListener(onMapClicked);
        var mapBtnRect = mapBtn.GetComponent<RectTransform>();
        mapBtnRect.SetParent(canvas);
        mapBtnRect.localScale = Vector3.one;
        // Subtracting the z component puts the button at z 0 without touching x and y. The map
        // button then sits at (-20,-20) and the next button 100 below it.
        mapBtnRect.localPosition = mapBtnRect.localPosition - new Vector3(0, 0, mapBtnRect.localPosition.z);
        mapBtnRect.anchoredPosition = new Vector3(-20, -20, 0);

        nextBtn = Resources.Load<Button>("prefeb/next");
        nextBtn = Instantiate(nextBtn);
        nextBtn.GetComponent<UITouchScale>().onTouchClick.AddListener(onNextClicked);
        var nextBtnRect = nextBtn.GetComponent<RectTransform>();
        nextBtnRect.SetParent(canvas);
        nextBtnRect.localScale = Vector3.one;
        nextBtnRect.localPosition = nextBtnRect.localPosition - new Vector3(0, 0, nextBtnRect.localPosition.z);
        nextBtnRect.anchoredPosition = new Vector3(-20, -120, 0);
        // The next button starts hidden by turning its Image off; setNextEnabled separately
        // controls the Button component.
        setNextVisibled(false);
    }

    protected override void OnLoadedComplete()
	{
        base.OnLoadedComplete();
        if (scrollView1)
		{
			// The first list slides in by scrollOffset only after loading has completed.
			showFirstScrollView();
		}

	}

	protected virtual void onCameraClicked()
	{
        AudioManager.Instance.PlaySoundEffect("UI/camera",1f,0f,true); 
        Transform bannerObj = Resources.Load<Transform>("prefeb/photobanner");
        bannerObj = Instantiate(bannerObj);
        bannerObj.SetParent(GameObject.Find("Canvas").transform);
        bannerObj.localScale = Vector3.one;
        bannerObj.localPosition = new Vector3(0.55f, 0, 0);
    }

	protected virtual  void onScrollViewLockUsed(int index, PointerEventData data)
	{
	}

    public virtual void onNextClicked()
    {
        if (cameraBtn != null)
        {
            cameraBtn.enabled = false;
        }

        // Map and next are both switched off before levelCount rises, so nothing else can raise it
        // during the two-second wait.
        mapBtn.enabled = false;
        setNextEnabled(false);
        // The count is raised before judgeMapLock runs, so that check sees the new value.
        AppConfigs.levelCount++;
        AppConfigs.judgeMapLock();
        showUnityParticle("prefeb/particles_finishlevel",canvas,new Vector3(0f,-561f,1f));
        AudioManager.Instance.PlaySoundEffect("UI/magic",1f,0f,true);
        StartCoroutine(postSceneDoneAfterDelay());

    }

    private void onMapClicked()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common",1f,0f,true);
        setNextEnabled(false);
        AppConfigs.levelCount++;
        // Unlike next, map skips judgeMapLock and posts OnSceneDone at once.
        SingleTon<NotificationCenter>.Instance.postNotificationEvent("OnSceneDone");
    }

    IEnumerator postSceneDoneAfterDelay()
    {
        yield return new WaitForSeconds(2f);
        SingleTon<NotificationCenter>.Instance.postNotificationEvent("OnSceneDone");
    }

    protected void setNextVisibled(bool visible)
    {
        if (nextBtn.GetComponent<Image>().enabled != visible)
        {
            nextBtn.GetComponent<Image>().enabled = visible;
        }      
    }

    protected void setNextEnabled(bool enable)
    {
        nextBtn.enabled = enable;
    }

	protected override void OnDestroy()
	{
        base.OnDestroy();
		// Only the cached textures are destroyed here.
		foreach(var texture in _cache.Values)
		{
			Texture.DestroyImmediate(texture);
		}
	}


	protected virtual void onBackClicked()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common",1f,0f,true);
		changeScrollView ();
	}

	protected virtual void onFirstScrollViewClicked(int index,Vector3 nowPoint){
	}

	protected virtual void onSecondScrollViewClicked(int index,Vector3 nowPoint){

	}

	void onFirstChooseClicked(int index, PointerEventData data)
	{
        AudioManager.Instance.PlaySoundEffect ("UI/show",1f,0f,true); 
		choosName = scrollView1.getItems()[index].name;
		// The hook runs before changeScrollView, so it still sees isFirstShow as true.
		onFirstScrollViewClicked (index, data.position);

		//自动滑屏
		changeScrollView();
	}

	void onSecondChooseClicked(int index, PointerEventData data)
	{
		AudioManager.Instance.PlaySoundEffect ("UI/show",1f,0f,true); 
		Notification notificationEvent = new Notification();
		List<object> items = new List<object>();
		items.Add (index);
		items.Add (choosName);
		notificationEvent.setGameDatas(items);
		// choosName is whatever was last clicked or dragged in the first list.
		SingleTon<NotificationCenter>.Instance.postNotificationEvent("onListViewClicked",notificationEvent);
		onSecondScrollViewClicked (index, data.position);
	}

	protected void onScrollViewDraged(int index, PointerEventData data)
	{
		if (moveSprite!=null)
		{
			moveSprite.OnDrag(data);
		}
	}

	void onFirstScrollViewDragBegan(int index, PointerEventData data)
	{
        // choosName is set first because createMoveImage names the copy after it.
        choosName = scrollView1.getItems()[index].name;
        var spr = getSprite(index);
        var isOnce = FirstIsOnceTouch (index);
        var type = FirstItemArea (index);
        // Falls back to the list item's own Image sprite when the hook supplies none.
        if (spr == null) {
            spr = scrollView1.getItems () [index].GetComponent<Image> ().sprite;
        }
        createMoveImage (data, spr, isOnce, type);
	}

	void onSecondScrollViewDragBegan(int index, PointerEventData data)
	{
        // Dragging from the second list leaves choosName alone, so the copy carries the last
        // first-list name.
        var spr = getSceondViewSprite(index);
        var isOnce = SecondIsOnceTouch (index);
        var type = SecondItemArea (index);
        if (spr == null) {
            spr = scrollView2.getItems () [index].GetComponent<Image> ().sprite;
        }
        createMoveImage (data, spr, isOnce, type);
	}

	protected virtual Sprite getSprite(int index){
		return null;
	}

	protected virtual Sprite getSceondViewSprite(int index){
		return null;
	}

	protected virtual bool FirstIsOnceTouch(int index)
	{
        return true;
    }

	protected virtual bool SecondIsOnceTouch(int index)
	{
		return true;
	}

	protected virtual AreaType FirstItemArea(int index){
        AreaType type;
        // Default is a Point trigger with no position; the radius and range are set but
        // createMoveImage ignores them for Point.
        type.type = UGUIDrag.TriggerType.Point;
        type.triggerPos = null;
        type.triggerRadius = 1f;
        type.triggerRange = Vector3.one;

        return type;
	}

    protected virtual AreaType SecondItemArea(int index)
    {
        AreaType type;
        type.type = UGUIDrag.TriggerType.Point;
        type.triggerPos = null;
        type.triggerRadius = 1f;
        type.triggerRange = Vector3.one;

        return type;
    }

	protected void CreateAttachmentByTexture(Slot slot, string path)
	{
		// The texture loads asynchronously from path + ".png". The callback destroys any earlier
		// texture for the same slot before swapping the attachment and caching the new one.
		ResManager.Instance.LoadTexture2DFromStreamingAsset(path + ".png", texture =>
			{
				if (_cache.ContainsKey(slot))
				{
					Texture.DestroyImmediate(_cache[slot]);
				}

				SingleTon<GameHelper>.Instance.CreateAttachmentByTexture(slot, texture);

				_cache[slot] = texture;
			}, linear: true, mipmaps: true);
	}

	void onScrollViewDragEnded(int index, PointerEventData data)
	{
		if (moveSprite!=null)
		{
			// If a one-time hit already destroyed the copy, moveSprite is null and only the hook
			// runs.
			moveSprite.OnEndDrag(data);
		}

        OnDragEnd();
        destroyMoveSprite();
	}

    protected virtual void OnDragEnd(){

    }

    void createMoveImage(PointerEventData data, Sprite sprite,bool isOnce,AreaType type)
	{
		//创建图片
		moveSprite = Resources.Load<UGUIDrag>("prefeb/dragImage");
        moveSprite = Instantiate(moveSprite);
        // The copy is placed at the pointer's world position at z 10; SetParent keeps that world
        // position, and the scale is then reset to 1.
        moveSprite.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(data.position).x, Camera.main.ScreenToWorldPoint(data.position).y, 10);
        moveSprite.transform.SetParent(canvas);
        moveSprite.transform.localScale = Vector3.one;
		var image = moveSprite.GetComponent<Image>();
		image.sprite = sprite;
		image.SetNativeSize();
		moveSprite.name = choosName;


		//设置拖拽对象
		moveSprite.triggerType = type.type;
		// Only the field that matches the trigger type is copied; the others keep the prefab's
		// values.
		if (type.type == UGUIDrag.TriggerType.Point) {
			moveSprite.triggerPos = type.triggerPos;
		} else if (type.type == UGUIDrag.TriggerType.Circle) {
			moveSprite.triggerRadius = type.triggerRadius;
		}else if(type.type == UGUIDrag.TriggerType.Square){
			moveSprite.triggerRange = type.triggerRange;
		}
		// A copy released without a hit returns and is destroyed.
		moveSprite.releaseAutoBack = true;
		moveSprite.backEffect = UGUIDrag.DragBackEffect.Destroy;

		CollisionTriggerTool tool = moveSprite.GetComponent<CollisionTriggerTool>();
		tool.layerPath = "Canvas/collisionLayer";
		// With isOnce, the first hover hit calls onSpriteEnterRect and then destroys the copy.
		// Otherwise every hover hit calls it and the copy stays until the drag ends.
		if (isOnce)
		{
			tool.sendHoverEvtOnce = true;
			tool.onHoverCollisionsEvt.AddListener(()=>{
				var collider = tool.currentCollider;
				onSpriteEnterRect(collider,moveSprite.transform.position);
				destroyMoveSprite();
			});

		}else{
		
			tool.onHoverCollisionsEvt.AddListener(()=>{
				var collider = tool.currentCollider;
				onSpriteEnterRect(collider,moveSprite.transform.position);
			});
		}


		// OnBeginDrag is called at the end of the current frame rather than right away.
		StartCoroutine(startDrag(data));
	}

	public void destroyMoveSprite(){
		if (moveSprite)
		{
			GameObject.Destroy(moveSprite.gameObject);
			moveSprite = null;
		}
	}

	protected virtual void onSpriteEnterRect(Collider2D collider,Vector3 position){

	}

	IEnumerator startDrag(PointerEventData data){
		yield return new WaitForEndOfFrame();
		moveSprite.OnBeginDrag(data);
	}

	protected void playButtonSound()
	{
		AudioManager.Instance.PlaySoundEffect("", 1, 0, true);
	}

	protected void changeScrollView()
	{
		// Exactly one list is slid in at a time: showing one list always goes with hiding the
		// other.
		if (isFirstShow)
		{
			//自动滑动
			hideFirstScrollView();
			showSecondScrollView();
		}
		else
		{
			//自动滑动
			showFirstScrollView();
			hideSecondScrollView();
		}
		isFirstShow = !isFirstShow;
	}

	protected void showFirstScrollView()
	{
        AudioManager.Instance.PlaySoundEffect("UI/side_bar_open",1f,0f,true); 
		// Showing bounces with OutElastic over 0.8 s, while hiding moves plainly. Blendable moves
		// add to any move still running, so quick toggles sum their offsets.
		scrollView1.transform.DOBlendableLocalMoveBy(new Vector3(scrollOffset,0,0), 0.8f).SetEase(Ease.OutElastic);
	}

	protected void showSecondScrollView()
	{
        AudioManager.Instance.PlaySoundEffect("UI/side_bar_open",1f,0f,true); 
		scrollView2.transform.DOBlendableLocalMoveBy(new Vector3(scrollOffset,0,0), 0.8f).SetEase(Ease.OutElastic);
		// The second list is scrolled back to the top on every show.
		scrollView2.Scroll2Top ();
	}

	protected void hideFirstScrollView()
    {
        scrollView1.transform.DOBlendableLocalMoveBy(new Vector3(-scrollOffset,0,0), 0.8f);
	}

	protected void hideSecondScrollView()
    {
        scrollView2.transform.DOBlendableLocalMoveBy(new Vector3(-scrollOffset, 0, 0), 0.8f);
	}

	/// <summary>
	/// Loads, parents, resets scale, positions and plays a UGUI particle, returning it so the
	/// caller can manage it.
	/// </summary>
	protected Particle2DUGUI showUGUIParticle(string path,Transform parent,Vector3 postion){
		var ps = Resources.Load<Particle2DUGUI>(path);
		ps = Instantiate(ps);
		ps.transform.SetParent (parent);
		ps.transform.localScale = Vector3.one;
		ps.rectTransform.localPosition=postion;
		ps.Play ();
		return ps;
	}

	/// <summary>
	/// Same as showUGUIParticle, but for a Unity ParticleSystem placed through its transform.
	/// </summary>
	protected ParticleSystem showUnityParticle(string path,Transform parent,Vector3 postion){
		var ps = Resources.Load<ParticleSystem>(path);
		ps = Instantiate(ps);
		ps.transform.SetParent (parent);
		ps.transform.localScale = Vector3.one;
		ps.transform.localPosition = postion;
		ps.Play ();
		return ps;
	}

    protected void setScale(Collider2D collider = null)
    {
        content.DOScale(2f,0.3f);
        // Content doubles over 0.3 s and shifts by the collider's local position times -0.01. The
        // collider itself doubles and moves to 99% of its position; for example, (200,100,0) moves
        // content by (-2,-1,0) and the collider to (198,99,0).
        content.DOBlendableLocalMoveBy(collider != null ? -collider.transform.localPosition * 0.01f : Vector3.zero, 0.3f);
        if (collider != null)
        {
            oldScale = collider.transform.localScale;
            collider.transform.localScale = collider.transform.localScale * 2f;
            oldPosition = collider.transform.localPosition;
            collider.transform.localPosition = collider.transform.localPosition - collider.transform.localPosition * 0.01f;
        }
    }

    protected void setBack(Collider2D collider = null)
    {
        // Returns content to scale 1 at the origin and puts back the collider's saved scale and
        // position.
        content.DOScale(1, 0.3f);
        content.DOLocalMove(new Vector3(0,0,0), 0.3f);
        if (collider != null)
        {
            collider.transform.localScale = oldScale;
            collider.transform.localPosition = oldPosition;
        }
    }

    /// <summary>
    /// Which field is used depends on type: Point uses triggerPos, Circle uses triggerRadius and
    /// Square uses triggerRange.
    /// </summary>
    public struct AreaType
    {
        public UGUIDrag.TriggerType type;
        public Transform triggerPos;
        public float triggerRadius;
        public Vector2 triggerRange;
    }
}
