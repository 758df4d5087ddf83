/*
 * Animates the level-5 scene in answer to the controller's OnBroomUse and OnBBQUse notifications.
 * The listeners are registered in Start and removed in OnDestroy. It hides the box at load and
 * rocks the broom ±10 degrees every half second. A bbq step reveals the box and then meats in
 * turn. A broom step slides the numbered garbage and the broom sideways together.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Level5Layer : LevelLayer
{
    public SpriteRenderer broom;
    public SpriteRenderer box;
    public SpriteRenderer fire;
    public SpriteRenderer[] meats;
    public SpriteRenderer[] garbages;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("OnBroomUse", OnBroomUse);
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("OnBBQUse", OnBBQUse);
        
        ModuleManager.Instance.EnterModule("salon2.0_core_cleanup_pool"); 
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("OnBroomUse", OnBroomUse);
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("OnBBQUse", OnBBQUse);
    }
    protected override void OnLoadedComplete()
    {
        base.OnLoadedComplete();

        box.gameObject.SetActive(false);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(broom.transform.DOBlendableLocalRotateBy(new Vector3(0f, 0f, 10), .5f));
        sequence.Append(broom.transform.DOBlendableLocalRotateBy(new Vector3(0f, 0f, -10), .5f)).SetLoops(-1);
        sequence.Play();


    }
    void OnBBQUse(Notification no)
    {
        // Index 1 shows the box, and 2 to 4 reveal meats[0] to meats[2]. Step 4 also starts the
        // fire fade.
        int index = (int)no.getGameDatas()[0];
        if (index==1)
        {
            box.gameObject.SetActive(true);
        }
        else
        {
            meats[index - 2].enabled = true;
            if (index==4)
            {
                fire.DOFade(2f, 2f); 
            }
        }
    }

    void OnBroomUse(Notification no)
    {
        // The index is 1-based, so garbage 1 is garbages[0]. The broom is placed 1.2 above that
        // piece and then slides with it.
        int index = (int)no.getGameDatas()[0];
        AudioManager.Instance.PlaySoundEffect("sounds/levels/level5/blusher_use");
        broom.transform.position = garbages[index - 1].transform.position + new Vector3(0f, 1.2f);
        if (!broom.enabled)
        {
            broom.enabled = true;
        }
        // Slide distance over 5 s is 5 for piece 1, 4 for piece 3 and 6 for any other piece.
        float slideDistance =6;
        if (index==1)
        {
            slideDistance =5;
        }
        else if(index ==3)
        {
            slideDistance = 4;
        }
        garbages[index - 1].transform.DOBlendableLocalMoveBy(new Vector2(slideDistance, 0), 5f);  
        broom.transform.DOBlendableLocalMoveBy(new Vector2(slideDistance, 0), 5f);
    }
}
