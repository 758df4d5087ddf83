/*
 * Level 5 ending runs two dialogue passes, with changeText, fed by onTextDone, driving the
 * pictures. In the first pass (pageIndex 1) each index swaps the background to h(index+1). At
 * index 2, StartRemember fades the material's "_Gray" value up, shows four flashback images,
 * restores h3, fades back to colour and loads three new lines into textManager. In the second
 * pass, index 1 shows h4 and index 3 starts Jump. jumpToNextScene is emptied, so only Jump reaches
 * the base transition.
 */
using UnityEngine;
using System.Collections;

public class Level5EndingController : LevelTextController
{

    public SpriteRenderer background;
    public Material mat;

    protected override void Start()
    {
        base.Start();

        // The scene starts in full colour, and StartRemember animates this value later.
        mat.SetFloat("_Gray", 0.0f);
        AudioManager.Instance.PlayBgMusic("sounds/bg/lv5_2", true, true);
    }
    /// <summary>
    /// Holds the current "_Gray" value so each fade continues from where the last one stopped.
    /// </summary>
    private float grayAmount = 0.0f;
    protected override void initText()
    {
        words = new string[]{"Oh, Thomas is here! He is walking towards me and smiling?! So... he remembers?! Oh God! I’m so happy.",
            "Oh, No! Thomas! Help! Not again..."};
        sounds = new string[] { "sounds/levels/level5/oh", "sounds/levels/level5/no"};
    }

    /// <summary>
    /// Holds 1 during the first dialogue and 2 after StartRemember has started.
    /// </summary>
    private int pageIndex = 1;

    protected override void jumpToNextScene()
    {
    }
    protected ParticleSystem showUnityParticle(string path, Transform parent, Vector3 postion)
    {
        ParticleSystem unityParticle = Resources.Load<ParticleSystem>(path);
        unityParticle = Instantiate(unityParticle);
        unityParticle.transform.SetParent(parent);

        unityParticle.transform.localScale = Vector3.one;
        unityParticle.transform.localPosition = postion;
        unityParticle.Play();

        return unityParticle;

    }
    private IEnumerator Jump()
    {
        showUnityParticle("prefeb/particles_finishlevel", GameObject.Find("Canvas").transform, new UnityEngine.Vector3(0.0f, -561.0f, 1.0f));
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0, true); 
        yield return new WaitForSeconds(2);
        base.jumpToNextScene();
    }

    protected override void changeText(int index)
    {

        if (pageIndex ==1)
        {
            // For example, index 0 loads "levels/level5/h1" and index 2 loads "h3".
            string path = "levels/level5/h" + (index + 1);

            Texture2D texture = Resources.Load<Texture2D>(path);
            // A new sprite is built over the whole texture with a centred pivot on each call.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

            background.sprite = sprite;

				if (index == 2) {
				// pageIndex is switched before the coroutine starts, so later calls take the
				// second branch.
				pageIndex = 2;
					StartCoroutine (StartRemember ());
				}
        }
        else if (pageIndex ==2)
        {
            if (index==1)
            {
                string path = "levels/level5/h4";

                Texture2D texture = Resources.Load<Texture2D>(path);
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

                background.sprite = sprite;
            }
            else if (index ==3)
            {
               StartCoroutine(Jump());
            }
        }
 


    }
    private IEnumerator StartRemember()
    {
        yield return new WaitForSeconds(1.0f);
        // The value rises by 0.05 every 0.05 s, about 20 steps or roughly 1 second. Float rounding
        // can overshoot, so the value is set to exactly 1 afterwards.
        while (grayAmount<1)
        {
            grayAmount += 0.05f;
            mat.SetFloat("_Gray", grayAmount);
            yield return new WaitForSeconds(0.05f);
        }
        grayAmount = 1.0f;
        mat.SetFloat("_Gray", grayAmount);
        string path = string.Empty;
        Texture2D texture = null;
        Sprite sprite = null;
        // Flashback images 1 to 4 are each shown for 1.5 s, about 6 seconds in total.
        for (int i = 0;i<4;i++)
        {
            path = "levels/level5/" + (i + 1);
            texture = Resources.Load<Texture2D>(path);
            sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

            background.sprite = sprite;

			yield return new WaitForSeconds (1.5f);
        }

        path = "levels/level5/h3";
        texture = Resources.Load<Texture2D>(path);
        sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        background.sprite = sprite;

        // The value falls by 0.04 every 0.04 s, about 25 steps, and is then clamped to exactly 0.
        while (grayAmount > 0)
        {
            grayAmount -= 0.04f;
            mat.SetFloat("_Gray", grayAmount);
            yield return new WaitForSeconds(0.04f);
        }
        grayAmount = 0.0f;
        mat.SetFloat("_Gray", grayAmount);

        // The old lines are replaced and pushed to textManager with setData, and showText starts
        // the second pass.
        words = new string[]{"You! You are Elissa! I remember! You fell… I didn’t catch you.\nYou… You are a mermaid!",
            "Thomas! ",
            "I will never let you fall again, Elissa."};
        sounds = new string[] { "sounds/levels/level5/you", "sounds/levels/level5/thomas", "sounds/levels/level5/will" };
        textManager.setData(words, sounds);
        textManager.showText(Vector3.zero);
    }
    protected override void onTextDone(bool allDone, int index)
    {
        // allDone is ignored, so every finished line is routed to changeText.
        changeText(index);
    }
}
