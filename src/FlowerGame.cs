/*
 * Runs a five-piece popup minigame. After the opening animation, five large pieces slide onto five
 * small slots and are swapped for the small images. Each time a dragged tool reaches the target,
 * the last-grabbed slot turns back into its spinning large piece. A drag start records which slot
 * is active, onToolEnterRect reveals it and counts it through judge, and the fifth count lets
 * DelayClose show the flower, close the popup and pass isDone to closeAction.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class FlowerGame : BasePopManager {

    public Image shadow;
    public Image flower;

    public Action<bool> closeAction = null;

    private Transform[] big = new Transform[5];
    private Transform[] small = new Transform[5];
    private bool isDone = false;

    private int doneCount = 0;

    private int index = 0;

    protected override void AfterAnimation()
    {
        StartCoroutine(Init());
    }

    IEnumerator Init() {
        for (int i=0; i < 5; i++) {
            // Children content/big1..big5 and content/small1..small5 are expected to exist, paired
            // by the same digit.
            big[i] = transform.Find("content/big"+(i+1));
            small[i] = transform.Find("content/small"+(i+1));
            small[i].GetComponent<UGUIDrag>().OnBeginDragAction += OnBeginDragAction;
        }

        yield return new WaitForSeconds(1.5f);

        AudioManager.Instance.PlaySoundEffect("sounds/levels/cracking", 1, 0, true);

        // Start positions are saved so each big piece can be put back in place after its slide,
        // ready to reappear there later.
        Vector3[] oldPossition = new Vector3[5];
        for (int i=0; i < 5; i++)
        {
            oldPossition[i] = big[i].position;
            big[i].DOMove(small[i].position,0.5f);
        }

        // Waits just past the 0.5 s tween so the image swap happens after the pieces land.
        yield return  new WaitForSeconds(0.51f);

        for (int i = 0; i < 5; i++)
        {
            big[i].GetComponent<Image>().enabled = false;
            small[i].GetComponent<Image>().enabled = true;
            big[i].position = oldPossition[i];
        }
    }

    void OnBeginDragAction(UGUIDrag drag, PointerEventData data)
    {
        string name = drag.name;
        // Only the last character is parsed, so names must end in a digit from 1 to 5; "small3"
        // gives index 2.
        index = int.Parse(name.Substring(name.Length-1))-1;
    }

    protected override void BeforeCloseAction()
    {
        for (var i=0; i < 5; i++)
        {
            big[i].GetComponent<Image>().enabled = false;
        }
    }

    protected override void OnCloseAction()
    {
        if (closeAction!=null)
        {
            closeAction(isDone);
        }
    }

    public void judge()
    {
        // Every call adds one, so the fifth call ends the game; disabling closeBtn keeps the popup
        // open until DelayClose calls close.
        doneCount++;
        if (doneCount == 5)
        {
            isDone = true;
            closeBtn.enabled = false;
            StartCoroutine(DelayClose());
        }
    }

    private IEnumerator DelayClose()
    {
        yield return  new WaitForSeconds(0.8f);
        for (var i = 0; i < 5; i++)
        {
            big[i].GetComponent<Image>().enabled = false;
        }
        shadow.enabled = false;
        flower.enabled = true;
        yield return  new WaitForSeconds(0.5f);
        close();
    }

    public void onToolEnterRect()
    {
        small[index].GetComponent<Image>().enabled = false;
        big[index].GetComponent<Image>().enabled = true;
        big[index].transform.DOLocalRotate(new Vector3(0, 0, 360), 0.3f, RotateMode.FastBeyond360);
        judge();
    }
}
