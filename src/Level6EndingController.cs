/*
 * Final ending: one dialogue line with its voice clip. The overridden jumpToNextScene sets elissa
 * to idle, plays the finish sound and particles, and starts Jump. Jump waits 3.5 s, enables the
 * black image, and types the closing text with sound. It then waits another 8.2 s before calling
 * the base transition.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Spine.Unity;

public class Level6EndingController : LevelTextController
{

    public Image black;
    public Text endText;
    public SkeletonAnimation elissa;

    protected override void initText()
    {
        words = new string[]{"We made it! Wow! I’m a real human girl now! I can’t wait to tell Thomas!"};

        sounds = new string[] { "sounds/levels/level6/made" };
    }

    protected override void jumpToNextScene()
    {
        elissa.AnimationState.SetAnimation(0, "daiji", true);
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
    IEnumerator Jump()
    {
        yield return new WaitForSeconds(3.5f);

        // The end1 clip is started just as the black screen appears.
        AudioManager.Instance.PlaySoundEffect("sounds/levels/level6/end1", 1.0f, 0, true);

        black.enabled = true;

        AudioManager.Instance.PlaySoundEffect("UI/Type", 1.0f, 0, true);

        var endWords = "Now Elissa has become a real human girl. Thomas also remembers her. What will happen between them? Can a mermaid and a human really live happily ever after? Stay tuned for the next episode of Mermaid Love Story...";

        // Each step shows the first i+1 characters. At 0.018 s per character, 100 characters take
        // about 1.8 s, and WaitForSeconds lasts at least one frame, so a low frame rate makes the
        // typing slower.
        for (int i = 0; i < endWords.Length; i++)
        {
            endText.text = endWords.Substring(0, i + 1);
            yield return new WaitForSeconds(0.018f);
        }
        yield return new WaitForSeconds(0.2f);
        AudioManager.Instance.PlaySoundEffect("sounds/levels/level6/end2", 1.0f, 0, true);
        yield return new WaitForSeconds(8f);
        // Calling base skips this class's override, so the ending sequence does not run again.
        base.jumpToNextScene();
    }

}
