/*
 * Runs the potion level, where three draggable cups are poured into a jar in any order. Each pour
 * disables dragging, plays that cup's Spine pour animation, and cupDone re-enables dragging, so
 * only one pour runs at a time. After the last pour a stir animation loops for 3 s, then a
 * pour-out animation plays, level progress advances and "jump2End" is posted a second later.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Level1Controller : LevelController
{
    public Transform[] cups;
    public Transform jar;

    /// <summary>
    /// Cups not yet poured; its count decides when the jar hides and when mixing starts.
    /// </summary>
    List<Transform> cupList = new List<Transform>();
    Collider2D curCollider;
    /// <summary>
    /// Grows by one per pour, so each new water animation draws above earlier ones, giving sorting
    /// orders 2, 3 and 4.
    /// </summary>
    int orderIndex = 1;
    public SkeletonAnimation[] waters;
    public SkeletonAnimation stir;
    public SkeletonAnimation putOut;
    /// <summary>
    /// Index of the cup being poured, read by cupDone once its animation ends.
    /// </summary>
    int indexCup;

    protected override void Start()
    {
        base.Start();
        setNextVisibled(false);
        foreach (var cup in cups)
        {
            cupList.Add(cup);
            cup.GetComponent<UGUIDrag>().OnBeginDragAction += preDrag;
        }
        if (cameraBtn != null)
        {
            cameraBtn.gameObject.SetActive(false);
        }
        AudioManager.Instance.PlaySoundEffect("sounds/levels/level1/put");
    }

    void preDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData fata)
    {
        // Moves the dragged cup to sibling position 8 so it renders over siblings placed before
        // it.
        drag.transform.SetSiblingIndex(8);
    }

    void setAllEnable(bool isEnabled)
    {
        foreach (var cup in cupList)
        {
            cup.GetComponent<UGUIDrag>().enabled = isEnabled;
        }
    }

    void pourIn(int i)
    {
        AudioManager.Instance.PlaySoundEffect("sounds/levels/level1/" + (i + 1));
        StartCoroutine(playPour1Sound());
        // The count is still 3 only on the first pour, since removal happens next, so the jar
        // hides once.
        if (cupList.Count == 3)
        {
            jar.gameObject.SetActive(false);
        }
        cupList.Remove(cups[i]);
        setAllEnable(false);
        indexCup = i;
        waters[i].gameObject.SetActive(true);
        waters[i].GetComponent<MeshRenderer>().sortingOrder = orderIndex += 1;
        // The collider the cup is touching is removed through removeCollider before the cup itself
        // is destroyed.
        curCollider = cups[i].GetComponent<CollisionTriggerTool>().currentCollider;
        removeCollider(curCollider);
        Destroy(cups[i].gameObject);
        Spine.Slot cupSlot = waters[i].skeleton.FindSlot("1/1");
        // Makes the cup and water slots fully opaque for the pour; cupDone fades the cup slot back
        // to 0 afterwards.
        if (cupSlot != null)
        {
            cupSlot.a = 1;
        }
        Spine.Slot waterSlot = waters[i].skeleton.FindSlot("1/water1");
        if (waterSlot != null)
        {
            waterSlot.a = 1;
        }
        waters[i].AnimationState.SetAnimation(0, "药水倒入", false).Complete += cupDone;
    }

    void cupDone(Spine.TrackEntry trackEntry)
    {
        Spine.Slot cupSlot = waters[indexCup].skeleton.FindSlot("1/1");
        if (cupSlot != null)
        {
            cupSlot.a = 0;
        }
        // Zero remaining cups means all three are poured, so the water animations hide and mixing
        // starts; otherwise dragging resumes.
        if (cupList.Count == 0)
        {
            foreach (var item in waters)
            {
                item.gameObject.SetActive(false);
            }
            showUGUIParticle("prefeb/dressParticle", canvas, Vector3.zero);
            stir.gameObject.SetActive(true);
            stirTrack = stir.AnimationState.SetAnimation(0, "jiaoban", true);
            AudioManager.Instance.PlaySoundEffect("sounds/levels/level1/stir");
            AudioManager.Instance.PlaySoundEffect("sounds/levels/level1/mix");
            StartCoroutine(stirEnd());
        }
        else
        {
            setAllEnable(true);
        }
    }

    TrackEntry stirTrack;
    IEnumerator stirEnd()
    {
        yield return new WaitForSeconds(3);
        // Turning the loop off lets the current stir cycle finish and fire Complete, which hides
        // the spoon, slides the stir animation 1 unit left over 0.5 s and swaps in the pour-out
        // animation.
        stirTrack.Loop = false;
        stirTrack.Complete += delegate
        {
            stir.skeleton.FindSlot("spoon").a = 0;
            stir.transform.DOBlendableLocalMoveBy(new Vector2(-1, 0), 0.5f, false).OnComplete(() =>
            {
                StartCoroutine(playPour2Sound());
                putOut.gameObject.SetActive(true);
                stir.gameObject.SetActive(false);
                putOut.AnimationState.SetAnimation(0, "jiaoban", false).Complete += putWaterOut;
            });
        };
    }

    IEnumerator playPour2Sound()
    {
        yield return new WaitForSeconds(1.1f);
        AudioManager.Instance.PlaySoundEffect("sounds/levels/level1/pour2");
    }
    IEnumerator playPour1Sound()
    {
        yield return new WaitForSeconds(0.3f);
        AudioManager.Instance.PlaySoundEffect("sounds/levels/level1/pour1");
    }
    void putWaterOut(Spine.TrackEntry trackEntry)
    {
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        AudioManager.Instance.PlaySoundEffect("sounds/levels/level1/thank");
        putOut.skeleton.FindSlot("spoon").a = 0;
        // Advances the level count and re-evaluates map locks before waiting 1 s to post
        // "jump2End".
        AppConfigs.levelCount++;
        AppConfigs.judgeMapLock();
        StartCoroutine(Jump2Next());
    }
    IEnumerator Jump2Next()
    {
        yield return new WaitForSeconds(1);
        SingleTon<NotificationCenter>.Instance.postNotificationEvent("jump2End");
    }

    /// <summary>
    /// Each entry point pours the cup at its index, 0 to 2.
    /// </summary>
    public void onFirstCupIn()
    {
        pourIn(0);
    }

    public void onSecondCupIn()
    {
        pourIn(1);
    }

    public void onThirdCupIn()
    {
        pourIn(2);
    }
}
