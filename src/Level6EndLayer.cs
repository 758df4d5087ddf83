/*
 * Dresses the elissa skeleton from saved choices. Start reads GameConfigs' elissaData and
 * necklaceData and, for each item with a nonzero index, replaces the slot's attachment with a
 * texture whose path is built from that index. An index of 0 keeps the skeleton's default, except
 * for glasses, where 0 hides the slot. The dictionary indexer throws KeyNotFoundException for a
 * missing key, so both dictionaries must hold every key read here.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using System.Collections.Generic;
using System.Collections;

public class Level6EndLayer : LevelLayer {


    public SkeletonAnimation elissa;

    private Slot top, bottom, lshoes, rshoes, glass, hair, hairBack,lip,eyeshadow;
    private Slot chain, dizuo, stone;
    protected override void Start()
    {
        base.Start();

        chain = elissa.skeleton.FindSlot("chain");
        dizuo = elissa.skeleton.FindSlot("dizuo");
        stone = elissa.skeleton.FindSlot("crystal");

        top = elissa.skeleton.FindSlot("top");
        bottom = elissa.skeleton.FindSlot("buttom");
        lshoes = elissa.skeleton.FindSlot("shoes_2");
        rshoes = elissa.skeleton.FindSlot("shoes_3");
        hair = elissa.skeleton.FindSlot("hair_1");
        hairBack = elissa.skeleton.FindSlot("hair_2");

        glass = elissa.skeleton.FindSlot("glass2");

        Dictionary<string, int> dic = SingleTon<GameConfigs>.Instance.elissaData;
        int hairIndex = dic["hair"];
        if (hairIndex != 0)
        {
            // For example, hairIndex 3 loads "levels/level3/hair/3_1" for the hair_1 slot and
            // "3_2" for hair_2.
            CreateAttachmentByTexture(hair, "levels/level3/hair/" + hairIndex + "_1");
            CreateAttachmentByTexture(hairBack, "levels/level3/hair/" + hairIndex + "_2");
        }

        int bottomIndex = dic["bottom"];
        if (bottomIndex != 0)
        {
            CreateAttachmentByTexture(bottom, "levels/level3/buttom/" + bottomIndex);
        }

        int topIndex = dic["top"];
        if (topIndex != 0)
        {
            CreateAttachmentByTexture(top, "levels/level3/top/" + topIndex);
        }

        int shoesIndex = dic["shoes"];
        if (shoesIndex != 0)
        {
            // The "_1" texture goes to the slot named shoes_2, and "_2" goes to shoes_3.
            CreateAttachmentByTexture(lshoes, "levels/level3/shoes/" + shoesIndex + "_1");
            CreateAttachmentByTexture(rshoes, "levels/level3/shoes/" + shoesIndex + "_2");
        }

        int glassIndex = dic["glass"];
        if (glassIndex != 0)
        {
            CreateAttachmentByTexture(glass, "levels/level3/glass/" + glassIndex);
        }
        else
        {
            // Glasses have no default look, so index 0 makes the slot invisible.
            glass.a = 0.0f;
        }

        //邱比特项链相关装扮数据
        Dictionary<string, int> necklaceDic = SingleTon<GameConfigs>.Instance.necklaceData;

        int chainIndex = necklaceDic["chain"];
        if (chainIndex != 0)
        {
            CreateAttachmentByTexture(chain, "levels/level6/chain_on/" + chainIndex);
        }
        // For example, stoneIndex 2 loads "levels/level6/crystal/crystal2".
        int stoneIndex = necklaceDic["crystal"];
        if (stoneIndex != 0)
        {
            CreateAttachmentByTexture(stone, "levels/level6/crystal/crystal" + stoneIndex);
        }

        int dizuoIndex = necklaceDic["dizuo"];
        if (dizuoIndex != 0)
        {
            CreateAttachmentByTexture(dizuo, "levels/level6/dizuo/" + dizuoIndex);
        }
    }

    IEnumerator Init()
    {
        yield return new WaitForEndOfFrame();
    }
}
