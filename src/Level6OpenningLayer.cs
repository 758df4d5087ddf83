/*
 * Dresses the Elissa Spine skeleton with the outfit stored in the shared game config. Three slots
 * are hidden, and the clothing slots are looked up by name. For each category whose stored id is
 * nonzero, a PNG from the matching level3 folder is attached through the inherited
 * CreateAttachmentByTexture. An id of zero keeps the skeleton's own attachment, except for
 * glasses, which are hidden instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class Level6OpenningLayer : LevelLayer {
    public SkeletonAnimation elissa;
    Slot top;
    Slot bottom;
    Slot lshoes;
    Slot rshoes;
    Slot glass;
    Slot hair;
    Slot hairBack;
    Slot lip;
    Slot eyeshadow;
    protected override void Start()
    {
        base.Start();
      
        // Setting a slot's alpha to 0 hides its attachment but leaves the slot in place.
        elissa.skeleton.FindSlot("chain").a = 0f;
        elissa.skeleton.FindSlot("dizuo").a = 0f;
        elissa.skeleton.FindSlot("crystal").a = 0f;

        top = elissa.skeleton.FindSlot("top");
        bottom = elissa.skeleton.FindSlot("buttom");
        lshoes = elissa.skeleton.FindSlot("shoes_2");
        rshoes = elissa.skeleton.FindSlot("shoes_3");
        hair = elissa.skeleton.FindSlot("hair_1");
        hairBack = elissa.skeleton.FindSlot("hair_2");
        glass = elissa.skeleton.FindSlot("glass2");
     
        Dictionary<string, int> data = SingleTon<GameConfigs>.Instance.elissaData;
        // The dictionary is indexed directly, so a key missing from elissaData throws instead of
        // falling back to the default look.
        int curHair = data["hair"];
        if (curHair != 0)
        {
            // For example, curHair 4 gives "levels/level3/hair/4_1" and "_2" for the front and
            // back hair slots; the base method adds ".png".
            CreateAttachmentByTexture(hair, "levels/level3/hair/" + curHair + "_1");
            CreateAttachmentByTexture(hairBack, "levels/level3/hair/" + curHair + "_2");
        }

        int curBottom = data["bottom"];
        if (curBottom != 0)
        {
            CreateAttachmentByTexture(bottom, "levels/level3/buttom/" + curBottom);
        }

        int curTop = data["top"];
        if (curTop != 0)
        {
            CreateAttachmentByTexture(top, "levels/level3/top/" + curTop);
        }

        int curShoes = data["shoes"];
        if (curShoes != 0)
        {
            CreateAttachmentByTexture(lshoes, "levels/level3/shoes/" + curShoes + "_1");
            CreateAttachmentByTexture(rshoes, "levels/level3/shoes/" + curShoes + "_2");
        }
        int curGlass = data["glass"];
        if (curGlass != 0)
        {
            CreateAttachmentByTexture(glass, "levels/level3/glass/" + curGlass);
        }
        else
        {
            // With no glasses chosen, the slot is made invisible so the skeleton's default glasses
            // do not show.
            glass.a = 0f;
        }
    }
    IEnumerator Init()
    {
        yield return new WaitForEndOfFrame();
    }


}
