/*
 * Runs a chair-repair popup. Five large pieces fly onto five small slots and are swapped for the
 * small images, then the player drags each small piece. Each time a tool enters the target, the
 * last-dragged piece gets its large image back with a spin. After five such events the chair image
 * replaces the shadow, and the popup closes and reports success through closeAction.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Spine.Unity;

public class ChairGame : BasePopManager
{
    public Image shadow;
    public Image chair;
    private Transform[] big = new Transform[5];

    private Transform[] small = new Transform[5];
    private bool isDone = false;


    private int doneCount = 0;

    /// <summary>
    /// Zero-based index of the piece picked up last; OnBeginDragAction sets it and onToolEnterRect
    /// reads it.
    /// </summary>
    private int index = 0;
    public Action<bool> closeAction;

    protected override void AfterAnimation()
    {
        StartCoroutine(Init());
    }
    private IEnumerator Init()
    {
        for (int i = 0; i < 5; ++i)
        {
            big[i] = transform.Find("content/big" + (i + 1));

            small[i] = transform.Find("content/small" + (i + 1));
            small[i].GetComponent<UGUIDrag>().OnBeginDragAction += OnBeginDragAction;
        }

        yield return new WaitForSeconds(1.5f);

        AudioManager.Instance.PlaySoundEffect("sounds/levels/cracking");


        // The big pieces are tweened onto the small ones for the cracking effect, then hidden and
        // snapped back to these saved positions so they can reappear in place later.
        Vector3[] oldPossition = new Vector3[5];
        for (int i = 0; i < 5; ++i)
        {
            oldPossition[i] = big[i].position;
            big[i].DOMove(small[i].position, 0.5f);
        }

        yield return new WaitForSeconds(0.51f);


        for (int i = 0; i < 5; ++i)
        {
            big[i].GetComponent<Image>().enabled = false;
            small[i].GetComponent<Image>().enabled = true;
            big[i].position = oldPossition[i];

        }
    }

    private void OnBeginDragAction(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        string name = drag.name;
        // Uses the last character of the name, so "small3" gives index 2; this only works with
        // one-digit suffixes.
        index = int.Parse(name.Substring(name.Length - 1))-1;
    }

    protected override void BeforeCloseAction()
    {
        for (int i = 0; i < 5; ++i)
        {
            big[i].GetComponent<Image>().enabled = false;

        }
    }

    protected override void OnCloseAction()
    {
        if (closeAction != null)
        {
            closeAction(isDone);
        }
    }


    public void judge()
    {
        ++doneCount;
        // Every call counts, and the game finishes on the fifth. Disabling the close button stops
        // the player from closing during the delay before the popup closes itself.
        if (doneCount==5)
        {
            isDone = true;
            this.closeBtn.enabled = false;
            StartCoroutine(DelayClose());
        }
    }


    IEnumerator DelayClose()
    {
        yield return new WaitForSeconds(1);

        for (int i = 0; i < 5; ++i)
        {
            big[i].GetComponent<Image>().enabled = false;

        }
        shadow.enabled = false;
        chair.enabled = true;


        yield return new WaitForSeconds(0.5f);
        this.close();
    }

    public void onToolEnterRect()
    {
        small[index].GetComponent<Image>().enabled = false;
        big[index].GetComponent<Image>().enabled = true;
        big[index].transform.DOLocalRotate(new Vector3(0, 0, 360), 0.3f,RotateMode.FastBeyond360);

        judge();
    }
}
