/*
 * Runs a two-page makeover level. On the first page the player drags tools from scrollView1 onto
 * the character, and onSpriteEnterRect does one small step of work per call, keyed by choosName:
 * it paints lip or eyeshadow, fades a skeleton slot for fendi or xiumeidao, or adds and then
 * removes soap bubbles. The shared first flag gates per-drag setup; OnDragEnd re-arms it for
 * unfinished tools. Finished tools and second-list picks go through addDone, which marks the item
 * and shows the next button once every scrollView1 item is marked. The first onNextClicked swaps
 * in the clothing list through ChangeItem, and later calls go to the base class.
 */
using DG.Tweening;
using Qarth;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level3Controller : LevelController
{
    /// <summary>
    /// Last collider entered by the dragged sprite. Particles are placed at its position, and
    /// removeCollider drops it when a tool finishes.
    /// </summary>
    Collider2D curCollider = null;
    /// <summary>
    /// Soap phase: 1 while bubbles are added, 2 while they are towelled off. AddBubble switches it
    /// to 2 when the bubble count reaches 70.
    /// </summary>
    int soapIndex = 1;
    public Spine.Unity.SkeletonAnimation elissa;
    public RenderTexturePainter lipPainter, eyeshadowPainter;
    /// <summary>
    /// Set once a tool finishes. OnDragEnd and FirstIsOnceTouch read them so a finished tool is not
    /// restarted.
    /// </summary>
    bool lipDone, xiumeiDone, xiaciDone, soapDone, eyeshadowDone;
    public Image progressBar;
    public Mask mask;

    /// <summary>
    /// The first list only accepts drags, and the second list only accepts clicks and scrolls.
    /// Saved choices in elissaData are cleared so each load starts empty.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        scrollView1.canDrag = true;
        scrollView1.canClick = false;
        scrollView1.canScroll = false;
        scrollView2.canDrag = false;
        scrollView2.canClick = true;
        scrollView2.canScroll = true;
        GameConfigs.Instance.clearElissaData();

    }

    protected override void OnLoadedComplete()
    {
        base.OnLoadedComplete();


    }

    /// <summary>
    /// Besides picking the sprite, this starts looping music for soap and keeps its guid in
    /// soundGuid. For example, with soapIndex 2 it returns the "tower" sprite and starts the swab
    /// loop, which OnDragEnd or the soap completion stops.
    /// </summary>
    protected override Sprite getSprite(int index)
    {
        string spriteName = choosName;
        if (choosName == "fendi")
        {
            spriteName = "sponge";
        }
        else if (choosName == "soap")
        {
            if (soapIndex == 2)
            {
                spriteName = "tower";
                soundGuid = AudioManager.Instance.PlayMusic("Tools/swab", 0.3f, true, false, true);
            }
            else {
                soundGuid=AudioManager.Instance.PlayMusic("sounds/levels/level3/bubble", 1f, true, false, true);
            }
        }
        // If the level3_use atlas yields no sprite, the base class supplies one.
        Sprite sp = ResManager.Instance.GetAsset("levels/level3/level3_use.xml", ResManager.AssetPath.StreamingAssets).sprites[spriteName];
        if (sp)
        {
            return sp;
        }
        return base.getSprite(index);
    }

    protected override Sprite getSceondViewSprite(int index)
    {
        Sprite sp = ResManager.Instance.GetAsset("levels/level3/level3_use.xml", ResManager.AssetPath.StreamingAssets).sprites[choosName];
        if (sp)
        {
            return sp;
        }
        return base.getSceondViewSprite(index);
    }

    /// <summary>
    /// Lip and eyeshadow report true only after painting is done, when they switch to choosing a
    /// swatch. The three drag tools always report false.
    /// </summary>
    protected override bool FirstIsOnceTouch(int index)
    {
        if (choosName=="lip")
        {
            if (lipDone)
                return true;
            else
                return false;
        }
        else if (choosName=="eyeshadow")
        {
            if (eyeshadowDone)
                return true;
            else
                return false;
        }
        else if (choosName== "fendi"||choosName== "soap"||choosName== "xiumeidao")
        {
            return false;
        }
        return base.FirstIsOnceTouch(index);
    }

    protected override void onSecondScrollViewClicked(int index, Vector3 nowPoint)
    {
        if (choosName == "glass" || choosName == "top" || choosName == "bottom" || choosName == "shoes" || choosName == "hair"|| choosName == "lip" || choosName == "eyeshadow")
        {
            // The saved value is one-based, so a click on index 0 is stored as 1.
            GameConfigs.Instance.elissaData[choosName] = index + 1;
            addDone();
        }

        if (choosName == "top" || choosName == "bottom")
        {
            showUGUIParticle("prefeb/dressParticle", canvas, new Vector3(50, 10));
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
        else {
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            // Uses curCollider, so it depends on onSpriteEnterRect having run for this tool.
            showUGUIParticle("prefeb/smallParticle", GameObject.Find("Canvas/collisionLayer").transform, curCollider.transform.localPosition);
        }
    }

    /// <summary>
    /// Cleared on the first call of a drag. OnDragEnd and each completion set it back to true, so
    /// setup inside "if (first)" runs once per drag.
    /// </summary>
    bool first = true;
    protected override void onSpriteEnterRect(Collider2D collider, Vector3 position)
    {
        curCollider = collider;
        if (choosName == "lip")
        {
            if (lipDone)
            {
                // Lip already painted: eight swatches load into the second list, named "lip_3_1"
                // through "lip_3_8", and the view switches to it.
                Sprite[] sprites = new Sprite[8];
                string[] tnames = new string[sprites.Length];
                for (int i = 0; i < sprites.Length; i++)
                {
                    sprites[i] = ResManager.Instance.GetAsset("levels/level3/level3_banner2.xml", ResManager.AssetPath.StreamingAssets).sprites[choosName + "_" + (i + 1)];
                    tnames[i] = choosName + "_3_" + (i + 1);
                }
                scrollView2.setData(sprites, tnames);
                changeScrollView();
            }
            else {
                if (first)
                {
                    first = false;
                }
                // The painters work in screen coordinates. The painter and its coverage checker
                // use different offsets from the touch point, (30,30) and (40,40).
                position = Camera.main.WorldToScreenPoint(position);
                lipPainter.Drawing(position + new Vector3(30, 30), null, false);
                lipPainter.GetComponent<PaintCompleteChecker>().Drawing(position + new Vector3(40, 40), null);

                // Painting finishes once the checker's coverage passes 0.85. The swatches then
                // load the same way as in the painted branch.
                if (lipPainter.GetComponent<PaintCompleteChecker>().Progress > 0.85f)
                {
                    AudioManager.Instance.PlaySoundEffect("sounds/levels/level3/choose/3");
                    destroyMoveSprite();
                    lipDone = true;
                    first = true;
                    Sprite[] sprites = new Sprite[8];
                    string[] tnames = new string[sprites.Length];
                    for (int i = 0; i < sprites.Length; i++)
                    {
                        sprites[i] = ResManager.Instance.GetAsset("levels/level3/level3_banner2.xml", ResManager.AssetPath.StreamingAssets).sprites[choosName + "_" + (i + 1)];
                        tnames[i] = choosName + "_3_" + (i + 1);
                    }
                    scrollView2.setData(sprites, tnames);
                    changeScrollView();

                    // The painter is destroyed. lipDone sends every later lip drag to the swatch
                    // branch, so the painter is not touched again.
                    GameObject.Destroy(lipPainter.gameObject);
                }
            }
        }
        else if (choosName == "eyeshadow")
        {
            if (eyeshadowDone)
            {
                Sprite[] sprites = new Sprite[8];
                string[] tnames = new string[sprites.Length];
                for (int i = 0; i < sprites.Length; i++)
                {
                    sprites[i] = ResManager.Instance.GetAsset("levels/level3/level3_banner2.xml", ResManager.AssetPath.StreamingAssets).sprites[choosName + "_" + (i + 1)];
                    tnames[i] = choosName + "_3_" + (i + 1);
                }
                scrollView2.setData(sprites, tnames);
                changeScrollView();
            }
            else {
                if (first)
                {
                    first = false;
                }
                position = Camera.main.WorldToScreenPoint(position);
                // Eyeshadow strokes sit up and to the left of the touch point, unlike the lip
                // offsets.
                eyeshadowPainter.Drawing(position + new Vector3(-50, 60), null, false);
                eyeshadowPainter.GetComponent<PaintCompleteChecker>().Drawing(position + new Vector3(-50, 70), null);

                if (eyeshadowPainter.GetComponent<PaintCompleteChecker>().Progress > 0.85f)
                {
                    AudioManager.Instance.PlaySoundEffect("sounds/levels/level3/choose/10");
                    destroyMoveSprite();
                    eyeshadowDone = true;
                    first = true;
                    Sprite[] sprites = new Sprite[8];
                    string[] tnames = new string[sprites.Length];
                    for (int i = 0; i < sprites.Length; i++)
                    {
                        sprites[i] = ResManager.Instance.GetAsset("levels/level3/level3_banner2.xml", ResManager.AssetPath.StreamingAssets).sprites[choosName + "_" + (i + 1)];
                        tnames[i] = choosName + "_3_" + (i + 1);
                    }
                    scrollView2.setData(sprites, tnames);
                    changeScrollView();

                    GameObject.Destroy(eyeshadowPainter.gameObject);
                    // Level3Layer hides the eyeshadow slot at start. It becomes visible here so
                    // the chosen swatch can be seen.
                    elissa.skeleton.FindSlot("eyeshadow").a = 1;
                }
            }
        }
        else if (choosName == "fendi" || choosName == "xiumeidao" || choosName == "soap")
        {
            if (first)
            {
                first = false;
                // The brow tool zooms the scene in for the drag. BackScale undoes this on
                // completion or at drag end.
                if (choosName == "xiumeidao")
                    CollisionScale();
                if (choosName == "soap"&& soapIndex==1)
                {
                    // Runs only on the first soap drag, while the bar is still hidden. Items that
                    // are already off are recorded in cantUse so they stay off afterwards. All the
                    // others are locked so only item 1 is usable until the bubbles are towelled
                    // away.
                    if (!progressBar.enabled)
                    {
                        mask.showMaskGraphic = true;
                        progressBar.enabled = true;
                        foreach (ScrollViewItem item in scrollView1.getItems())
                        {
                            if (!item.isEnabled())
                            {
                                cantUse.Add(item);
                            }
                            else
                            {
                                item.setEnabled(false);
                            }
                        }
                        scrollView1.setItemEnabled(1, true);
                    }
                }
            }
            if (choosName == "xiumeidao")
            {
                elissa.skeleton.FindSlot("meimao").a -= 0.005f;
                if (elissa.skeleton.FindSlot("meimao").a <= 0)
                {
                    AudioManager.Instance.PlaySoundEffect("sounds/levels/level3/choose/9");
                    AudioManager.Instance.PlaySoundEffect("UI/magic");
                    showUGUIParticle("prefeb/smallParticle", GameObject.Find("Canvas/collisionLayer").transform, curCollider.transform.localPosition);
                    first = true;
                    elissa.skeleton.FindSlot("meimao").a = 0;
                    xiumeiDone = true;
                    // The zoom is restored before the collider is removed, because BackScale
                    // rescales curCollider.
                    BackScale();
                    destroyMoveSprite();
                    addDone();
                    removeCollider(curCollider);
                }
            }
            else if (choosName == "fendi")
            {
                // Fades twice as fast as the brow, so 100 calls take alpha from 1 to 0.
                elissa.skeleton.FindSlot("xiaci").a -= 0.01f;
                if (elissa.skeleton.FindSlot("xiaci").a <= 0)
                {
                    AudioManager.Instance.PlaySoundEffect("sounds/levels/level3/choose/1");
                    AudioManager.Instance.PlaySoundEffect("UI/magic");
                    showUGUIParticle("prefeb/smallParticle", GameObject.Find("Canvas/collisionLayer").transform, curCollider.transform.localPosition);
                    first = true;
                    elissa.skeleton.FindSlot("xiaci").a = 0;
                    xiaciDone = true;
                    destroyMoveSprite();
                    addDone();
                    removeCollider(curCollider);
                }
            }
            else if (choosName == "soap")
            {
                // bubbleIndex is never reset, so it counts calls across drags. Only every third
                // call (3, 6, 9, …) adds or removes a bubble, so 70 bubbles need 210 calls.
                bubbleIndex++;
                if (bubbleIndex % 3 == 0)
                {
                    if (soapIndex == 1)
                        AddBubble(position, GameObject.Find("GameLayer/content/bubbleLayer").transform);
                    else if (soapIndex == 2)
                        RemoveBubble(position, 5);
                }
            }
        }
        else
        {
            // Any other name, which means the clothing page, gets five option sprites instead of
            // eight.
            int optionCount = 5;
            Sprite[] sprites = new Sprite[optionCount];
            string[] tnames = new string[sprites.Length];
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i] = ResManager.Instance.GetAsset("levels/level3/level3_banner2.xml", ResManager.AssetPath.StreamingAssets).sprites[choosName + "_" + (i + 1)];
                tnames[i] = choosName + "_3_" + (i + 1);
            }
            scrollView2.setData(sprites, tnames);
            changeScrollView();

        }
    }

    /// <summary>
    /// Zooms the content to 2.5 over 0.5 s with a relative move of (-1,-2). The collider is scaled
    /// to match so its hit area follows the zoomed picture.
    /// </summary>
    void CollisionScale()
    {
        content.DOBlendableLocalMoveBy(new Vector3(-1, -2), 0.5f);
        content.DOScale(new Vector3(2.5f, 2.5f, 1f), 0.5f);
        curCollider.transform.localScale = new Vector3(2.5f, 2.5f, 1f);
    }

    /// <summary>
    /// Returns to a fixed position and scale 2 rather than reversing the relative move in
    /// CollisionScale.
    /// </summary>
    void BackScale()
    {
        content.DOLocalMove(new Vector3(-1.3f, -5.58f), 0.5f);
        content.DOScale(new Vector3(2f, 2f, 1f), 0.5f);
        curCollider.transform.localScale = new Vector3(2f, 2f, 1f);
    }

    protected override void onBackClicked()
    {
        base.onBackClicked();

    }

    /// <summary>
    /// Re-arms first for tools that are not finished. The brow also zooms back out. The soap loop
    /// stops at every drag end, finished or not, and getSprite restarts it.
    /// </summary>
    protected override void OnDragEnd()
    {
        if (choosName == "lip")
        {
            if (!lipDone)
            {
                first = true;
            }
        }
        else if (choosName == "eyeshadow")
        {
            if (!eyeshadowDone)
            {
                first = true;
            }
        }
        else if (choosName == "xiumeidao")
        {
            if (!xiumeiDone)
            {
                first = true;
                BackScale();
            }
        }
        else if (choosName == "fendi")
        {
            if (!xiaciDone)
            {
                first = true;
            }
        }
        else if (choosName == "soap")
        {
            if (!soapDone)
            {
                first = true;
            }
            AudioManager.Instance.StopMusicByGUID(soundGuid);
        }
    }

    int page = 1;
    /// <summary>
    /// allDone is reset so page two counts its own items from zero. The next button stays hidden
    /// until addDone shows it again.
    /// </summary>
    public override void onNextClicked()
    {
        setNextVisibled(false);
        allDone = 0;
        if (page == 1)
        {
            page++;
            // Hides scrollView1 when it sits to the right of scrollView2, and scrollView2
            // otherwise.
            if (scrollView1.transform.position.x > scrollView2.transform.position.x)
                hideFirstScrollView();
            else
                hideSecondScrollView();
            StartCoroutine(ChangeItem());
        }
        else
        {
            base.onNextClicked();
        }
    }

    int allDone;
    /// <summary>
    /// Adds a "done" check mark to the scrollView1 item named choosName and counts it.
    /// </summary>
    void addDone()
    {
        // itemImage stays null if no first-list item has the name choosName, and the Find call below
        // would then throw.
        Image itemImage = null;
        foreach (ScrollViewItem item in scrollView1.getItems())
        {
            if (item.name == choosName)
            {
                itemImage = item.GetComponent<Image>();
            }
        }
        // The "done" child guards against double counting. Picking another swatch for an
        // already-marked item adds nothing to allDone.
        if (!itemImage.transform.Find("done"))
        {
            allDone++;
            GameObject doneMark = new GameObject();
            doneMark.name = "done";
            Image image = doneMark.AddComponent<Image>();
            // The mark's sprite is built from the texture, pivoted at its centre, and placed at
            // (30,-30) inside the item.
            Texture2D texture = Resources.Load<Texture2D>("levels/gougou");
            Sprite spr = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            image.sprite = spr;
            image.SetNativeSize();
            image.transform.SetParent(itemImage.transform);
            image.transform.localScale = Vector3.one;
            image.transform.localPosition = new Vector2(30, -30);
            // With the five clothing items, the next button appears when the fifth distinct item
            // is marked.
            if (allDone == scrollView1.getItems().Count)
            {
                setNextVisibled(true);
            }

        }
    }

    /// <summary>
    /// Clears the back action, waits 0.5 s, then fills scrollView1 with the five clothing
    /// categories from banner1 and shows it.
    /// </summary>
    IEnumerator ChangeItem()
    {
        setBack(null);

        yield return new WaitForSeconds(0.5f);
        string[] names = new string[] { "hair", "glass", "top", "bottom", "shoes" };
        Sprite[] sprites = new Sprite[5];
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i] = ResManager.Instance.GetAsset("levels/level3/level3_banner1.xml", ResManager.AssetPath.StreamingAssets).sprites[names[i]];
        }
        scrollView1.setData(sprites, names);
        showFirstScrollView();

        isFirstShow = true;
        ModuleManager.Instance.EnterModule("salon2.0_core_dressup", false);
    }

    int bubbleIndex;
    List<Transform> m_Bubbles = new List<Transform>();
    /// <summary>
    /// Spawns one bubble at the touch point, up to a cap of 70.
    /// </summary>
    void AddBubble(Vector3 worldPos, Transform parent)
    {
        if (m_Bubbles.Count >= 70)
        {
            return;
        }
        Transform prefab = Resources.Load<Transform>("prefeb/MakeBubble");
        Transform bubble = Instantiate(prefab);
        bubble.SetParent(parent);
        // Each bubble grows to 0.5–0.6 of the prefab's scale over 0.25 s.
        Vector3 locScale = prefab.localScale * Random.Range(0.5f, 0.6f);
        bubble.DOScale(locScale, 0.25f);
        bubble.position = worldPos;
        // Depth is forced to z = 0 whatever worldPos carried.
        bubble.position = new Vector3(bubble.position.x, bubble.position.y, 0);    
        // The bar moves 4 units right per bubble, so 70 bubbles move it 280 units.
        progressBar.transform.localPosition += new Vector3(4, 0f);
        m_Bubbles.Add(bubble);
        // At 70 bubbles the phase switches to the towel. soapIndex 2 makes getSprite return
        // "tower", and first re-arms the drag.
        if (m_Bubbles.Count >= 70)
        {
            Sprite spr = ResManager.Instance.GetAsset("levels/level3/level3_banner1.xml", ResManager.AssetPath.StreamingAssets).sprites["maojin"];
            scrollView1.setData(spr,1,string.Empty);
            // The bar is reset to -285. The 70 removals then move it back to -5 (-285 + 70 × 4).
            progressBar.transform.localPosition = new Vector3(-285, 0f);
            // The "zang" slot is hidden as soon as the bubble phase ends.
            elissa.skeleton.FindSlot("zang").a = 0;
            AudioManager.Instance.StopMusicByGUID(soundGuid);
            destroyMoveSprite();
            soapIndex = 2;
            first = true;
        }
    }

    /// <summary>
    /// Each call deletes the newest bubble. When none remain, the soap tool is completed.
    /// </summary>
    void RemoveBubble(Vector3 pos, float radius)
    {
        if (m_Bubbles.Count > 0)
        {
            DestroyImmediate(bubbles[bubbles.Count - 1].gameObject);
            bubbles.RemoveAt(bubbles.Count - 1);
            progressBar.transform.localPosition+=new Vector3(4,0f);
        }
        else {
            progressBar.enabled = false;
            mask.showMaskGraphic = false;
            AudioManager.Instance.StopMusicByGUID(soundGuid);
            AudioManager.Instance.PlaySoundEffect("sounds/levels/level3/choose/7");
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            showUGUIParticle("prefeb/smallParticle", GameObject.Find("Canvas/collisionLayer").transform, curCollider.transform.localPosition);
            soapDone = true;
            destroyMoveSprite();
            addDone();
            removeCollider(curCollider);
            // Order matters here: all items are enabled first, then those recorded in cantUse are
            // disabled again, then item 1 is disabled.
            foreach (ScrollViewItem item in scrollView1.getItems())
            {
                item.setEnabled(true);
            }
            foreach (ScrollViewItem item in cantUse)
            {
                item.setEnabled(false);
            }
            scrollView1.setItemEnabled(1, false);
        }
    }

    /// <summary>
    /// Bubble fill as a fraction of the 70 cap. For example, 35 bubbles give 0.5.
    /// </summary>
    public float progress
    {
        get
        {
            return 1f * m_Bubbles.Count / 70;
        }
    }
    public List<Transform> bubbles
    {
        get
        {
            return m_Bubbles;
        }
    }

    /// <summary>
    /// Filled on the first soap drag with items that were already disabled, so they can be restored
    /// to that state.
    /// </summary>
    List<ScrollViewItem> cantUse = new List<ScrollViewItem>();
    /// <summary>
    /// Guid of the looping music started in getSprite. OnDragEnd, AddBubble and RemoveBubble stop
    /// it.
    /// </summary>
    string soundGuid = string.Empty;
}
