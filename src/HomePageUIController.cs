/*
 * Animates the home screen and handles its buttons. The logo drops in, plays its sound, then bobs
 * forever; the play button scales in after 1 s and then pulses forever. A play click blocks input
 * with an intercept layer, plays a particle and, 1.5 s later, unblocks and posts "OnPlayClicked".
 * Escape opens a quit confirmation.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;


public class HomePageUIController : MonoBehaviour
{
    public Transform playBtn;
    Particle2DUGUI playParticle;
    public Transform logo;
    public AudioSource sound;
    void Start()
    {
        playParticle = playBtn.GetComponentInChildren<Particle2DUGUI>();
        // Drops the logo 250 units over 0.5 s, then plays the sound and starts the bob.
        logo.DOBlendableLocalMoveBy(new Vector2(0, -250), 0.5f, false).OnComplete(() =>
        {
            sound.Play();
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(logo.DOBlendableLocalMoveBy(new Vector2(0, -10), 2f, false));
            // SetLoops acts on the whole sequence, so each 4 s cycle of 10 units down and back up
            // repeats without end.
            mySequence.Append(logo.DOBlendableLocalMoveBy(new Vector2(0, 10), 2f, false)).SetLoops(-1);
            mySequence.Play();
        });

        EventTriggerListener.Get(logo.gameObject).OnClick += delegate (GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Tapping the logo replays its sound only when it is not already playing.
            if (!sound.isPlaying)
                sound.Play();
        };
        StartCoroutine(startAnimation());
    }

    IEnumerator startAnimation()
    {
        yield return new WaitForSeconds(1);
        playBtn.DOScale(Vector3.one, 0.9f);
        yield return new WaitForSeconds(1);
        Sequence seq = DOTween.Sequence();
        seq.Append(playBtn.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 1).SetEase(Ease.InBack));
        // Loops the 2 s pulse from full size to 0.9 and back.
        seq.Append(playBtn.DOScale(Vector3.one, 1).SetEase(Ease.InBack)).SetLoops(-1);
        seq.Play();

    }

    public void OnPlayClick()
    {
        // The intercept layer blocks further taps during the 1.5 s before the play notification is
        // posted.
        SingleTon<GameHelper>.Instance.addInterceptLayer();
        playParticle.Play();
        StartCoroutine(doNext());
    }

    IEnumerator doNext()
    {
        yield return new WaitForSeconds(1.5f);
        playParticle.gameObject.SetActive(false);
        SingleTon<GameHelper>.Instance.removeInterceptLayer();
        SingleTon<NotificationCenter>.Instance.postNotificationEvent("OnPlayClicked");
    }

    public void OnRateClick()
    {
        RateUsWhy.ShowRateUsWhy(GameObject.Find("Canvas").transform);
    }

    public void OnShopClick()
    {
        IapPopUp.Show<IapPopUp>("prefeb/shopLayer");
    }

    /// <summary>
    /// Opens the privacy page in the system browser.
    /// </summary>
    public void OnPrivacyClick()
    {
        Application.OpenURL("https://www.studio.example/privacy/");
    }

    void Update()
    {
        // Opens the quit confirmation only while no loading screen is up and no confirm popup
        // exists, so repeated Escape presses do not stack alerts.
        if (Loading.current == null && Input.GetKeyDown(KeyCode.Escape) && ConfirmPopUpController.instance == null)
        {
            var panel = ConfirmPopUpController.CreateAlert();
            panel.Show("endgame", (bool result) =>
            {
                if (result)
                {
                    PluginManager.Instance.QuitGame();
                }
            });
        }
    }
}
