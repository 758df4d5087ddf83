/*
 * Runs level 1's ending dialogue on top of LevelTextController. Start dresses the elissa skeleton
 * with fixed level-3 textures and hides four accessory slots. initText supplies three lines with
 * matching voice clips, and changeText swaps which character plays "lv1_2" as the lines advance.
 * The overridden jumpToNextScene plays a sound and a particle effect, then the Jump coroutine
 * calls the base transition two seconds later.
 */
using Spine.Unity;
using UnityEngine;
using Spine;
using System.Collections;

public class Level1EndingController : LevelTextController
{
    public SkeletonAnimation elissa,rebbeca;
    /// <summary>
    /// These slots are cached in Start and then receive the costume textures.
    /// </summary>
    private Slot hair, bottom, top, hairBack;

    protected override void Start()
    {
        base.Start();

        hair = elissa.skeleton.FindSlot("hair_1");
        hairBack = elissa.skeleton.FindSlot("hair_2");
        top = elissa.skeleton.FindSlot("top");
        bottom = elissa.skeleton.FindSlot("buttom");
        Slot slot = elissa.skeleton.FindSlot("chain");
        // Setting alpha to 0 hides the slot's attachment while leaving it in the skeleton. The
        // same is done for "dizuo", "crystal" and "glass2".
        slot.a = 0;

        slot = elissa.skeleton.FindSlot("dizuo");
        slot.a = 0;

        slot = elissa.skeleton.FindSlot("crystal");
        slot.a = 0;

        slot = elissa.skeleton.FindSlot("glass2");
        slot.a = 0;

        // Option 1 of each level-3 wardrobe category is applied, so this scene does not read saved
        // choices.
        CreateAttachmentByTexture(hair, "levels/level3/hair/1_1");
        CreateAttachmentByTexture(hairBack, "levels/level3/hair/1_2");


        CreateAttachmentByTexture(top, "levels/level3/top/1");
        CreateAttachmentByTexture(bottom, "levels/level3/buttom/1");
    }

    protected override void initText() 
    {
        words = new string[]{"Elissa, you can’t keep drinking it. The potion has side effects! Maybe it’s time to give up, dear. Let’s go home.",
            "No! I can't! I’ve been dreaming of this for too long! I can’t just leave Thomas like this… There must be a way…",
            "Oh, dear Elissa, don’t cry... You should take a walk. There is an ice cream truck outside…"};
        // sounds[i] is the voice clip for words[i], so both arrays need the same length.
        sounds = new string[] {"sounds/levels/level1/elissa","sounds/levels/level1/no","sounds/levels/level1/oh"};
    }

	protected override void jumpToNextScene ()
	{
        rebbeca.AnimationState.SetAnimation(0, "daiji", true);

        AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0, true);
        // The particle effect is parented to the Canvas and placed at local y -561.
        showUnityParticle("prefeb/particles_finishlevel", GameObject.Find("Canvas").transform, new UnityEngine.Vector3(0.0f, -561.0f, 1.0f));
        StartCoroutine(Jump());
	}
    protected ParticleSystem showUnityParticle(string path, Transform parent, Vector3 postion)
    {
        // Resources.Load returns the prefab asset, and Instantiate makes a scene copy, so the
        // changes below apply to the copy only.
        ParticleSystem unityParticle = Resources.Load<ParticleSystem>(path);
        unityParticle = Instantiate(unityParticle);
        unityParticle.transform.SetParent(parent);

        // SetParent keeps the world position by default, so the local scale and position are reset
        // afterwards to place the effect relative to its parent.
        unityParticle.transform.localScale = Vector3.one;
        unityParticle.transform.localPosition = postion;
        unityParticle.Play();

        return unityParticle;

    }
    private IEnumerator Jump()
    {
        yield return new WaitForSeconds(2);
        // Calling base directly skips this override, so the delay is not repeated and the override
        // does not recurse.
        base.jumpToNextScene();
    }

    protected override void changeText (int index)
    {
        // At index 1 elissa plays "lv1_2" while rebbeca idles, and index 2 reverses the roles.
        // Other indices leave the animations unchanged.
        if (index == 1)
        {
            elissa.AnimationState.SetAnimation(0, "lv1_2", true);
            rebbeca.AnimationState.SetAnimation(0, "daiji", true);
        }
        else if (index == 2)
        {
            elissa.AnimationState.SetAnimation(0, "daiji", true);
            rebbeca.AnimationState.SetAnimation(0, "lv1_2", true);
        }

	}

}
