/*
 * Drives the level map. Start collects the level Images under the "levels" child, places the head
 * marker above the stored head level, and records six points, each 60 units above a level. After
 * loading, each level gets a sprite from "map/map.xml" by state, and locked levels stop taking
 * clicks. A click blocks input, reads the level number from the button name, and stores it. The
 * head then walks step by step to that level, after which "jumpToGuide" is posted and input is
 * unblocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MapUI : BaseLayer
{
    private Image[] levels = null;
    private Image indexLevel = null;
    private string levelName = string.Empty;
    private bool clickEnd = false;
    private float steps;
    public Transform head;
    /// <summary>
    /// Start reads levels[0] to levels[5] into these points, so at least six level Images must
    /// exist.
    /// </summary>
    private Vector3[] allPoint = new Vector3[6];
    protected override void Start()
    {
        base.Start();
        levels = transform.Find("levels").GetComponentsInChildren<Image>();
        // getHeadLevel counts from 1, hence the minus one.
        head.localPosition = levels[AppConfigs.getHeadLevel() - 1].transform.localPosition + new Vector3(0f, 60f, 0f);
        for (int i = 0; i < allPoint.Length; i++)
        {
            allPoint[i] = levels[i].transform.localPosition + new Vector3(0f, 60f, 0f);
        }

    }
    //加载完资源后，才继续
    protected override void OnLoadedComplete()
    {
        base.OnLoadedComplete();
        for (int i = 0; i < levels.Length; i++)
        {
            // For example, with lock number 3: levels 1 and 2 use "2_1" and "2_2" (unlocked),
            // level 3 uses "1_3" (next to unlock), and level 4 onward use "3_4" and so on, locked
            // and not clickable.
            if (i > AppConfigs.getLevelLockNum() - 1) // 锁住的项
            {
                levels[i].sprite = ResManager.Instance.GetAsset("map/map.xml", ResManager.AssetPath.StreamingAssets).sprites["3_" + (i + 1)];
                levels[i].raycastTarget = false;
            }
            else // 非锁住的项
            {
                levels[i].raycastTarget = true;
                if (i == AppConfigs.getLevelLockNum() - 1)//当前待解锁
                {
                    levels[i].sprite = ResManager.Instance.GetAsset("map/map.xml", ResManager.AssetPath.StreamingAssets).sprites["1_" + (i + 1)];                
                }
                else  //已解锁的项
                {
                    levels[i].sprite = ResManager.Instance.GetAsset("map/map.xml", ResManager.AssetPath.StreamingAssets).sprites["2_" + (i + 1)];
                }
            }
        }
    }
    private Particle2DUGUI showUGUIParticle(string path, Transform parent, Vector3 postion)
    {
        // Loads the prefab from Resources, then works on a new instance placed under parent at the
        // given local position with unit scale.
        Particle2DUGUI particle = Resources.Load<Particle2DUGUI>(path);
        particle = Object.Instantiate<Particle2DUGUI>(particle);
        particle.transform.SetParent(parent);
        particle.transform.localScale = Vector3.one;
        particle.rectTransform.localPosition = postion;
        particle.Play();
        return particle;
    }
    void Update()
    {
    }
    public void OnClickLevel(GameObject obj)
    {
        // Input stays blocked until the head finishes moving, which stops a second click from
        // starting another move.
        SingleTon<GameHelper>.Instance.addInterceptLayer();
        AudioManager.Instance.PlaySoundEffect("UI/button_shop_pop", 1, 0, true);
        levelName = obj.name;
        StartCoroutine(goNext());

    }
    IEnumerator goNext()
    {
        // Only the last character is parsed, so a name such as "level4" gives 4 and levels above 9
        // cannot be named.
        int index = int.Parse(levelName.Substring(levelName.Length - 1));
        AppConfigs.levelNum = index;
        int lastIndex = AppConfigs.getHeadLevel();
        AppConfigs.setHeadLevel(index);
        if (lastIndex != index)
        {
            Sequence mySequence = DOTween.Sequence();
            if (lastIndex > index)
            {
                // Moving back, the head visits each lower level in turn. With lastIndex 5 and
                // index 2, i = 2, 3, 4 targets allPoint[3], [2], [1], which are levels 4, 3 and 2.
                for (int i = index; i < lastIndex; i++)
                {
                    mySequence.Append(head.DOLocalMove(allPoint[lastIndex - 2 + index - i], 0.8f));
                }
            }
            else
            {
                // Moving forward, allPoint[i] is level i+1. With lastIndex 2 and index 4, the
                // targets are allPoint[2] then [3], 0.8 s each.
                for (int i = lastIndex; i < index; i++)
                {
                    mySequence.Append(head.DOLocalMove(allPoint[i], 0.8f));
                }
            }
            mySequence.OnComplete(() =>
            {
                SingleTon<NotificationCenter>.Instance.postNotificationEvent("jumpToGuide");
                SingleTon<GameHelper>.Instance.removeInterceptLayer();
            });
            mySequence.Play();
        }
        else
        {
            // Clicking the level the head already sits on still waits half a second before moving
            // on.
            yield return new WaitForSeconds(0.5f);
            SingleTon<NotificationCenter>.Instance.postNotificationEvent("jumpToGuide");
            SingleTon<GameHelper>.Instance.removeInterceptLayer();
        }
    }

    public void onMoreGameClicked()
    {
        // The argument 2 is passed through to the plugin unchanged.
        PluginManager.Instance.moreGame.show(2);
    }
}
