/*
 * Runs a cleanup level with five tasks, all dragged from either scroll view. Chair, flamingo and
 * juice open mini-game prefabs whose closeAction reports success. Broom and bbq instead post
 * notifications with a step number for Level5Layer to animate, and count several drops as one
 * task. judge counts finished tasks: the fourth re-enables item 4 of scrollView1 (disabled at
 * load), and the fifth shows Next. Next raises the level count and posts jump2End, which the scene
 * manager handles.
 */
using Common;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level5Controller : LevelController
{
    public SpriteRenderer chair;
    public SpriteRenderer flamingo;
    public SpriteRenderer[] juices;

    /// <summary>
    /// Number of bbq drops so far. It picks the drag sprite and the layer's step, and reaching 4
    /// finishes the task.
    /// </summary>
    int bbqTotal;
    /// <summary>
    /// Number of garbage pieces swept. The third sweep counts as the broom task.
    /// </summary>
    int broomIndex = 0;
    /// <summary>
    /// Count of finished tasks, checked by judge against 4 and 5.
    /// </summary>
    int allTotal;
    Collider2D curCollider = null;
    public Transform hand;
    public Level5Controller()
    {
        bbqTotal = 0;
        allTotal = 0;
    }
    protected override void Start()
    {
        base.Start();
        scrollView1.canDrag = true;
        scrollView1.canClick = false;
        scrollView1.canScroll = false;

        scrollView2.canDrag = true;
        scrollView2.canClick = false;
        scrollView2.canScroll = false;
        
        // A pointing hand loops a one-second move toward the grill area. It stays hidden until the
        // first bbq drop enables its image.
        hand.DOLocalMove(new Vector2(36f, -249f), 1f).SetLoops(-1).OnComplete(()=> 
        {
            hand.localPosition = new Vector2(-288f, -272f);
        });
    }

    protected override void OnLoadedComplete()
    {
        base.OnLoadedComplete();

        // Item 4 stays locked until four other tasks are done; judge unlocks it.
        scrollView1.setItemEnabled(4, false);

    }

    protected override Sprite getSprite(int index)
    {
        Sprite sp = null;
        // After each bbq drop the drag image switches to the stage sprite; e.g. after two drops it
        // is "shaokao2". If that sprite is missing, the plain item sprite is used.
        if (choosName=="bbq"&&bbqTotal!=0)
        {
            sp = ResManager.Instance.GetAsset("levels/level5/level5_use.xml", ResManager.AssetPath.StreamingAssets).sprites["shaokao" + bbqTotal];
            if (sp)
            {
                return sp;
            }
        }
        sp = ResManager.Instance.GetAsset("levels/level5/level5_use.xml", ResManager.AssetPath.StreamingAssets).sprites[choosName];
        if (sp)
        {
            return sp;
        } 
        return base.getSprite(index);
    }

    protected override LevelController.AreaType FirstItemArea(int index)
    {
        // The broom uses a range trigger of 130 by 337 instead of the base area.
        if (choosName == "broom")
        {
            return (new AreaType()
            {
                type = UGUIDrag.TriggerType.Range,
                triggerRange = new Vector2(130f, 337f)
            });

        }
        return base.FirstItemArea(index);
    }

    protected override void onSpriteEnterRect(Collider2D collider, Vector3 position)
    {
        curCollider = collider;
        if (choosName == "chair")
        {
            setScale(curCollider);
            hideFirstScrollView();
               
            ChairGame chairGame = Resources.Load<ChairGame>("prefeb/ChairGame");
            chairGame = GameObject.Instantiate(chairGame);
            chairGame.transform.SetParent(canvas);
            chairGame.transform.localScale = Vector3.one;
            chairGame.closeAction = OnChairCloced;
        }
        else if (choosName == "broom")
        {
            hideFirstScrollView();
            if (broomIndex==0)
            {
                AudioManager.Instance.PlaySoundEffect("sounds/levels/level5/choose/broom");
            }
            // The garbage number comes from the collider name's last character, e.g. a name ending
            // in "2" gives 2, so only one digit is read.
            int index = int.Parse(curCollider.name.Substring(curCollider.name.Length - 1));

            List<object> datas = new List<object>();
            Notification notifi = new Notification();
            datas.Add(index);

            notifi.setGameDatas(datas);
            SingleTon<NotificationCenter>.Instance.postNotificationEvent("OnBroomUse", notifi);
            StartCoroutine(OnBroomEnded());
        }
        else if (choosName == "flamingo")
        {
            setScale(curCollider);
            hideFirstScrollView();

            FlamingoGame flamingoGame = Resources.Load<FlamingoGame>("prefeb/FlamingoGame");
            flamingoGame = GameObject.Instantiate(flamingoGame);
            flamingoGame.transform.SetParent(canvas);
            flamingoGame.transform.localScale = Vector3.one;
            flamingoGame.closeAction = OnFlamingoCloced;
        }
        else if (choosName == "bbq")
        {
            // The bbq collider is not removed until the fourth drop, so the same target accepts
            // repeated drops. Drops 2 and 3 only advance the layer's animation.
            bbqTotal++;

            List<object> datas = new List<object>();
            Notification notifi = new Notification();
            datas.Add(bbqTotal);

            notifi.setGameDatas(datas);
            SingleTon<NotificationCenter>.Instance.postNotificationEvent("OnBBQUse", notifi);
            if (bbqTotal == 1)
            {
                hand.GetComponent<Image>().enabled = true;
            }
            else if(bbqTotal==4)
            {
                hand.GetComponent<Image>().enabled = false;
                AudioManager.Instance.PlaySoundEffect("sounds/levels/level5/choose/bbq");
                AudioManager.Instance.PlaySoundEffect("UI/magic");
                showUGUIParticle("prefeb/smallParticle", GameObject.Find("Canvas/collisionLayer").transform, curCollider.transform.localPosition);
                removeCollider(curCollider); 
                judge();
            }
        }
        else if (choosName== "juice")
        {
            setScale(curCollider);
            AudioManager.Instance.PlaySoundEffect("sounds/levels/level5/choose/juice");
            hideFirstScrollView();

            JuiceGame juiceGame = Resources.Load<JuiceGame>("prefeb/JuiceGame");
            juiceGame = GameObject.Instantiate(juiceGame);
            juiceGame.transform.SetParent(canvas);
            juiceGame.transform.localScale = Vector3.one;
            juiceGame.closeAction = OnJuiceCloced;
        }
    }
    void OnChairCloced(bool isDone)
    {
        setBack(curCollider);
        showFirstScrollView();
        if (isDone)
        {
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            AudioManager.Instance.PlaySoundEffect("sounds/levels/level5/choose/chair");
            showUGUIParticle("prefeb/smallParticle", GameObject.Find("Canvas/collisionLayer").transform, curCollider.transform.localPosition);
            chair.sprite = ResManager.Instance.GetAsset("levels/level5/level5_use.xml", ResManager.AssetPath.StreamingAssets).sprites["chair"];
            removeCollider(curCollider);
            judge();
        }
    }

    /// <summary>
    /// colors maps juice slots to colour names. Each key indexes the juices array, and each value
    /// builds a sprite name such as "juice_&lt;value&gt;_juice" from the juice game atlas.
    /// </summary>
    void OnJuiceCloced(bool isDone,Dictionary<int,string> colors)
    {
        setBack(curCollider);
        showFirstScrollView();
        if (isDone)
        {
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            showUGUIParticle("prefeb/smallParticle", GameObject.Find("Canvas/collisionLayer").transform, curCollider.transform.localPosition);
            foreach (KeyValuePair<int,string> juice in colors)
            {
                juices[juice.Key].sprite = ResManager.Instance.GetAsset("levels/level5/juice_game.xml", ResManager.AssetPath.StreamingAssets).sprites["juice_" + juice.Value+"_juice"];
                juices[juice.Key].enabled = true;
            }
            removeCollider(curCollider);
            judge();
        }
    }

    void OnFlamingoCloced(bool isDone)
    {
        setBack(curCollider);
        showFirstScrollView();
        if (isDone)
        {
            AudioManager.Instance.PlaySoundEffect("UI/magic"); 
            AudioManager.Instance.PlaySoundEffect("sounds/levels/level5/choose/ball");
            showUGUIParticle("prefeb/smallParticle", GameObject.Find("Canvas/collisionLayer").transform, curCollider.transform.localPosition);   
            flamingo.sprite = ResManager.Instance.GetAsset("levels/level5/level5_use.xml", ResManager.AssetPath.StreamingAssets).sprites["flamingo"];
            removeCollider(curCollider);
            judge();
            // After the flamingo task is won, the flamingo floats 0.05 up and down, one second
            // each way, forever.
            Sequence sequence = DOTween.Sequence();
            sequence.Append(flamingo.transform.DOBlendableLocalMoveBy(new Vector2(0f,0.05f), 1f));
            sequence.Append(flamingo.transform.DOBlendableLocalMoveBy(new Vector2(0f,-0.05f), 1f)).SetLoops(-1);
            sequence.Play();
        }
    }

    /// <summary>
    /// Removing the swept piece's collider at once stops it being swept twice. The 4 second wait
    /// keeps the scroll view hidden during most of the layer's 5 second slide.
    /// </summary>
    IEnumerator OnBroomEnded()
    {
        broomIndex++;
        removeCollider(curCollider);
        yield return new WaitForSeconds(4f);
        showFirstScrollView();
        if (broomIndex == 3)
        {
            judge();
        }
    }

    /// <summary>
    /// Each task reaches here once: broom after three sweeps and bbq after four drops, so five
    /// calls in all finish the level.
    /// </summary>
    void judge()
    {
        allTotal++;
        addDone();
        if (allTotal == 4)
        {
            scrollView1.setItemEnabled(4, true);
        }
        else if (allTotal==5)
        {
            setNextVisibled(true);
        }
    }
     
    public override void onNextClicked()
    {
        AppConfigs.levelCount++;
        AppConfigs.judgeMapLock();
        SingleTon<NotificationCenter>.Instance.postNotificationEvent("jump2End");
    }

    /// <summary>
    /// Marks the item matching choosName with a check mark, unless it already has one. Unlike
    /// Level4 it keeps no count, because judge tracks completion.
    /// </summary>
    void addDone()
    {
        Image item = null;
        foreach (ScrollViewItem viewItem in scrollView1.getItems())
        {
            if (viewItem.name == choosName)
            {
                item = viewItem.GetComponent<Image>();
            }
        }
        if (!item.transform.Find("done"))
        {
            GameObject go = new GameObject();
            go.name = "done";
            Image img = go.AddComponent<Image>();
            Texture2D texture = Resources.Load<Texture2D>("levels/gougou");
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            img.sprite = sprite;
            img.SetNativeSize();
            img.transform.SetParent(item.transform);
            img.transform.localScale = Vector3.one;
            img.transform.localPosition = new Vector2(30f, -30f);
        }
    }
}
