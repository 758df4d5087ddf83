/*
 * Dresses the Spine character when a list item is clicked. Start hides optional slots, caches the
 * slots it swaps and applies default hair, top and bottom textures numbered 1. OnListViewClicked
 * is subscribed in Start and removed in OnDestroy. It turns a zero-based index and a category name
 * into a texture path, swaps the slot's attachment and plays a random pick sound.
 */
using UnityEngine;
using Qarth;

public class Level3Layer : LevelLayer
{
    public Spine.Unity.SkeletonAnimation elissa;
    /// <summary>
    /// Slots cached in Start so each click swaps attachments without looking them up again.
    /// </summary>
    Spine.Slot top, bottom, lshoes, rshoes, glass,hair,hairBack, lip, eyeshadow;
    protected override void Start()
    {
        base.Start();
        ModuleManager.Instance.EnterModule("salon2.0_core_makeup", false);
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("onListViewClicked", OnListViewClicked);
        glass = elissa.skeleton.FindSlot("glass");
        glass.a = 0;
        elissa.skeleton.FindSlot("anm/mouth_1").a = 0;
        elissa.skeleton.FindSlot("chain").a = 0;
        elissa.skeleton.FindSlot("dizuo").a = 0;
        elissa.skeleton.FindSlot("crystal").a = 0;
        elissa.skeleton.FindSlot("anm/eyeline").a = 0;
        top = elissa.skeleton.FindSlot("top");
        bottom = elissa.skeleton.FindSlot("buttom");
        lshoes = elissa.skeleton.FindSlot("shoes_2");
        rshoes = elissa.skeleton.FindSlot("shoes_3");
        hair = elissa.skeleton.FindSlot("hair_1");
        hairBack = elissa.skeleton.FindSlot("hair_2");
        lip = elissa.skeleton.FindSlot("lip");
        eyeshadow = elissa.skeleton.FindSlot("eyeshadow");
        // The eyeshadow slot stays hidden until Level3Controller shows it once painting is
        // finished.
        eyeshadow.a = 0;
        CreateAttachmentByTexture(hair, "levels/level3/hair/1_1");
        CreateAttachmentByTexture(hairBack, "levels/level3/hair/1_2");
        CreateAttachmentByTexture(top, "levels/level3/top/1");
        CreateAttachmentByTexture(bottom, "levels/level3/buttom/1");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("onListViewClicked", OnListViewClicked);

    }

    void OnListViewClicked(Notification no)
    {
        // Texture files are numbered from 1. For example, data index 0 with name "top" loads
        // "levels/level3/top/1".
        int index = ((int)no.getGameDatas()[0]) + 1;
        string name = ((string)no.getGameDatas()[1]);
        string[] sounds = new string[] { "sounds/levels/level3/choose/1", "sounds/levels/level3/choose/3", "sounds/levels/level3/choose/4", "sounds/levels/level3/choose/5", "sounds/levels/level3/choose/6", "sounds/levels/level3/choose/7", "sounds/levels/level3/choose/8", "sounds/levels/level3/choose/9", "sounds/levels/level3/choose/10" };
        if (name == "top")
        {
            CreateAttachmentByTexture(top, "levels/level3/top/" + index);
        }
        else if (name == "bottom")
        {
            CreateAttachmentByTexture(bottom, "levels/level3/buttom/" + index);
        }
        else if (name == "glass")
        {
            // The glass slot is hidden in Start and becomes visible on the first glass pick.
            if (glass.a == 0)
                glass.a = 1;
            CreateAttachmentByTexture(glass, "levels/level3/glass/" + index);
        }
        else if (name == "shoes")
        {
            // Shoes span two slots. For example, index 3 loads "3_1" for the left slot and "3_2"
            // for the right slot.
            CreateAttachmentByTexture(lshoes, "levels/level3/shoes/" + index + "_1");
            CreateAttachmentByTexture(rshoes, "levels/level3/shoes/" + index + "_2");
        }
        else if (name == "hair")
        {
            sounds = null;
            // Hair uses a ten-entry sound list in place of the nine-entry default.
            sounds = new string[] { "sounds/levels/level3/choose/1", "sounds/levels/level3/choose/2", "sounds/levels/level3/choose/3", "sounds/levels/level3/choose/4", "sounds/levels/level3/choose/5", "sounds/levels/level3/choose/6", "sounds/levels/level3/choose/7", "sounds/levels/level3/choose/8", "sounds/levels/level3/choose/9", "sounds/levels/level3/choose/10" };
            CreateAttachmentByTexture(hair, "levels/level3/hair/" + index + "_1");
            CreateAttachmentByTexture(hairBack, "levels/level3/hair/" + index + "_2");
        }
        else if (name == "lip")
        {
            CreateAttachmentByTexture(lip, "levels/level3/lip/" + index);
        }
        else if (name == "eyeshadow")
        {
            CreateAttachmentByTexture(eyeshadow, "levels/level3/eyeshadow/" + index );
        }
        // A name that matches no branch still plays a sound from the default list.
        playRandomSound(sounds);
    }
}
