/*
 * Runs a connect-the-dots popup. After the open animation, the book flips two pages, its dots
 * appear one at a time, and a looping hand tween shows the path to follow. Update then reads the
 * mouse and moves a 1-based progress counter forward only when the pointer drags from the current
 * dot onto the next one, which lights that dot and the line between them. Reaching the sixth dot
 * ends the game, plays a particle and closes the popup. Closing reports the result through
 * closeAction, then preloads textures before opening the Level 6 opening scene.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class BookGame : BasePopManager
{
    public Image book;
    public Image[] dots;

    public Image[] lines;

    public CircleCollider2D[] colliders;

    public Action<bool> closeAction;

    public Image hand;

    /// <summary>
    /// Set once the sixth dot is reached and passed to closeAction when the popup closes.
    /// </summary>
    private bool isDone = false;

    /// <summary>
    /// 1-based number of the dot the current drag is coming from.
    /// </summary>
    private int startDot = 0;

    /// <summary>
    /// 1-based number of the dot last found under the pointer while the button is held.
    /// </summary>
    private int endDot = 0;

    /// <summary>
    /// 1-based number of the dot the player must drag from next; it reaches 6 when every line is
    /// drawn.
    /// </summary>
    private int curDot = 1;

    /// <summary>
    /// Blocks all input in Update until OpenBook has finished its demonstration.
    /// </summary>
    private bool isShowEnd =false;
    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();

        AudioManager.Instance.PlaySoundEffect("sounds/levels/level6/book");
    }
    protected override void AfterAnimation()
    {
        StartCoroutine(OpenBook());
    }

    IEnumerator OpenBook()
    {
        //前两页为翻书效果
        for(int i=0;i<2;++i)
        {
            yield return new WaitForSeconds(0.3f);
            // Page sprites are keyed by number, so the two flips show "2" and then "3".
            book.sprite = ResManager.Instance.GetAsset("levels/level6/book_game.xml").sprites[""+(i+2)];
        }

        foreach (Image img in dots)
        {
            yield return new WaitForSeconds(0.2f);

            img.enabled = true;
        }
        //放置手势
        hand.transform.localPosition = dots[0].transform.localPosition + new Vector3(45,-40,0);

        //给一个可参考的位置
        yield return new WaitForSeconds(0.5f);


        Sequence showLine = DOTween.Sequence();

        foreach (Image img in dots)
        {
            showLine.Append(hand.transform.DOLocalMove(img.transform.localPosition + new Vector3(45, -40, 0), 0.5f));
            // Each dot is hidden right after its hand move is queued, so the hand replays the
            // route while the dots stay invisible until the player lights them.
            img.enabled = false;
        }
        // A loop count of -1 repeats the demonstration until the popup closes.
        showLine.SetLoops(-1);

        showLine.Play();

        isShowEnd = true;

        hand.enabled = true;
    }

    private void Update()
    {
        if(!isShowEnd)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            for (int i = 0; i < colliders.Length; ++i)
            {
                if (SingleTon<GameHelper>.Instance.isPointInRect(Input.mousePosition, colliders[i]))
                {
                    // Only the first collider under the pointer is used, and only a press on the
                    // first one shows its dot and hides the hint hand.
                    startDot = i + 1;

                    if (i == 0)
                    {
                        dots[0].enabled = true;
                        hand.enabled = false;
                    }
                    break;
                }
            }
        }
        if(Input.GetMouseButton(0))
        {
            for (int i = 0; i < colliders.Length; ++i)
            {
                if (SingleTon<GameHelper>.Instance.isPointInRect(Input.mousePosition, colliders[i]))
                {
                    endDot = i + 1;
                    // The game moves forward only from the current dot to the next. For example,
                    // with curDot 2 and startDot 2, reaching collider 2 gives endDot 3, which
                    // lights dots[2] and lines[1] and makes curDot 3. Skipping a dot or going
                    // backward fails the difference test.
                    if(endDot-startDot==1 && startDot == curDot)
                    {
                        AudioManager.Instance.PlaySoundEffect("UI/ding");

                        colliders[startDot - 1].enabled = false;//点击过后的点碰撞体取消；
                        startDot = endDot;
                        ++curDot;
                        dots[i].enabled = true;

                        lines[i - 1].enabled = true;
                        // curDot becomes 6 after the fifth step, so the game needs six dots, six
                        // colliders and five lines.
                        if (curDot == 6)
                        {
                            AudioManager.Instance.PlaySoundEffect("UI/shiny");

                            colliders[5].enabled = false;
                            isDone = true;

                            StartCoroutine(DelayClose());
                        }
                    }
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            // Releasing the button before any progress hides the first dot again.
            if (curDot == 1 && dots[0].enabled)
            {
                dots[0].enabled = false;
            }
        }
    }


    IEnumerator DelayClose()
    {
        showUGUIParticle("prefeb/dressParticle", GameObject.Find("Canvas").transform, new Vector3(0, 0,0));
        yield return new WaitForSeconds(2);
        this.close();
    }

    /// <summary>
    /// Loads a particle prefab from Resources, clones it under parent, resets its scale, places it
    /// at a local position, then starts it.
    /// </summary>
    protected  Particle2DUGUI showUGUIParticle(string path, Transform parent,Vector3 postion)
    {
        
        Particle2DUGUI particle = Resources.Load<Particle2DUGUI>(path);
        particle = Instantiate<Particle2DUGUI>(particle);
        particle.transform.SetParent(parent);
        particle.transform.localScale = Vector3.one;
        particle.GetComponent<RectTransform>().localPosition = postion;
        particle.Play();
        return particle;
    }

    protected override void OnCloseAction()
    {
        if (closeAction != null)
        {
            closeAction(isDone);
        }
        // These textures are queued for the next scene; AfterCacheLoaded then starts loading the
        // opening scene asynchronously.
        string[] paths = { "SpineRes/elissa/skeleton.png", "SpineRes/rebecca/skeleton.png", "SpineRes/rebecca/skeleton2.png"};
        ResManager.AssetType[] assetTypes = { ResManager.AssetType.Texture2D, ResManager.AssetType.Texture2D, ResManager.AssetType.Texture2D};
        this.loadNextCache(paths, assetTypes);
    }
    protected override void AfterCacheLoaded()
    {
        SceneManager.LoadSceneAsync(MyScenesConfigs.Level6OpenningScene1);
    }
}
