/*
 * A ScrollRect that also tells apart taps, scrolls and drags of single items. Each content child
 * is a container holding one ScrollViewItem. Start takes an id from a shared counter, gathers
 * containers and items, anchors content to its start edge, sizes it from the first item and the
 * layout group, and sets item backgrounds; setData rebuilds all of this from sprites. Pointer
 * events find the item under a screen point, check its enabled and unlock state through
 * ScrollViewLockManager, then raise the public callbacks or post a lock notice through
 * NotificationCenter under a name carrying curScrollIndex.
 */
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TouchScrollRect : ScrollRect, IPointerClickHandler
{
    public delegate void TouchEvent(int index, PointerEventData data);
    /// <summary>
    /// Shared by every instance and only incremented, so each Start takes the next id: the first
    /// instance started gets 1, the second 2.
    /// </summary>
    private static int touchScrollIndex = 0;

    public TouchEvent clickEvent;
    public TouchEvent dragBeginEvent;
    public TouchEvent dragEndEvent;
    public TouchEvent dragEvent;
    public TouchEvent touchLocked;

    public bool canDrag = true;
    public bool canClick = true;
    public bool canScroll = true;
    public string tipName = string.Empty;

    private Vector3 beginPosition = Vector3.zero;
    private bool recordTouch = false;
    private bool isInDrag = false;
    /// <summary>
    /// Gesture state of the current touch; OnEndDrag returns it to Click, and OnPointerClick acts
    /// only in that state.
    /// </summary>
    private EventType eventType = EventType.Click;

    //获取所有孩子集合
    private List<ScrollViewItem> items = new List<ScrollViewItem>();
    /// <summary>
    /// containers[i] is the i-th child of content and items[i] the ScrollViewItem found under it,
    /// so the two lists share indexes.
    /// </summary>
    private List<GameObject> containers = new List<GameObject>();

    //当前拖拽的item下标
    private int curIndex = 0;

    /// <summary>
    /// Set once in Start and appended to the lock notice name, so listeners can subscribe to one
    /// scroll view, such as OnScrollViewLockClicked2 for the second one started.
    /// </summary>
    public int curScrollIndex;//当前动态生成的滑动框Id

    [Header("没有底版 路径留空")]
    public string itemBgPath = string.Empty;

    Particle2DUGUI tip;

    enum EventType
    {
        None,
        Click,
        Scroll,
        Drag,
    }

    /// <summary>
    /// At most one tip exists at a time: the previous one is destroyed, then a new one is loaded
    /// from tipName, parented to the clicked item at 0.7 scale on its centre and played. An empty
    /// tipName only removes the old tip.
    /// </summary>
    private void setTip(int index)
    {
        if (tip != null)
        {
            DestroyImmediate(tip.gameObject);
            tip = null;
        }
        if (tipName != string.Empty)
        {
            tip = Resources.Load<Particle2DUGUI>(tipName);
            tip = Instantiate<Particle2DUGUI>(tip);
            tip.transform.SetParent(items[index].transform);
            tip.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            tip.rectTransform.localPosition=Vector3.zero;
            tip.Play();
        }
    }
    public List<ScrollViewItem> getItems()
    {
        return items;
    }

    /// <summary>
    /// refreshData must come first because the later steps read items and containers.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        ++touchScrollIndex;
        curScrollIndex = touchScrollIndex;
        refreshData();
        initAchorPosition();
        refreshView();
        refreshBackground();
    }

    private void refreshData()
    {
        // items and containers always grow together, so checking items covers both before they are
        // rebuilt from the current children.
        if (items.Count > 0)
        {
            items.Clear();
            containers.Clear();
        }

        for (int i = 0; i < content.childCount; i++)
        {
            containers.Add((content.GetChild(i).gameObject));
        }

        if (containers != null && containers.Count > 0)
        {
            foreach (GameObject obj in containers)
            {
                // An entry is added even when a child has no ScrollViewItem, which keeps items
                // aligned index for index with containers.
                items.Add(obj.GetComponentInChildren<ScrollViewItem>());
            }
        }
    }
    /// <summary>
    /// Pins content to left-middle for horizontal lists or top-centre for vertical ones, then moves
    /// it to the anchor so the list starts at its first item; with both flags set, horizontal wins.
    /// </summary>
    private void initAchorPosition()
    {
        if (items.Count > 0)
        {
            if (horizontal)
            {
                content.anchorMin = new Vector2(0, 0.5f);
                content.anchorMax = new Vector2(0, 0.5f);
                content.pivot = new Vector2(0, 0.5f);
            }
            else if (vertical)
            {
                content.anchorMin = new Vector2(0.5f, 1);
                content.anchorMax = new Vector2(0.5f, 1);
                content.pivot = new Vector2(0.5f, 1);
            }

            content.anchoredPosition = new Vector2(0, 0);
        }
    }
    /// <summary>
    /// Sizes content as if every item had the first item's size, using the layout group on content.
    /// For a horizontal list with items 100 wide, 4 items, spacing 10 and padding 5 and 5, the
    /// width is 100*4 + 10*3 + 10 = 440. Each container then takes its own item's size.
    /// </summary>
    private void refreshView()
    {
        if (items.Count > 0)
        {
            RectTransform rt_item = items[0].GetComponent<RectTransform>();
            HorizontalOrVerticalLayoutGroup groups = content.GetComponent<HorizontalOrVerticalLayoutGroup>();

            if (horizontal)
            {
                content.GetComponent<RectTransform>().sizeDelta = new Vector2(
                                                                            rt_item.sizeDelta.x * items.Count + groups.spacing * (items.Count - 1) + groups.padding.left + groups.padding.right,
                                                                            rt_item.sizeDelta.y);
            }
            else if (vertical)
            {
                content.GetComponent<RectTransform>().sizeDelta = new Vector2(rt_item.sizeDelta.x,
                                                                            rt_item.sizeDelta.y * items.Count + groups.spacing * (items.Count - 1) + groups.padding.top + groups.padding.bottom);
            }

            for (int i = 0; i < containers.Count; i++)
            {
                containers[i].GetComponent<RectTransform>().sizeDelta = items[i].GetComponent<RectTransform>().sizeDelta;
            }
        }
    }
    private void refreshBackground()
    {
        if (items.Count > 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Each container needs a child named ItemBg with an Image; it never takes
                // raycasts, so touches reach the item instead.
                Image bg = containers[i].transform.Find("ItemBg").GetComponent<Image>();
                bg.raycastTarget = false;

                if (itemBgPath == string.Empty)
                {
                    bg.enabled = false;
                }
                else
                {
                    // With a path set, the texture is loaded again for every item and wrapped in a
                    // full-size sprite with a centred pivot.
                    Texture2D tex = Resources.Load<Texture2D>(itemBgPath);
                    Sprite bgSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    bg.sprite = bgSprite;
                }
            }
        }
    }

 /// <summary>
 /// Sets the local position of content to zero, which is not the same as resetting its
 /// anchoredPosition.
 /// </summary>
 public   void Scroll2Top()
    {
        content.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Replaces the sprite of one item and optionally renames it; a null sprite does nothing, and
    /// an out-of-range index only logs a warning.
    /// </summary>
    public void setData(Sprite sprite, int index, string itemName = "")
    {
        if (sprite != null)
        {
            // The index is 0-based, like items.
            if (index < 0 || index >= containers.Count)
            {
                Debug.LogWarning("你的下标已经越界");
            }
            else
            {
                items[index].GetComponent<Image>().sprite = sprite;

                //是否传入值，要是传入则，把名称更改为传入的值
                if (itemName != string.Empty)
                {
                    items[index].name = itemName;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds content from scratch. Old containers are destroyed immediately so the childCount
    /// scan in refreshData no longer sees them. One container prefab is created per sprite, each
    /// item is sized to its sprite, then lists, layout and backgrounds are refreshed and any
    /// ScrollViewLockManager reapplies its locks. Null or empty sprites leave everything untouched.
    /// </summary>
    public void setData(Sprite[] sprites = null, string[] itemName = null)
    {
        if (sprites != null && sprites.Length > 0)
        {
            //如果之前有数据，要在清空！！！！！！
            if (containers.Count > 0)
            {
                foreach (GameObject obj in containers)
                {
                    DestroyImmediate(obj);
                }
            }

            //创建子物体并赋值
            for (int j = 0; j < sprites.Length; j++)
            {
                GameObject conTainer = Resources.Load<GameObject>("prefeb/ScrollViewContainer");
                conTainer = Instantiate<GameObject>(conTainer);
                conTainer.transform.SetParent(content);
                conTainer.transform.localScale = Vector3.one;

                ScrollViewItem item = conTainer.GetComponentInChildren<ScrollViewItem>();
                item.GetComponent<Image>().sprite = sprites[j];
                item.GetComponent<Image>().SetNativeSize();

                if (itemName != null)
                {
                    // When names are given there must be at least as many as sprites; without
                    // names, items become ScrollViewItem_1, ScrollViewItem_2 and so on.
                    item.name = itemName[j];
                }
                else
                {
                    item.name = "ScrollViewItem_" + (j + 1);
                }
            }

            refreshData();
            refreshView();
            refreshBackground();

            ScrollViewLockManager manager = transform.GetComponent<ScrollViewLockManager>();

            if (manager != null)
            {
                manager.refreshLock();
            }
        }
    }

    /// <summary>
    /// Changes the layout group's spacing and recomputes the content size so the scroll extents
    /// match the new gaps.
    /// </summary>
    public void setSpacing(float space)
    {
        //spacing
        HorizontalOrVerticalLayoutGroup groups = content.GetComponent<HorizontalOrVerticalLayoutGroup>();

        groups.spacing = space;

        refreshView();

    }

    /// <summary>
    /// Returns the first item whose Image contains the screen point according to
    /// GameHelper.isPointInRect, or -1 when none does; where rects overlap, the earlier item wins.
    /// </summary>
    private int getIndexByPosition(Vector2 position)
    {
        int index = -1;
        for (int i = 0; i < items.Count; i++)
        {
            if (SingleTon<GameHelper>.Instance.isPointInRect(position, items[i].GetComponent<Image>(), false))
            {
                index = i;
                break;
            }
        }

        return index;
    }

    /// <summary>
    /// Acts only when the gesture ended as a click. With clicks disabled, it still posts the lock
    /// notice for a locked item under the pointer. After a drag, the release must lie within 12
    /// units of where the drag began, so a 5-unit wobble still counts as a tap.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventType == EventType.Click)
        {
            if (!canClick)
            {
                curIndex = getIndexByPosition(eventData.position);
                if (curIndex > -1 && !ItemIsUnlock())
                {
                    postClickLockNotice();
                }
                return;
            }

            if (isInDrag)
            {
                Vector3 releasePosition = eventData.position;
                if (Vector3.Distance(releasePosition, beginPosition) < 12f)
                {
                    judgeClick(eventData);
                }
            }
            else
            {
                judgeClick(eventData);
            }

        }
    }

    /// <summary>
    /// Scrolling starts only when canScroll is set. With canDrag, the pressed item is recorded and
    /// recordTouch is armed after a short wait, so a following OnDrag decides what the gesture is.
    /// </summary>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (canScroll)
        {
            base.OnBeginDrag(eventData);
        }

        beginPosition = eventData.position;

        if (canDrag)
        {
            curIndex = getIndexByPosition(beginPosition);

            // The routine is kept so that OnEndDrag can stop it.
            StartCoroutine(delayRoutine = delayTime());
        }
    }

    IEnumerator delayRoutine;

    IEnumerator delayTime()
    {
        yield return new WaitForSeconds(0.001f);
        recordTouch = true;
    }

    public override void OnDrag(PointerEventData eventData)
    {
        isInDrag = true;
        if (canDrag)
        {
            // recordTouch is cleared so the direction test below runs only once after it is armed.
            if (recordTouch)
            {
                recordTouch = false;
                Vector3 position = eventData.position;
                // Under 12 units from the start, the touch stays a click. Beyond that, the move
                // direction is compared with the scroll axis: a dot product of 0.5 or more in size
                // (within 60 degrees of the axis) scrolls, and a more sideways move tries to drag
                // the item. On a horizontal list, a move of (3, 20) normalizes to about (0.15,
                // 0.99), giving a dot of 0.15 and so an item drag. With both axes enabled, nothing
                // is decided here.
                if (Vector3.Distance(position, beginPosition) >= 12f)
                {
                    Vector3 direction = (position - beginPosition).normalized;

                    if (!(vertical && horizontal))
                    {
                        if (canScroll)
                        {
                            Vector3 dir = Vector3.up;
                            if (horizontal)
                                dir = Vector3.right;

                            float dotDegree = Vector3.Dot(direction, dir);

                            if (dotDegree >= 0.5f || dotDegree <= -0.5f)
                            {
                                eventType = EventType.Scroll;

                                if (canScroll)
                                {
                                    base.OnDrag(eventData);
                                }
                            }
                            else
                            {
                                judgeDrag(eventData);
                            }
                        }
                        else
                        {
                            judgeDrag(eventData);
                        }
                    }
                }
                else
                {
                    //点击的情况
                    eventType = EventType.Click;
                }
            }

            // Once the state is Drag, each later OnDrag feeds dragEvent with the held index; in
            // every other state the ScrollRect scrolls when allowed.
            if (eventType == EventType.Drag)
            {
                //可拖动情况下的回调函数
                if (dragEvent != null)
                {
                    dragEvent(curIndex, eventData);
                }
            }
            else
            {
                if (canScroll)
                {
                    base.OnDrag(eventData);
                }
            }
        }
        else
        {
            if (canScroll)
            {
                base.OnDrag(eventData);
            }
        }
    }

    /// <summary>
    /// Fires dragEndEvent only after an item drag, then resets the state to Click, the index to 0
    /// and recordTouch to true, and stops the pending delay routine; isInDrag is cleared either
    /// way.
    /// </summary>
    public override void OnEndDrag(PointerEventData eventData)
    {
        if (canDrag)
        {
            if (eventType == EventType.Drag)
            {
                if (dragEndEvent != null)
                {
                    dragEndEvent(curIndex, eventData);
                }
            }

            eventType = EventType.Click;
            recordTouch = true;
            curIndex = 0;

            StopCoroutine(delayRoutine);
        }
        isInDrag = false;

        if (canScroll)
        {
            base.OnEndDrag(eventData);
        }
    }

    /// <summary>
    /// With no item under the start point (-1), the state is left as it was. An enabled item
    /// switches to Drag even when locked, and then only the lock notice is posted instead of
    /// dragBeginEvent. A disabled item sets None, which blocks both the drag callbacks and the
    /// later click.
    /// </summary>
    private void judgeDrag(PointerEventData eventData)
    {
        if (curIndex != -1)
        {
            if (items[curIndex].isEnabled())
            {
                eventType = EventType.Drag;
                print("你拖动了第" + (curIndex + 1) + "个物体,名字为：" + items[curIndex].name);
                if (!ItemIsUnlock())
                {
                    postClickLockNotice();
                }
                else
                {
                    if (dragBeginEvent != null)
                    {
                        dragBeginEvent(curIndex, eventData);
                    }
                }
            }
            else
            {
                eventType = EventType.None;
                print("U cant drag it");
            }
        }
    }
    /// <summary>
    /// A tip and clickEvent follow only for an enabled, unlocked item, and the tip is shown only
    /// when a clickEvent handler is set.
    /// </summary>
    private void judgeClick(PointerEventData eventData)
    {
        curIndex = getIndexByPosition(eventData.position);
        if (curIndex != -1)
        {
            if (items[curIndex].isEnabled())
            {
                print("你点击了第" + (curIndex + 1) + "个物体,名字为：" + items[curIndex].name);
                if (!ItemIsUnlock())
                {
                    postClickLockNotice();
                }
                else
                {
                    if (clickEvent != null)
                    {
                        setTip(curIndex);

                        clickEvent(curIndex, eventData);
                    }
                }
            }
            else
            {
                print("U cant click it");
            }

        }
    }

    /// <summary>
    /// Needs a ScrollViewLockManager on the same object and a curIndex that points into items.
    /// </summary>
    private bool ItemIsUnlock()
    {
        var manager = transform.GetComponent<ScrollViewLockManager>();
        return manager.IsUnlock(items[curIndex]);
    }

    /// <summary>
    /// The notice carries the item as the only entry of its data list, and touchLocked receives the
    /// index with null event data.
    /// </summary>
    private void postClickLockNotice()
    {
        //增加动态的滑动框ID
        Notification notification = new Notification(null, new List<System.Object> { items[curIndex] }); ;
        SingleTon<NotificationCenter>.Instance.postNotificationEvent("OnScrollViewLockClicked" + curScrollIndex, notification);

        if (touchLocked != null)
        {
            touchLocked(curIndex, null);
        }
    }
    /// <summary>
    /// 设置单个item的可拖动、可点击 true or false
    /// </summary>
    /// <param name="which">Which one.</param>
    /// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
    public void setItemEnabled(int which, bool isEnabled)
    {
        items[which].setEnabled(isEnabled);
    }
    /// <summary>
    /// 设置单个item的可拖动、可点击 true or false
    /// </summary>
    /// <param name="name">Name of the item.</param>
    /// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
    public void setItemEnabled(string name, bool isEnabled)
    {
        // Every item with a matching name is changed, not just the first one.
        for (int i = 0; i < items.Count; i++)
        {
            if (name == items[i].name)
            {
                items[i].setEnabled(isEnabled);
            }
        }
    }
}
