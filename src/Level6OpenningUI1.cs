/*
 * Runs the short necklace dialogue between Elissa and Rebecca. It sets four lines and four
 * matching sounds, then switches the two skeletons' looping animations for line indexes 1 to 3.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class Level6OpenningUI1 : LevelTextController {
    public SkeletonAnimation elissa, rebbeca;
    protected override void initText()
    {
        words = new string[] {
            "There it is! It says we can create a magic necklace to conceal your mermaid blood.",
            "It means that I can be a normal girl even if I fall into water, right?",
            "Yes.",
            "Great! Let’s start then!",
              
        };

        // Sound paths match the words array by position.
        sounds = new string[] { "sounds/levels/level6/there",
                                "sounds/levels/level6/mean",
                                "sounds/levels/level6/rYes",
                                "sounds/levels/level6/great", };
    }

    protected override void changeText(int index)
    {
        // Indexes 0 and any above 3 fall through, keeping the current animations.
        if (index == 1)
        {
            setAnimation(elissa, "lv6_6");
            setAnimation(rebbeca, "daiji");
        }
        else if (index == 2)
        {
            setAnimation(elissa, "daiji");
            setAnimation(rebbeca, "lv6_5");
        }
        else if (index == 3)
        {
            setAnimation(elissa, "lv6_7");
            setAnimation(rebbeca, "daiji");
        }
    }



    void setAnimation(SkeletonAnimation ske, string name)
    {
        ske.AnimationState.SetAnimation(0, name, true);
    }
}
