/*
 * Runs the dialogue where Elissa asks Rebecca for help. initText supplies seven lines and seven
 * sound paths, matched by index. As the base controller advances, changeText receives a line index
 * and sets both skeletons' looping animations. The speaker plays a "lv6_" clip while the listener
 * plays "daiji".
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class Level6OpenningUI : LevelTextController {
    public SkeletonAnimation elissa, rebbeca;
    protected override void initText()
    {
        words = new string[] {
           "Rebecca! I need your help! Thomas remembers me now!",
            "What?!",
            "It’s real! Please...make me a human girl without the side-effects. Cast some spell or something!",
            "Elissa, are you serious? You will no longer be a mermaid princess!",
            "Yes! This is my dream! Please help me.",
            "OK, fine. There is an ancient magic book. Maybe we can find a way.",
            "Thank you so much!",
        };

        // Each sound path must stay at the same position as its line in words.
        sounds = new string[] { "sounds/levels/level6/rebecca",
                                "sounds/levels/level6/what",
                                "sounds/levels/level6/real",
                                "sounds/levels/level6/elissa",
                                "sounds/levels/level6/yes",
                                "sounds/levels/level6/ok",
                                "sounds/levels/level6/thank", };
    }

    protected override void changeText(int index)
    {
        // Only indexes 1 to 6 are handled; any other index leaves both animations as they are.
        if (index == 1)
        {
            setAnimation(elissa, "daiji");
            setAnimation(rebbeca, "lv6_1");
        }
        else if (index == 2)
        {
            setAnimation(elissa, "lv6_3");
            setAnimation(rebbeca, "daiji");
        }
        else if (index == 3)
        {
            setAnimation(elissa, "daiji");
            setAnimation(rebbeca, "lv6_2");
        }
        else if (index == 4)
        {
            setAnimation(elissa, "lv6_4");
            setAnimation(rebbeca, "daiji");
        }
        else if (index == 5)
        {
            setAnimation(elissa, "daiji");
            setAnimation(rebbeca, "lv6_3");
        }
        else if (index == 6)
        {
            setAnimation(elissa, "lv6_5");
            setAnimation(rebbeca, "daiji");
        }
    }



    void setAnimation(SkeletonAnimation ske,string name)
    {
        // Track 0 with loop true replaces whatever is playing on that track and repeats the new
        // clip until the next call.
        ske.AnimationState.SetAnimation(0, name, true);
    }

    
}
