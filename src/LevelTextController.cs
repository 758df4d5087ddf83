/*
 * Base for dialogue layers. Start launches Load, which waits a frame, has the subclass fill words
 * and sounds in initText, and passes them to the TextManager. Load also hooks onTextDone and, when
 * isAuto is set, shows the first text after beginDelay. Each finished line calls changeText with
 * its index; the last posts "jumpNextScene", which the scene managers listen for. The class also
 * owns the textures it loads onto Spine slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;


public class LevelTextController : BaseLayer
{
    public TextManager textManager;
    protected string[] words;
    protected string[] sounds;
    protected float beginDelay;
    protected bool isAuto = true;
    /// <summary>
    /// Holds one texture per slot, so a replaced texture can be destroyed and the rest freed in
    /// OnDestroy.
    /// </summary>
    private Dictionary<Slot, Texture2D> _cache = new Dictionary<Slot, Texture2D>();
    protected override void Start()
    {
        base.Start();
        StartCoroutine(Load());

    }
    IEnumerator Load()
    {
        // Waiting until the end of the frame lets Start methods that run in the same frame set
        // fields such as isAuto and beginDelay before they are read.
        yield return new WaitForEndOfFrame();
        initText();
        textManager.setData(words, sounds);
        textManager.onTextEnd = onTextDone;
        StartCoroutine(show(isAuto, beginDelay));
        OnLoadedComplete();
    }

    //加载完资源后，才继续
    protected override void OnLoadedComplete()
    {
        base.OnLoadedComplete();

    }
    protected virtual void initText()
    {

    }
    IEnumerator show(bool isAuto, float delay)
    {
        if (isAuto)
        {
            yield return new WaitForSeconds(delay);
            textManager.showText();
        }
    }
    protected void CreateAttachmentByTexture(Slot slot, string path)
    {
        ResManager.Instance.LoadTexture2DFromStreamingAsset(path + ".png", texture => {
            // If the slot already had a loaded texture, it is destroyed before the new one takes
            // its place in the cache.
            if (_cache.ContainsKey(slot))
            {
                DestroyImmediate(_cache[slot]);
            }
            SingleTon<GameHelper>.Instance.CreateAttachmentByTexture(slot, texture);
            _cache[slot] = texture;

        }, true, true, null, true);

    }
    protected virtual void onTextDone(bool allDone, int index)
    {
        if (allDone)
        {
            // After the last line, control passes to the scene manager through the notification,
            // not by loading a scene here.
            jumpToNextScene();
        }
        else
        {
            changeText(index);
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Frees every texture this layer loaded; textures still in use by other slots are not
        // tracked here.
        foreach(var texture in _cache.Values)
        {
            DestroyImmediate(texture);
        }
    }
    protected virtual void jumpToNextScene()
    {

        SingleTon<NotificationCenter>.Instance.postNotificationEvent("jumpNextScene");

    }
    protected virtual void changeText(int index)
    {


    }



}
