/*
 * Drives Level 6's necklace workshop. The first scroll view lists tools to drag onto the necklace,
 * and the second lists variants for chain, crystal and dizuo, each choice being stored in
 * GameConfigs. Choosing a crystal releases a drill whose contacts are counted into DiamondChange
 * notifications. The moshazhi tool posts MoshazhiUse after three seconds on each spot. Each
 * finished category gets a tick mark through addDone, the next button appears after four ticks,
 * and pressing it posts jump2End.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.EventSystems;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level6Controller: LevelController
{  
    /// <summary>
    /// Collider the last tool landed on; MoshazhiUse reads it again after its delay.
    /// </summary>
    private Collider2D curCollider=null;

    /// <summary>
    /// Counts drill contacts; it is reset when a crystal is picked or finished.
    /// </summary>
    private int crystalTotal = 0;

    /// <summary>
    /// Number of spots cleared with moshazhi; the category is complete at 3.
    /// </summary>
    private int papperIndex = 0;

    public UGUIDrag elec;

    /// <summary>
    /// Number of categories ticked; the next button appears at 4.
    /// </summary>
    private int totalIndex=0;
    private string crystalName = "crystal";
    /// <summary>
    /// GUID of the current looping drill or brush sound, kept so the sound can be stopped later.
    /// </summary>
    private string soundName = string.Empty;
    protected override void Start()
    {
        base.Start();

        scrollView1.canDrag = true;
        scrollView1.canClick = false;
        scrollView1.canScroll = false;

        scrollView2.canDrag = false;
        scrollView2.canClick = true;
        scrollView2.canScroll = true;

        SingleTon<GameConfigs>.Instance.clearNecklaceData();
        // Releasing the drill stops its looping sound.
        elec.OnEndDragAction +=OnEndDragAction;
    }

    private void OnEndDragAction(UGUIDrag drag, PointerEventData eventData)
    {
        AudioManager.Instance.StopMusicByGUID(soundName);
    }

    #region 选图片
    protected override Sprite getSprite(int index)
    {
        Sprite sprite= ResManager.Instance.GetAsset("levels/level6/level6_use.xml").sprites[choosName];
        // Falls back to the base sprite when the atlas has no entry for the current name.
        if (sprite)
        {
            return sprite;
        }
        else
        {
            return base.getSprite(index);
        }
    }
    protected override bool FirstIsOnceTouch(int index)
    {
        if (choosName == "electrodrill")
        {
            return false;
        }
        else
        {
            return base.FirstIsOnceTouch(index);
        }
    }
    /// <summary>
    /// 水晶数量加1
    /// </summary>
    public void OnDrillEnterRect()
    {
        ++crystalTotal;
        // The drill sound starts on the second contact, not the first.
        if (crystalTotal == 2)
        {
            AudioManager.Instance.PlaySoundEffect("sounds/levels/level6/elec");
            soundName=AudioManager.Instance.PlayMusic("sounds/levels/level4/elec", 1.0f, true);
        }
        // Every 25 contacts, the looping sound is restarted under a new GUID.
        if (crystalTotal % 25 == 0)
        {
            AudioManager.Instance.StopMusicByGUID(soundName);
            soundName = AudioManager.Instance.PlayMusic("sounds/levels/level4/elec", 1.0f, true);
        }
        // Every 30 contacts, the stage crystalTotal / 50 is posted using integer division. So 30
        // gives 0, 60 and 90 give 1, and 120 gives 2, which Level6Layer turns into sprite stages
        // 1, 2, 2 and 3.
        if (crystalTotal % 30 == 0)
        {
            Notification notifi = new Notification();
            List<object> datas = new List<object>();
            datas.Add(crystalTotal/ 50);
            notifi.setGameDatas(datas);
            SingleTon<NotificationCenter>.Instance.postNotificationEvent("DiamondChange", notifi);

            // At 120 contacts the crystal is finished. The drill is disabled and parked back at x
            // 752, the position onSecondScrollViewClicked checks before releasing it again.
            if (crystalTotal / 50==2)
            {
                elec.enabled = false;
                elec.GetComponent<CollisionTriggerTool>().enabled = false;

                AudioManager.Instance.StopMusicByGUID(soundName);

                showUGUIParticle("prefeb/dressParticle", canvas, new Vector3(0, 100, 0));
                crystalTotal = 0;
                elec.transform.localPosition = new Vector2(752, -125);             
                addDone();
                showSecondScrollView();
                isFirstShow = false;
            }
        }
    }
    #endregion
    #region 选类型
    protected override void onSpriteEnterRect(Collider2D collider,Vector3 position)
    {
        curCollider = collider;
        // These three categories fill the second scroll view with five variants. Sprites are keyed
        // name_1 to name_5 and item names are name_6_1 to name_6_5.
        if (choosName == "chain" || choosName == "crystal" || choosName == "dizuo")
        {
            Sprite[] sprites = new Sprite[5];
            string[] picNames = new string[sprites.Length];
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i] = ResManager.Instance.GetAsset("levels/level6/level6_banner2.xml").sprites[choosName + "_" + (i + 1)];
                picNames[i] = choosName + "_6_" + (i + 1);
            }
            scrollView2.setData(sprites, picNames);

            changeScrollView();
            if (choosName == crystalName)
            {
                AudioManager.Instance.PlaySoundEffect("sounds/levels/level6/choose/3");
            }
        }
        else if (choosName == "moshazhi")
        {
            // The moshazhi tool plays a looping brush sound instead and sways a paper image over
            // the collider for the three seconds MoshazhiUse waits.
            hideFirstScrollView();

            soundName = AudioManager.Instance.PlayMusic("sounds/levels/level6/brash1", 1.0f, true);
            Sprite pSprite = ResManager.Instance.GetAsset("levels/level6/level6_use.xml").sprites["moshazhi"];
            Image papper = createImage(pSprite);
            papper.transform.position = curCollider.transform.position;

            Sequence papperSequence = DOTween.Sequence();
            papperSequence.Append(papper.transform.DOBlendableMoveBy(new Vector3(-0.2f, 0, 0), 0.5f));
            // Sways 0.2 world units left and then right, 0.5 s each way, forever; MoshazhiUse
            // destroys the image.
            papperSequence.Append(papper.transform.DOBlendableMoveBy(new Vector3(0.2f, 0, 0), 0.5f)).SetLoops(-1);
            papperSequence.Play();
            StartCoroutine(MoshazhiUse(papper));
        }
    }
    IEnumerator MoshazhiUse(Image papper)
    {
        // The index is looked up before the wait and sent with the MoshazhiUse notification.
        // Level6Layer subtracts 1 from it to pick one of its three dirt slots, so it expects
        // values 1 to 3.
        int index = SingleTon<CollisionManager>.Instance.getColliderIndex(curCollider);
        yield return new WaitForSeconds(3);

        AudioManager.Instance.StopMusicByGUID(soundName);

        AudioManager.Instance.PlaySoundEffect("sounds/levels/level6/choose/4");
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        showUGUIParticle("prefeb/smallParticle", GameObject.Find("Canvas/collisionLayer").transform, curCollider.transform.localPosition);
        removeCollider(curCollider);
        Destroy(papper.gameObject);
        showFirstScrollView();

        Notification notifi = new Notification();
        List<object> list = new List<object>();
        list.Add(index);
        notifi.setGameDatas(list);
        SingleTon<NotificationCenter>.Instance.postNotificationEvent("MoshazhiUse", notifi);

        ++papperIndex;
        // Three cleaned spots complete this category.
        if (papperIndex == 3)
        {
            addDone();
        }

    }

    #endregion
    #region 下一步

    public override void onNextClicked()
    {
        if(cameraBtn!=  null)
        {
            cameraBtn.enabled = false;
        }
        setNextEnabled(false);
        // Level progress and map locks are updated before jump2End, which Level6Manager handles by
        // loading the ending.
        AppConfigs.levelCount++;
        AppConfigs.judgeMapLock();
        SingleTon<NotificationCenter>.Instance.postNotificationEvent("jump2End", null);  
    }

    /// <summary>
    /// 完成1个类型的过程
    /// </summary>
    private void addDone()
    {
        // choosName must match the name of an item in the first scroll view; if several match, the
        // last one is used.
        Image choosedNeck = null;
        foreach (ScrollViewItem item in scrollView1.getItems())
        {
            if (item.name == choosName)
            {
                choosedNeck = item.GetComponent<UnityEngine.UI.Image>();
            }
        }
        // The "done" child also works as a guard: a category that is already ticked is not counted
        // again, so picking chain or dizuo variants more than once does not raise totalIndex.
        if (!choosedNeck.transform.Find("done"))
        {
            GameObject doneImage = new GameObject();
            doneImage.name = "done";
            Image img = doneImage.AddComponent<UnityEngine.UI.Image>();
            Texture2D texture = Resources.Load<Texture2D>("levels/gougou");
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            img.sprite = sprite;
            img.SetNativeSize();
            img.transform.SetParent(choosedNeck.transform);
            img.transform.localScale = Vector3.one;
            img.transform.localPosition = new Vector2(30, -30);

            ++totalIndex;
            // addDone is reached from the drill, moshazhi, dizuo and chain paths, so a value of 4
            // means each has one tick.
            if(totalIndex == 4)
            {
                setNextVisibled(true);
            }
        }


    }


    /// <summary>
    /// Clones the prefab image under parent, or under the scene's Canvas when no parent is given,
    /// at unit scale and native size.
    /// </summary>
    private Image createImage(Sprite sprite, Transform parent = null)
    {
        Image _image = Resources.Load<Image>("prefeb/normalImage");
        _image = GameObject.Instantiate<Image>(_image);
        _image.sprite = sprite;
        if (parent)
        {
            _image.transform.SetParent(parent);
        }
        else
        {
            _image.transform.SetParent(GameObject.Find("Canvas").transform);
        }
        _image.transform.localScale = Vector3.one;
        _image.SetNativeSize();

        return _image;
    }

    protected override void onSecondScrollViewClicked(int index,Vector3 nowPoint)
    {
        // Stores the 1-based variant for this category in GameConfigs.
        SingleTon<GameConfigs>.Instance.necklaceData[choosName] = index + 1;
        if (choosName == crystalName)
        {

            hideSecondScrollView();
            crystalTotal = 0;
            showUGUIParticle("prefeb/dressParticle", canvas, new Vector3(0, -100, 0));
            // x 752 is the drill's parked position. Only a parked drill is moved to (234, -125)
            // and re-enabled, so picking another crystal while drilling only resets the count.
            if (elec.transform.localPosition.x == 752)
            {
                elec.transform.DOLocalMove(new Vector2(234, -125), 0.5f);

                elec.enabled = true;
                elec.GetComponent<Image>().raycastTarget = true;
                elec. GetComponent<CollisionTriggerTool>().enabled = true;
            }
        }
        else if (choosName=="dizuo")
        {
            // Dizuo and chain are complete as soon as a variant is picked.
            addDone();
            showUGUIParticle("prefeb/dressParticle", canvas, new Vector3(0, 100, 0));
        }
        else if (choosName == "chain")
        {
            addDone();
            showUGUIParticle("prefeb/dressParticle", canvas, new Vector3(0, 300, 0));
        }
    }
    #endregion
}
