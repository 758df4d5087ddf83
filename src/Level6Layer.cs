/*
 * Shows the necklace as it is built. Notifications from the controller and scroll views update
 * Spine slots and a diamond sprite. A list click swaps the chain or dizuo attachment, or shows the
 * chosen crystal. DiamondChange moves the crystal's sprite to its next stage and, at stage 3,
 * places it in the necklace's crystal slot. MoshazhiUse hides one of three dirt slots.
 * Subscriptions are added in Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using Spine;
using Spine.Unity;
using DG.Tweening;
using System.Collections.Generic;


public class Level6Layer : LevelLayer
{
    private Slot chain, crystal, dizuo;
    private Slot[] dirties = new Slot[3];

    /// <summary>
    /// 1-based crystal variant picked last; it is used to build the staged sprite keys.
    /// </summary>
    private int crystalIndex = 0;

    private string chainName = "chain";

    private string crystalName = "crystal";

    private string dizuoName = "dizuo";

    public SkeletonAnimation necklace;
    public SpriteRenderer diamond;

    /// <summary>
    /// The diamond's starting world position, restored after each placement.
    /// </summary>
    private Vector3 oldPostion;

    protected override void Start()
    {
        base.Start();

        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("onListViewClicked", OnListViewClicked);
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("DiamondChange", OnDiamondChanged);
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("MoshazhiUse", MoshazhiUse);

        ModuleManager.Instance.EnterModule("salon2.0_core_necklacedesign");

        chain = necklace.skeleton.FindSlot("necklacemaking/2");
        crystal = necklace.skeleton.FindSlot("necklacemaking/crystal4_2");
        dizuo = necklace.skeleton.FindSlot("necklacemaking/5");

        for(int i = 0; i < 3; i++)
        {
            dirties[i] = necklace.skeleton.FindSlot("necklacemaking/dirt" + (i + 1));
        }

        oldPostion = diamond.transform.position;

        necklace.transform.DOLocalMoveY(-0.14f, 0.5f);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("onListViewClicked", OnListViewClicked);
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("DiamondChange", OnDiamondChanged);
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("MoshazhiUse", MoshazhiUse);
    }
    protected override void OnLoadedComplete()
    {
        base.OnLoadedComplete();
    }

    private void OnListViewClicked(Notification no)
    {
        // Notification data is [zero-based index, category name], so index 0 maps to file or
        // sprite 1.
        int _index = (int)no.getGameDatas()[0] + 1;
        string name = (string)no.getGameDatas()[1];
        if (name == chainName)
        {
            CreateAttachmentByTexture(chain, "levels/level6/chain/" + _index);
        }
        else if (name == dizuoName)
        {
            CreateAttachmentByTexture(dizuo, "levels/level6/dizuo/" + _index);
        }
        else if (name == crystalName)
        {
            crystalIndex = _index;
            if (!diamond.enabled)
            {
                diamond.enabled = true;
            }
            diamond.sprite = ResManager.Instance.GetAsset("levels/level6/level6_use.xml").sprites["crystal_crystal1_" + _index];
        }
        string[] sounds = { "sounds/levels/level6/choose/1", "sounds/levels/level6/choose/2", "sounds/levels/level6/choose/4" };
        playRandomSound(sounds);
    }
    private void OnDiamondChanged(Notification no)
    {
        // The stage is the posted value plus one, so 0 gives crystal_crystal1_n and 2 gives
        // crystal_crystal3_n.
        int stage = (int)no.getGameDatas()[0]+1;
        diamond.sprite = ResManager.Instance.GetAsset("levels/level6/level6_use.xml").sprites["crystal_crystal" + stage+"_"+ crystalIndex];

       
    
        if(stage == 3)
        {
            StartCoroutine(PutDiamond());
        }
    }
    IEnumerator PutDiamond()
    {
        yield return new WaitForSeconds(0.3f);

        // Slides the diamond up 2 units, then moves it into the skeleton's crystal slot and hides
        // and resets the sprite.
        diamond.transform.DOBlendableLocalMoveBy(new Vector2(0, 2), 0.3f).OnComplete(() =>
        {
            CreateAttachmentByTexture(crystal, "levels/level6/crystal/crystal"+crystalIndex);

            diamond.enabled = false;
            
            diamond.transform.position = oldPostion;
        });
    }

    private void MoshazhiUse(Notification no)
    {
        
        int index = (int)no.getGameDatas()[0]-1;

        // Alpha 0 hides the dirt slot; index 1 from the controller clears dirt1.
        dirties[index].a = 0;
    }

}
