/*
 * Runs a three-round juice popup. Each round picks three target fruits, the player drags those
 * fruits into the bowl, clicks the blender to mix them, then drags the blender onto a cup to pour.
 * setDatas chooses the targets and juice colour, onToolEnterRect fills the bowl, and
 * OnBlenderClicked and Mix animate the blend. OnSpriteEnterRect and Pour fill one cup and then
 * either start the next round or close. fruitIndex counts bowl slots per round, cupIndex counts
 * filled cups, and closeAction receives isDone and the cup-to-colour map.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class JuiceGame : BasePopManager
{
    private bool isDone = false;

    public Action<bool, Dictionary<int, string>> closeAction = null;

    public Image[] small;

    /// <summary>
    /// Positions in this array are the fruit ids used by chosenFruits and the colour rules in
    /// setDatas; each name must match a child of content and sprite keys in the juice_game atlas.
    /// </summary>
    private string[] names = new string[] { "apple", "avocados", "banana", "cherry", "kiwifruit", "lemon", "orange", "strawberry", "watermelon"};

    private List<int> chosenFruits = new List<int>();

    private UGUIDrag curDrag = null;

    private int fruitIndex = 0;

    private int cupIndex = 0;

    public Image[] inBowl;

    public Transform arrow;

    public Image blender;

    public Image mix;

    public Image lid;

    public Image[] cups;

    public Image pourCup;

    public Image pourLiquid;

    private string colorName = string.Empty;

    public Image[] juices;

    /// <summary>
    /// Sized in the constructor from names, so Init can store one drag per fruit in the same order.
    /// </summary>
    private UGUIDrag[] fruits;

    public JuiceGame()
    {
        fruits = new UGUIDrag[names.Length];
    }

    protected override void Start()
    {
        base.Start();
        Sequence seq = DOTween.Sequence();
        seq.Append(arrow.DOBlendableLocalMoveBy(new Vector2(-10, 0), 0.3f));
        // Append returns the sequence itself, so SetLoops applies to the whole left-then-right
        // pair; the arrow bobs indefinitely with no net drift.
        seq.Append(arrow.DOBlendableLocalMoveBy(new Vector2(10, 0), 0.3f)).SetLoops(-1);
        seq.Play();

        // OnTweenOverAction uses isIn to keep the blender disabled while a pour is in progress.
        blender.GetComponent<UGUIDrag>().OnTweenOverAction += OnTweenOverAction;
    }

    EventTriggerListener listener = null;

    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();
        setDatas();
    }

    private Dictionary<int, string> colors = new Dictionary<int, string>();

    /// <summary>
    /// Called on load and again at the start of each new round, replacing chosenFruits each time.
    /// </summary>
    private void setDatas()
    {
        chosenFruits = GameHelper.Instance.GetRandom(3, 0, names.Length);
        for (int i = 0; i < 3; i++)
        {
            // Each target slot shows the chosen fruit's middle sprite, and the matching fruit in
            // the scene gets its tooltip turned on; the 1.5x scale pulse marks the new targets.
            small[i].sprite = ResManager.Instance.GetAsset("levels/level5/juice_game.xml").sprites["fruit_middle_" + names[chosenFruits[i]]];
            content.Find(names[chosenFruits[i]]).GetComponent<CollisionTriggerTool>().IsShowToolTips = true;
            Sequence seq = DOTween.Sequence();
            seq.Append(small[i].transform.DOScale(1.5f, 0.5f));
            seq.Append(small[i].transform.DOScale(1, 0.5f));
            seq.Play();
        }

        // Colour is chosen by fixed priority, not by majority: kiwifruit (4) beats avocados (1),
        // which beat the red fruits, then yellow, then orange. For example, fruits {0, 2, 7} give
        // red because strawberry (7) is checked before banana (2).
        if (chosenFruits.Contains(4))
            colorName = "green";
        else if(chosenFruits.Contains(1))
            colorName = "lgreen";
        else if(chosenFruits.Contains(3) || chosenFruits.Contains(7) || chosenFruits.Contains(8))
            colorName = "red";
        else if(chosenFruits.Contains(2) || chosenFruits.Contains(5))
            colorName = "yellow";
        else if (chosenFruits.Contains(6))
            colorName = "orange"; 
    }

    protected override void AfterAnimation()
    {
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        for (int i = 0; i < names.Length; i++)
        {
            // Handlers are attached for all nine fruits, not just the targets, so any fruit drag
            // sets curDrag.
            content.Find(names[i]).GetComponent<UGUIDrag>().OnBeginDragAction += OnBeginDragAction;
            fruits[i] = content.Find(names[i]).GetComponent<UGUIDrag>();
        }

        yield return new WaitForSeconds(1f);
    }

    void OnBeginDragAction(UGUIDrag drag, PointerEventData data)
    {
        string name = drag.name;
        curDrag = drag;
    }

    protected override void OnCloseAction()
    {
        if (closeAction != null)
        {
            closeAction(isDone, colors);
        }
    }

    private IEnumerator DelayClose()
    {
        yield return new WaitForSeconds(0.5f);
        close();
    }

    public void onToolEnterRect()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common2", 1, 0, true);
        // The dragged fruit goes back to its start whether or not it matched, and its tooltip is
        // turned off.
        curDrag.BackPosition();
        curDrag.GetComponent<CollisionTriggerTool>().IsShowToolTips = false;
        Indicators.Instance.removeIndicators();
        // Only a fruit still in chosenFruits is accepted; removing it stops the same fruit counting
        // twice.
        for (int i = 0; i < chosenFruits.Count; i++)
        {
            if (names[chosenFruits[i]] == curDrag.name)
            {
                inBowl[fruitIndex].sprite = ResManager.Instance.GetAsset("levels/level5/juice_game.xml").sprites["fruit_small_" + names[chosenFruits[i]]+"_s"];
                inBowl[fruitIndex].enabled = true;
                
                chosenFruits.RemoveAt(i);
                fruitIndex++;
                // The third accepted fruit arms the blender click and shows the arrow hint; until
                // then the blender has no click handler from here.
                if (fruitIndex == 3)
                {
                    listener = EventTriggerListener.Get(blender.gameObject);
                    listener.OnClick += OnBlenderClicked;
                    arrow.GetComponent<Image>().enabled = true;
                }
                break;
            }
        }
    }

    private void OnBlenderClicked(GameObject go, PointerEventData eventData)
    {
        // Unsubscribing first means further clicks during the lid animation start no second mix.
        listener.OnClick -= OnBlenderClicked;
        arrow.GetComponent<Image>().enabled = false;
        // Fruit drags stay off until Pour re-enables them for a following round.
        foreach (UGUIDrag drag in fruits)
        {
            drag.enabled = false;
        }

        Sequence seq = DOTween.Sequence();
        // The lid rises 168 and then shifts left 116; Mix later applies the exact reverse moves,
        // so the lid returns to its start.
        seq.Append(lid.transform.DOBlendableLocalMoveBy(new Vector2(0, 168), 0.5f));
        seq.Append(lid.transform.DOBlendableLocalMoveBy(new Vector2(-116, 0), 0.3f)).OnComplete(delegate
        {
            AudioManager.Instance.PlaySoundEffect("sounds/levels/level4/elec", 1, 0, true);
            StartCoroutine(Mix());
        });
    }

    private IEnumerator Mix()
    {
        foreach (Image image in inBowl) image.enabled = false;
        mix.enabled = true;

        // Forty frames at 0.1 s give about four seconds of churning, cycling mix1, mix2, mix3 via
        // i % 3 + 1 (i = 3 gives mix1 again).
        for (int i = 0; i < 40; i++)
        {
            yield return new WaitForSeconds(0.1f);
            mix.sprite = ResManager.Instance.GetAsset("levels/level5/juice_game.xml").sprites["mix" + (i % 3 + 1)]; 
        }

        mix.sprite = ResManager.Instance.GetAsset("levels/level5/juice_game.xml").sprites["juice_" + colorName + "_mix"];
        Sequence seq = DOTween.Sequence();
        seq.Append(lid.transform.DOBlendableLocalMoveBy(new Vector2(116, 0), 0.3f));
        seq.Append(lid.transform.DOBlendableLocalMoveBy(new Vector2(0, -168), 0.5f)).OnComplete(delegate
        {
            // Only after the lid closes does the blender become draggable and able to trigger
            // OnSpriteEnterRect.
            blender.GetComponent<UGUIDrag>().enabled = true;
            blender.GetComponent<CollisionTriggerTool>().enabled = true;
        });
    }

    public void OnSpriteEnterRect()
    {
        // Set before any tween so OnTweenOverAction disables the blender when its drag tween ends
        // during the pour.
        isIn = true;
        Indicators.Instance.removeIndicators();
        blender.GetComponent<UGUIDrag>().enabled = false;
        blender.GetComponent<CollisionTriggerTool>().enabled = false;
        Collider2D col = blender.GetComponent<CollisionTriggerTool>().currentCollider;

        // The cup index comes from the collider name's last character minus one, so a name ending
        // in 2 maps to cups[1] and juices[1].
        index = int.Parse(col.name.Substring(col.name.Length - 1))-1;
        colors.Add(index, colorName);
        // Dictionary.Add throws on a repeated key; destroying this cup's collider right after
        // adding keeps that cup from being hit again.
        Destroy(col.gameObject);
        col = null;

        Vector3 cupPosition = cups[index].transform.position;
        Vector3 mixPosition = mix.transform.localPosition;

        // Blender and mix move together to 0.54 units right of the cup and 1.4 units above their
        // own height over one second, so the mix sprite stays aligned with the blender.
        blender.transform.DOMove(new Vector3(cupPosition.x + 0.54f, blender.transform.position.y + 1.4f, 0), 1);
        mix.transform.DOMove(new Vector3(cupPosition.x + 0.54f, mix.transform.position.y + 1.4f, 0), 1).OnComplete(delegate
        {
            blender.enabled = false;
            mix.enabled = false;
            blender.GetComponent<UGUIDrag>().BackPosition();
            // The blender and mix are hidden and reset to their start positions, and the pour cup
            // takes their place at a fixed (55, 150) offset from the cup.
            mix.transform.localPosition = mixPosition;
            mix.sprite = ResManager.Instance.GetAsset("levels/level5/juice_game.xml").sprites["mix1"];

            pourCup.transform.localPosition = cups[index].transform.localPosition+new Vector3(55, 150, 0);
            pourCup.enabled = true;
            pourLiquid.enabled = true;

            pourCup.sprite = ResManager.Instance.GetAsset("levels/level5/juice_game.xml").sprites["juice_" + colorName + "_pour_cup"];
            pourLiquid.sprite = ResManager.Instance.GetAsset("levels/level5/juice_game.xml").sprites["juice_" + colorName + "_pour1"];

            AudioManager.Instance.PlaySoundEffect("sounds/levels/level1/pour1", 1, 0, true);
            Pour();
        });
    }

    private bool isIn = false;

    private int index = 0;

    private void OnTweenOverAction(UGUIDrag drag)
    {
        if (isIn)
        {
            drag.enabled = false;
        }
    }

    private void Pour()
    {
        juices[index].sprite = ResManager.Instance.GetAsset("levels/level5/juice_game.xml").sprites["juice_" + colorName + "_juice"];
        // The juice image rises 75 units over three seconds; its completion decides whether
        // another round follows.
        juices[index].transform.DOBlendableLocalMoveBy(new Vector2(0, 75), 3).OnComplete(delegate
        {
            pourCup.enabled = false;
            pourLiquid.enabled = false;
            blender.enabled = true;
            cupIndex++;
            // fruitIndex is reset so the next round fills the bowl from slot 0 again.
            fruitIndex = 0;
            if (cupIndex == 3)
            {
                isDone = true;
                StartCoroutine(DelayClose());
            }
            else
            {
                // Clearing isIn lets the blender drag normally once the next round's mix is done.
                isIn = false;
                setDatas();
                foreach (UGUIDrag drag in fruits)
                {
                    drag.enabled = true;
                }
            }
        });
    }


}
