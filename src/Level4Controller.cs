/*
 * Runs a dress-up level. Items are dragged from the first scroll view onto trigger colliders, and
 * the dragged item's name in choosName picks a branch in onSpriteEnterRect. A branch may swap
 * Spine slot textures, play a looping tool tween, or open a mini-game prefab. Each finishing path
 * (a coroutine, tween callback or mini-game close) ends with setBack, removeCollider, addDone and
 * showFirstScrollView. curCollider is set on every drop and read later by those delayed paths.
 * addDone puts a check mark on the matching item and shows the Next button once every item carries
 * one.
 */
using Common;
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUIParticle;
using UnityEngine.UI;

public class Level4Controller : LevelController
{
    public SpriteRenderer smoke;
    public SpriteRenderer flower;

    public SkeletonAnimation thomas;
    Slot top;
    Slot shoes;
    Slot hair;
    Slot beard;
    Slot hand;
    /// <summary>
    /// Set on each drop and read later by coroutines and callbacks, which act on whatever collider
    /// was dropped on most recently.
    /// </summary>
    Collider2D curCollider = null;

    /// <summary>
    /// Counts items that received a check mark; addDone compares it with the item count of
    /// scrollView1.
    /// </summary>
    int allDone = 0;
    /// <summary>
    /// GUID returned by PlayMusic for the fragrance sound, kept so the fade callback can stop
    /// exactly that track.
    /// </summary>
    string soundName = string.Empty;
    protected override void Start()
    {
        base.Start();
        // The first view only hands out items by dragging, while the second is clicked and
        // scrolled.
        scrollView1.canDrag = true;
        scrollView1.canClick = false;
        scrollView1.canScroll = false;

        scrollView2.canDrag = false;
        scrollView2.canClick = true;
        scrollView2.canScroll = true;

        // Slots are cached once here so the drop branches and coroutines can change their alpha or
        // attachment directly.
        top = thomas.skeleton.FindSlot("t/top_1");
        shoes = thomas.skeleton.FindSlot("t/shoes_1");
        hair = thomas.skeleton.FindSlot("t/hair");
        beard = thomas.skeleton.FindSlot("t/beard3");
        hand = thomas.skeleton.FindSlot("t/hand3");
        // The second top slot starts hidden and is revealed only when the top item is dropped.
        thomas.skeleton.FindSlot("t/top2").a = 0;

        CreateAttachmentByTexture(beard, "levels/level4/thomas/beard1");
    }

    protected override void OnLoadedComplete()
    {
        base.OnLoadedComplete();

        CreateAttachmentByTexture(hair, "levels/level4/thomas/hair1");
    }

    protected override Sprite getSprite(int index)
    {
        // The sprite is looked up by the chosen item's name, so index is used only by the base
        // fallback when this lookup yields no sprite.
        Sprite sp = ResManager.Instance.GetAsset("levels/level4/level4_use.xml", ResManager.AssetPath.StreamingAssets).sprites[choosName];
        if (sp)
        {
            return sp;
        }
        return base.getSprite(index);

    }

    protected override void onSpriteEnterRect(Collider2D collider, Vector3 position)
    {
        curCollider = collider;
        // Flower opens a mini-game, and OnFlowerGameCloced decides completion when the game
        // closes.
        if (choosName == "flower")
        {
            setScale(curCollider);
            hideFirstScrollView();

            FlowerGame flowerGame = Resources.Load<FlowerGame>("prefeb/FlowerGame");
            flowerGame = GameObject.Instantiate(flowerGame);
            flowerGame.transform.SetParent(canvas);
            flowerGame.transform.localScale = Vector3.one;
            flowerGame.closeAction = OnFlowerGameCloced;
        }
        else if (choosName == "top")
        {
            AudioManager.Instance.PlaySoundEffect("sounds/levels/level4/choose/top");
            // Top completes at once with no tool animation: the second top slot is shown, the
            // first hidden, and shoes and hand textures swapped.
            thomas.skeleton.FindSlot("t/top2").a = 1;
            top.a = 0f;

            CreateAttachmentByTexture(shoes, "levels/level4/thomas/shoes_2");
            CreateAttachmentByTexture(hand, "levels/level4/thomas/hand3_2");
            showUGUIParticle("prefeb/dressParticle", canvas, new Vector3(50f, 10f, 0f));

            addDone();
            removeCollider(curCollider);
        }
        else if (choosName == "dryer")
        {
            setScale(curCollider);
            hideFirstScrollView();

            Image machine = createImage(choosName);
            AudioManager.Instance.PlaySoundEffect("sounds/levels/level4/hair");
            // The dryer image is placed left of and below the target, then bobs 0.5 up and 0.5
            // down, half a second each. SetLoops on the returned sequence repeats both steps until
            // the image is destroyed.
            machine.transform.position = curCollider.transform.position + new Vector3(-2.8f, -1f);
            Sequence sequence = DOTween.Sequence();
            sequence.Append(machine.transform.DOBlendableMoveBy(new Vector3(0f, 0.5f), 0.5f));
            sequence.Append(machine.transform.DOBlendableMoveBy(new Vector3(0f, -0.5f), 0.5f)).SetLoops(-1);
            sequence.Play();

            // A z scale of -1 mirrors the wind particle under the dryer image.
            ParticleSystem particle = showUnityParticle("prefeb/wind", machine.transform, new Vector3(100f, 100f, 0f));
            particle.transform.localScale = new Vector3(1f, 1f, -1f);
            StartCoroutine(onHairDone(machine));
        }
        else if (choosName == "clipper")
        {
            AudioManager.Instance.PlaySoundEffect("sounds/levels/level4/elec");
            setScale(curCollider);
            hideFirstScrollView();

            Image machine = createImage(choosName);
            machine.transform.position = curCollider.transform.position + new Vector3(-0.1f, -0.9f);
            Sequence sequence = DOTween.Sequence();
            sequence.Append(machine.transform.DOBlendableMoveBy(new Vector3(-0.5f, 0f), 0.5f));
            sequence.Append(machine.transform.DOBlendableMoveBy(new Vector3(0.5f, 0f), 0.5f)).SetLoops(-1);
            sequence.Play();

            StartCoroutine(onBeardDone(machine));
        }
        else if (choosName == "fragrance")
        {
            smoke.enabled = true;
            setScale(curCollider);
            hideFirstScrollView();
            Image machine = createImage(choosName);
            // The fragrance bottle sits right of the target, and its child image shakes 0.1 units
            // every 0.1 s while the smoke fades.
            machine.transform.position = curCollider.transform.position + new Vector3(2f, 0.2f);
            Image normal = createImage("fragrance_u", machine.transform);
            normal.transform.localPosition = new Vector3(-60f, -30f);

            Sequence sequence = DOTween.Sequence();
            sequence.Append(normal.transform.DOBlendableMoveBy(new Vector3(-0.1f, 0f), 0.1f));
            sequence.Append(normal.transform.DOBlendableMoveBy(new Vector3(0.1f, 0f), 0.1f)).SetLoops(-1);
            sequence.Play();

            soundName = AudioManager.Instance.PlayMusic("sounds/levels/level6/brash1");
            // The smoke fade sets the length of this step: after 3 seconds the callback stops the
            // music and runs the same finishing steps as the other tools.
            smoke.DOFade(0f, 3.0f).OnComplete(() =>
            {
                AudioManager.Instance.StopMusicByGUID(soundName);
                AudioManager.Instance.PlaySoundEffect("sounds/levels/level4/choose/fresh");
                AudioManager.Instance.PlaySoundEffect("UI/magic");
                showUGUIParticle("prefeb/smallParticle", GameObject.Find("Canvas/collisionLayer").transform, curCollider.transform.localPosition);
                Destroy(machine.gameObject);

                setBack(curCollider);
                removeCollider(curCollider);
                addDone();
                showFirstScrollView();
            });
        }
    }

    /// <summary>
    /// Steps the hair through hair2 and hair3 every 2.5 s, then finishes after 1 s more, for 6 s in
    /// all while the dryer bobs.
    /// </summary>
    IEnumerator onHairDone(Image machine)
    {
        for (int i = 0; i < 2; i++)
        {
            yield return new WaitForSeconds(2.5f);
            CreateAttachmentByTexture(hair, "levels/level4/thomas/hair" + (i + 2));
        }
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect("sounds/levels/level4/choose/dryer");
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        showUGUIParticle("prefeb/smallParticle", GameObject.Find("Canvas/collisionLayer").transform, curCollider.transform.localPosition);
        setBack(curCollider);
        removeCollider(curCollider);
        addDone();
        Destroy(machine.gameObject);
        showFirstScrollView();
    }

    /// <summary>
    /// Same timing pattern as onHairDone but faster: beard2 at 1.5 s, beard3 at 3 s, then the beard
    /// slot is hidden at 4 s.
    /// </summary>
    IEnumerator onBeardDone(Image machine)
    {
        for (int i = 0; i < 2; i++)
        {
            yield return new WaitForSeconds(1.5f);
            CreateAttachmentByTexture(beard, "levels/level4/thomas/beard" + (i + 2));
        }
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect("sounds/levels/level4/choose/clipper");
        beard.a = 0f;
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        showUGUIParticle("prefeb/smallParticle", GameObject.Find("Canvas/collisionLayer").transform, curCollider.transform.localPosition);
        setBack(curCollider);
        removeCollider(curCollider);
        addDone();
        Destroy(machine.gameObject);
        showFirstScrollView();
    }

    /// <summary>
    /// Builds a UI image from the shared prefab with a named sprite from the level atlas. It goes
    /// under parent if one is given, otherwise under canvas.
    /// </summary>
    Image createImage(string name, Transform parent = null)
    {
        Image image = Resources.Load<Image>("prefeb/normalImage");
        image = GameObject.Instantiate(image);
        image.sprite = ResManager.Instance.GetAsset("levels/level4/level4_use.xml", ResManager.AssetPath.StreamingAssets).sprites[name];
        if (parent)
        {
            image.transform.SetParent(parent);
        }
        else
        {
            image.transform.SetParent(canvas);
        }
        // Scale is reset after reparenting so the image shows at its native pixel size in its new
        // parent.
        image.transform.localScale = Vector3.one;
        image.SetNativeSize();

        return image;
    }

    /// <summary>
    /// setBack and showFirstScrollView run whether or not the game was won. Only a win removes the
    /// collider, so after a loss the flower can be dropped again.
    /// </summary>
    void OnFlowerGameCloced(bool isDone)
    {
        showFirstScrollView();
        setBack(curCollider);
        if (isDone)
        {
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            AudioManager.Instance.PlaySoundEffect("sounds/levels/level4/choose/flower");
            showUGUIParticle("prefeb/smallParticle", GameObject.Find("Canvas/collisionLayer").transform, curCollider.transform.localPosition);
            removeCollider(curCollider);
            flower.enabled = true;
            addDone();
        }
    }
    void addDone()
    {
        Image item = null;
        // Without a break the last item whose name matches choosName is taken.
        foreach (ScrollViewItem viewItem in scrollView1.getItems())
        {
            if (viewItem.name == choosName)
            {
                item = viewItem.GetComponent<Image>();
            }
        }
        // The check for a "done" child keeps a repeated completion of the same item from adding a
        // second mark or counting twice.
        if (!item.transform.Find("done"))
        {
            allDone++;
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
            // For example, with five items in the view, Next appears when the fifth distinct item
            // is marked.
            if (allDone == scrollView1.getItems().Count)
            {

                setNextVisibled(true);
            }
        }
    }
}
