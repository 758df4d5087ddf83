/*
 * Runs a flamingo-inflating popup. Once the small pump is dragged onto its target, it becomes a
 * large clickable pump with a nudging arrow hint. Each click plays two pump strokes and swaps in
 * the next flamingo sprite. The click handler is removed during the strokes and added back
 * afterwards, so clicks cannot overlap. After the second inflation the popup closes and reports
 * success through closeAction.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.EventSystems;

public class FlamingoGame : BasePopManager
{
    public Image big;
    public Image small;
    public Image flamingo;
    public Transform arrow;
    /// <summary>
    /// Number of finished inflations; the game ends at 2.
    /// </summary>
    private int total = 0;
    private bool isDone = false;

    private EventTriggerListener listener;

    public Action<bool> closeAction;

    protected override void AfterAnimation()
    {
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        yield return new WaitForSeconds(1.5f);
        Sequence seq = DOTween.Sequence();
        seq.Append(arrow.DOBlendableLocalMoveBy(new Vector2(-10, 0), 0.3f));
        // Moves the arrow 10 units left and then back, 0.3 s each way, repeating forever.
        seq.Append(arrow.DOBlendableLocalMoveBy(new Vector2(10, 0), 0.3f)).SetLoops(-1);
        seq.Play();
    }

    protected override void OnCloseAction()
    {
        if (closeAction != null)
        {
            closeAction(isDone);
        }
    }


    IEnumerator DelayClose()
    {
        yield return new WaitForSeconds(1);
        this.close();
    }
    public void onSpriteEnterRect()
    {
        small.gameObject.SetActive(false);
        big.enabled = true;
        arrow.GetComponent<Image>().enabled = true;

        listener = EventTriggerListener.Get(big.gameObject);
        listener.OnClick += OnAirgunClicked;
    }

    private void OnAirgunClicked(GameObject go, PointerEventData eventData)
    {
        arrow.GetComponent<Image>().enabled = false;
        // Unsubscribing here blocks further clicks until PutAirIn adds the handler again.
        listener.OnClick -= OnAirgunClicked;
        StartCoroutine(PutAirIn());

    }

    private IEnumerator PutAirIn()
    {
       
        ++total;
        big.sprite = ResManager.Instance.GetAsset("levels/level5/swimring_game.xml").sprites["pump2_u"];
        yield return new WaitForSeconds(0.5f);

            AudioManager.Instance.PlaySoundEffect("sounds/levels/level5/airgun");
        big.sprite = ResManager.Instance.GetAsset("levels/level5/swimring_game.xml").sprites["pump1_u"];

        yield return new WaitForSeconds(0.5f);


        big.sprite = ResManager.Instance.GetAsset("levels/level5/swimring_game.xml").sprites["pump2_u"];
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("sounds/levels/level5/airgun");

        big.sprite = ResManager.Instance.GetAsset("levels/level5/swimring_game.xml").sprites["pump1_u"];

        // The sprite index runs one ahead of total, so the first inflation shows flamingo2 and the
        // second shows flamingo3.
        flamingo.sprite = ResManager.Instance.GetAsset("levels/level5/swimring_game.xml").sprites["flamingo" + (total + 1)];
        if (total == 2)
        {
            isDone = true;
            big.enabled = false;
            StartCoroutine(DelayClose());
        }
        else
        {
            arrow.GetComponent<Image>().enabled = true;
            listener.OnClick += OnAirgunClicked;
        }
    }
}
