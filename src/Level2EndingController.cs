/*
 * Level 2 ending runs as a scripted sequence. BeginAnimation waits 3 s under a black cover, slides
 * elissa in, plays the mail skeleton for 0.8 s and then freezes it, and shows a pulsing hand. A
 * tap on touch resumes the mail, and four seconds later Goon hides the letter slot and shows the
 * single dialogue line. The overridden jumpToNextScene plays a sound and a particle effect, and
 * Jump switches elissa to idle and calls the base transition after 2 s.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using DG.Tweening;
using Spine;
using UnityEngine.UI;

public class Level2EndingController : LevelTextController {

	public SkeletonAnimation elissa,mail;
	private Slot letter;
	public Image black;
	public EventTriggerListener touch;
	public Image hand;

    private Slot hair, bottom, top, hairBack;
	
	protected override void Start ()
    {

        base.Start();

        hair = elissa.skeleton.FindSlot("hair_1");
        hairBack = elissa.skeleton.FindSlot("hair_2");
        top = elissa.skeleton.FindSlot("top");
        bottom = elissa.skeleton.FindSlot("buttom");

        letter = mail.skeleton.FindSlot ("mail1");

        Slot slot = elissa.skeleton.FindSlot("chain");
        slot.a = 0;

        slot = elissa.skeleton.FindSlot("dizuo");
        slot.a = 0;

        slot = elissa.skeleton.FindSlot("crystal");
        slot.a = 0;

        slot = elissa.skeleton.FindSlot("glass2");
        slot.a = 0;

        // Starts the timed intro only after the slots above have been found.
        StartCoroutine(BeginAnimation());
	}

    protected override  void initText()
    {
        // The costume is applied in initText instead of Start and uses option 1 of each level-3
        // category.
        CreateAttachmentByTexture(hair, "levels/level3/hair/1_1");
        CreateAttachmentByTexture(hairBack, "levels/level3/hair/1_2");


        CreateAttachmentByTexture(top, "levels/level3/top/1");
        CreateAttachmentByTexture(bottom, "levels/level3/buttom/1");

        isAuto = false;
        words = new string[]{"What is this? An invitation to a pool party? Just like the one Thomas once invited me to…"};
		sounds = new string[]{"sounds/levels/level2/what"};
    }

    protected override void jumpToNextScene()
    {
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0, true);
        showUnityParticle("prefeb/particles_finishlevel", GameObject.Find("Canvas").transform, new UnityEngine.Vector3(0.0f, -561.0f, 1.0f));
        StartCoroutine(Jump());
    }
    protected ParticleSystem showUnityParticle(string path, Transform parent, Vector3 postion)
    {
        ParticleSystem unityParticle = Resources.Load<ParticleSystem>(path);
        unityParticle = Instantiate(unityParticle);
        unityParticle.transform.SetParent(parent);

        unityParticle.transform.localScale = Vector3.one;
        unityParticle.transform.localPosition = postion;
        unityParticle.Play();

        return unityParticle;

    }
	IEnumerator BeginAnimation(){
		yield return new WaitForSeconds (3);
		Destroy (black.gameObject);
		// The tween moves elissa to local x -1.8 over 2 seconds, and the 2-second wait that
		// follows matches it.
		elissa.transform.DOLocalMoveX (-1.8f, 2);
		yield return new WaitForSeconds (2);
		// A timeScale of 1 runs the mail animation and 0 freezes it, so the mail plays for 0.8 s
		// and then holds until the tap.
		mail.timeScale = 1;
		yield return new WaitForSeconds (0.8f);
		mail.timeScale = 0;
		// The handler is subscribed only here, so taps made earlier in the intro are ignored.
		touch.OnClick += OnClick;
		hand.enabled = true;
		var seq = DOTween.Sequence();
		seq.Append(hand.transform.DOScale(new Vector3(1.2f,1.2f,1),1));
		// Append returns the sequence, so SetLoops(-1) repeats the whole 2-second grow-and-shrink
		// pulse without end.
		seq.Append(hand.transform.DOScale(new Vector3(1,1,1),1)).SetLoops(-1);
		seq.Play();
	}

	void OnClick(GameObject go,UnityEngine.EventSystems.PointerEventData eventData){
		hand.enabled = false;
		// Unsubscribing at once means a second tap cannot start Goon again.
		touch.OnClick -= OnClick;
		mail.timeScale = 1;
		StartCoroutine (Goon ());
	}

	IEnumerator Goon(){
		yield return new WaitForSeconds (4);
		// After the mail has played for 4 seconds, the letter slot's alpha is set to 0 to hide it.
		letter.a = 0;
		textManager.showText (Vector3.zero);
        elissa.AnimationState.SetAnimation(0, "lv1_2", true);
	}

	IEnumerator Jump(){
        elissa.AnimationState.SetAnimation(0, "daiji", true);
		yield return new WaitForSeconds(2);
		base.jumpToNextScene();
	}
}
