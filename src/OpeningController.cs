/*
 * Plays the intro story before the map. Awake subscribes to "LoadedComplate", and the handler
 * unsubscribes at once and starts Load, so the story starts only once. Start enters the story
 * module and starts the background music. Load waits a frame, builds eleven narration lines with
 * numbered sound paths, and hands them to the TextManager to show. As lines advance, onTextDone
 * swaps the background sprite at chosen indexes. After the last line it posts "jump2Map", which
 * OpeningManager handles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpeningController : MonoBehaviour
{
    public Transform background;
    public TextManager textManager;

    public Sprite[] bgs;

    void Awake()
    {
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("LoadedComplate", onLoadedComplate);
    }


    void Start()
    {
        ModuleManager.Instance.EnterModule("salon2.0_noncore_story", false);
        AudioManager.Instance.PlayBgMusic("sounds/bg/openning", true, true);

    }
    void onLoadedComplate(Notification curNoti)
    {
        // Unsubscribing before starting Load means a second "LoadedComplate" cannot start the
        // story again.
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("LoadedComplate", onLoadedComplate);
        StartCoroutine(Load());
    }
    IEnumerator Load()
    {
        yield return new WaitForEndOfFrame();
        string[] words = {
            "Previously on Little Mermaid’s Love Story…",
            "Elissa is a beautiful mermaid princess living in the palace under the sea.",
            "With the help of a birthday fairy, Rebecca, Elissa’s dream of being a human girl came true on her 12th birthday.",
            "She went to Golden Coast town with Rebecca.",
            "One day, she met Thomas. They fell for each other at first sight. Thomas even invited her to a pool party.",
            "At the party, she accidentally fell into the pool and became a mermaid.",
            "Everybody, including Thomas, was shocked to see her as a mermaid.",
            "Rebecca gave her two choices. One, go back to the ocean and never come back.",
            "Or two, erase everyone’s memory and she can stay.",
            "Elissa didn’t want to go back to the ocean. She wanted to meet Thomas.",
            "So she chose to remove their memory. She has been thinking of Thomas ever since..."
        };
        // Sizing from words keeps one sound per line; i = 0 gives "sounds/openning/1", up to
        // "sounds/openning/11".
        string[] sounds = new string[words.Length];
        for (int i = 0; i < sounds.Length; i++)
        {
            sounds[i] = "sounds/openning/" + (i + 1);
        }
        textManager.setData(words, sounds);
        textManager.showText();
        textManager.onTextEnd = onTextDone;

    }


    void changeTexture(Sprite sprite)
    {
        // The background must carry a SpriteRenderer, or srend is null and the next line throws.
        SpriteRenderer srend = background.GetComponent<SpriteRenderer>();
        srend.sprite = sprite;
    }
    void onTextDone(bool allDone, int index)
    {
        if (allDone)
        {
            SingleTon<NotificationCenter>.Instance.postNotificationEvent("jump2Map");

        }
        else
        {
            // Indexes 2, 4, 5, 7 and 9 use bgs[0] to bgs[4], so bgs needs at least five sprites;
            // other indexes keep the current background.
            if (index == 2)
            {
                changeTexture(bgs[0]);
            }
            else if (index == 4)
            {
                changeTexture(bgs[1]);
            }
            else if (index == 5)
            {
                changeTexture(bgs[2]);
            }
            else if (index == 7)
            {
                changeTexture(bgs[3]);
            }
            else if (index == 9)
            {
                changeTexture(bgs[4]);
            }
        }
    }
    void OnDestroy()
    {

        // This removes the handler in case the notification never arrived before the object was
        // destroyed.
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("LoadedComplate", onLoadedComplate);
    }

}
