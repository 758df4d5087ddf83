/*
 * Runs the level's ice-cream stage. Items dragged from the first scroll view onto colliders either
 * start a pouring sequence ("guozhi") or fill the second, clickable scroll view with eight
 * variants. Each category finished for the first time puts a tick on its first-scroll-view item
 * and raises total, and at five the next button appears. Clicking next hides both scroll views and
 * starts the dialogue; onTextDone poses the two Spine characters line by line and, after the last
 * line, posts "jump2End".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine.UI;

public class Level2Controller : LevelController
{
		public SkeletonAnimation elissa;
		public SkeletonAnimation thomas;
		/// <summary>
		/// Slots are looked up once in Start; the hidden slots below are set to alpha 0 so they
		/// draw fully transparent.
		/// </summary>
		private Slot hair;
		private Slot bottom;
		private Slot top;
		private Slot hairBack;

		public SpriteRenderer cream;

		public TextManager textManager;
		/// <summary>
		/// Set on every drop in onSpriteEnterRect; onSecondScrollViewClicked reads its local
		/// position, so a drop must come before any second-view click.
		/// </summary>
		private Collider2D curCollider;


		public Image bottle;
		public Image liquid;
		//已完成的数量
		private int total = 0;

		protected override void Start ()
		{
		base.Start ();
		// The first view only lets items be dragged out, while the second only scrolls and takes
		// clicks.
		scrollView1.canDrag = true;
		scrollView1.canClick = false;
		scrollView1.canScroll = false;


		scrollView2.canDrag = false;
		scrollView2.canClick = true;
		scrollView2.canScroll = true;


		hair = elissa.skeleton.FindSlot ("hair_1");
		hairBack = elissa.skeleton.FindSlot ("hair_2");
		top = elissa.skeleton.FindSlot ("top");
		bottom = elissa.skeleton.FindSlot ("buttom");

		//把疑似必现bug的部位先隐藏。。
		elissa.skeleton.FindSlot ("chain").a = 0;
		elissa.skeleton.FindSlot ("dizuo").a = 0;
		elissa.skeleton.FindSlot ("crystal").a = 0;
		elissa.skeleton.FindSlot ("glass2").a = 0;

		thomas.skeleton.FindSlot ("t/top2").a = 0;
		//初始换装
		CreateAttachmentByTexture(hair,"levels/level3/hair/1_1");
		CreateAttachmentByTexture(hairBack,"levels/level3/hair/1_2");
		CreateAttachmentByTexture(top, "levels/level3/top/1");
		CreateAttachmentByTexture(bottom, "levels/level3/buttom/1");
		}

		protected override Sprite getSprite(int index){
		// The lookup key is the chosen item's name, not the index; the base sprite is used only
		// when this returns no sprite.
		Sprite sprite = ResManager.Instance.GetAsset("levels/level2/level2_use.xml",ResManager.AssetPath.StreamingAssets).sprites[choosName];
     		if (sprite) {
				return sprite;
		}
			return base.getSprite (index);
		}

		protected override void onSpriteEnterRect(Collider2D collider,Vector3 position){
				
                   //记录碰到的东西
                   curCollider = collider;
			if (choosName == "guozhi") {
				//冰激凌
   
					//把第一个scrollView的框框隐藏。
	  				hideFirstScrollView ();
				bottle.enabled = true;
				//先翻转
				bottle.transform.DOBlendableLocalRotateBy (new Vector3 (0, 0, 90), 1).OnComplete(ChangeTexture);


			} else {
				//处理其他icecream可交互的item
				Sprite[] sprites = new Sprite[8];
				string[] names = new string[sprites.Length];
				// Builds eight options: with choosName "danjuan", sprite keys run
				// "danjuan_1".."danjuan_8" and item names "danjuan_2_1".."danjuan_2_8".
				for (int i = 0; i < sprites.Length; i++) {
					sprites [i] = ResManager.Instance.GetAsset ("levels/level2/level2_banner2.xml", ResManager.AssetPath.StreamingAssets).sprites [choosName + "_" + (i + 1)];
					names [i] = choosName + "_2_" + (i + 1);
				}
				scrollView2.setData (sprites,names);
				changeScrollView ();
			}
		}

	//倒果汁
	private void ChangeTexture(){
		// Runs as the tilt tween's completion callback, then hands the timed frames to
		// BottleProcess.
		AudioManager.Instance.PlaySoundEffect ("sounds/levels/level1/pour1");
		//效果
		liquid.sprite = ResManager.Instance.GetAsset("levels/level2/level2_use.xml",ResManager.AssetPath.StreamingAssets).sprites["shuiliu_1_1"];
		liquid.enabled = true;

		StartCoroutine (BottleProcess ());
	}


	//挤果汁的过程
	IEnumerator BottleProcess(){
		


		// Shows frames "guozhi_1_2" to "guozhi_1_5", 0.2 s apart, so the squeeze lasts about 0.8 s
		// before the 3 s hold.
		for (int i = 0; i < 4; i++) {
			
			bottle.sprite = ResManager.Instance.GetAsset ("levels/level2/level2_use.xml", ResManager.AssetPath.StreamingAssets).sprites ["guozhi_1_" + (i + 2)];
			yield return new WaitForSeconds (0.2f);
		}

		yield return new WaitForSeconds (3f);
		bottle.enabled = false;
		liquid.enabled = false;
		// Zeroing the rotation and restoring frame "guozhi_1_1" makes the next pour start upright,
		// because the tilt is relative.
		bottle.transform.eulerAngles = Vector3.zero;

		bottle.sprite = ResManager.Instance.GetAsset ("levels/level2/level2_use.xml", ResManager.AssetPath.StreamingAssets).sprites ["guozhi_1_1"];

		// The first cream sprite appears, and addDone ticks the "guozhi" item, since choosName
		// still holds it.
		cream.sprite = ResManager.Instance.GetAsset ("levels/level2/level2_use.xml", ResManager.AssetPath.StreamingAssets).sprites ["cream_1"];
		addDone ();
		Sprite[] sprites = new Sprite[8];
		string[] names = new string[sprites.Length];
		for (int i = 0; i < sprites.Length; i++) {
			sprites [i] = ResManager.Instance.GetAsset ("levels/level2/level2_banner2.xml", ResManager.AssetPath.StreamingAssets).sprites ["cream_" + (i + 1)];
			names [i] = "cream_2_" + (i + 1);
		}
		scrollView2.setData (sprites,names);

		//下一个scroll
		showSecondScrollView ();


		isFirstShow = false;

	}

    IEnumerator Talk()
    {
        yield return new WaitForSeconds(2f);

        // Thomas slides 4 units left over half a second, two seconds after next is clicked.
        thomas.transform.DOBlendableLocalMoveBy(new Vector2(-4,0), 0.5f);

		// words and sounds are parallel: entry i of each is shown and played together, eleven of
		// each.
		string[] words = new string[]{"I’d like a vanilla ice-cream, please.",
			"THOMAS! I can’t believe it!",
			"Uh… Hello… Who are you?",
			"Thomas! I’m Elissa!",
			"Elissa?... Uh… Sorry, you got the wrong person.",
			"Oh... I am sorry… I mean… Nice to meet you, Thomas!",
			"Nice to meet you too. Elissa… How do you know my name? Have we met before?",
			"Maybe you don’t remember… But we met.",
			"Eh… Sorry, I must have forgotten. Anyway, have a good day!",
			"Thank you! You too…",
			"Thomas doesn’t remember me after all…"};
		
		string[] sounds = new string[]{"sounds/levels/level2/Ilike",
			"sounds/levels/level2/thomasbelieve",
			"sounds/levels/level2/uh",
			"sounds/levels/level2/thomas",
			"sounds/levels/level2/elissa",
			"sounds/levels/level2/oh",
			"sounds/levels/level2/nice",
			"sounds/levels/level2/maybe",
			"sounds/levels/level2/eh",
			"sounds/levels/level2/thank",
			"sounds/levels/level2/remember"};


        textManager.setData(words, sounds);
        textManager.showText(Vector3.zero);
        // TextManager calls this back for each line and once more with allDone set.
        textManager.onTextEnd = onTextDone;
    }

    public override void onNextClicked()
    {
        // The global level counter rises on every click of next, before the dialogue starts.
        AppConfigs.levelCount++;
        AppConfigs.judgeMapLock();
        hideFirstScrollView();
        hideSecondScrollView();
        setNextVisibled(false);
        StartCoroutine(Talk());

    }

    IEnumerator Jump()
    {
        yield return new WaitForSeconds(0.5f);
        SingleTon<NotificationCenter>.Instance.postNotificationEvent("jump2End");
    }

		private void onTextDone(bool allDone,int index){
        if (allDone)
        {
            elissa.AnimationState.SetAnimation(0, "daiji", true);
            StartCoroutine(Jump());
            return;
        }
        if (index == 1) {
            elissa.AnimationState.SetAnimation(0, "lv2_2", true);
            thomas.AnimationState.SetAnimation(0, "daiji", true);
        } else if (index == 2) {
            //谁在说话就把谁摆弄一下造型。 
				elissa.AnimationState.SetAnimation(0, "daiji", true);
				thomas.AnimationState.SetAnimation(0, "lv2_2", true);
			} else if (index == 10) {
				elissa.AnimationState.SetAnimation(0, "lv2_7", true);
				thomas.AnimationState.SetAnimation(0, "daiji", true);
            thomas.transform.DOBlendableLocalMoveBy(new Vector2(-10, 0), 1f);
			} else {

				//偶数那个
				if (index % 2 == 0) {
					elissa.AnimationState.SetAnimation (0, "daiji", true);
					thomas.AnimationState.SetAnimation (0, "lv2_4", true);
				} else {
					elissa.AnimationState.SetAnimation (0, "lv2_7", true);
					thomas.AnimationState.SetAnimation (0, "daiji", true);
				}

			}
		}


		protected override void onSecondScrollViewClicked (int index, Vector3 nowPoint)
		{
		base.onSecondScrollViewClicked (index, nowPoint);
		// Marks the category that was dropped, then plays the particle at the collider it landed
		// on.
		addDone ();
		showUGUIParticle ("prefeb/smallParticle", GameObject.Find ("Canvas/collisionLayer").transform, curCollider.transform.localPosition);
		AudioManager.Instance.PlaySoundEffect ("UI/magic");
	
		}
		//添加".."样式的对勾
		private void addDone(){
		// The last scroll-view item whose name equals choosName is the one that gets the tick.
		Image image=null ;
		foreach (ScrollViewItem item in scrollView1.getItems()) {
			if (item.name == choosName) {
				image = item.GetComponent<Image> ();
			}
		}

		// A tick is added only once per item, so picking the same category again does not raise
		// total; five different categories show next.
		if (!image.transform.Find ("done")) {
			GameObject go = new GameObject ();
			go.name = "done";
			Image img = go.AddComponent<Image> ();
			Texture2D texture = Resources.Load<Texture2D> ("levels/gougou");
			// The sprite spans the whole loaded texture with a centered pivot.
			Sprite tickSprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
			img.sprite = tickSprite;
			img.SetNativeSize ();
			img.transform.SetParent (image.transform);
			img.transform.localScale = Vector3.one;
			// Offsets the tick 30 right and 30 down from the item's center.
			img.transform.localPosition = new Vector2 (30, -30);

			//进度

				total++;
				if (total == 5) {
					setNextVisibled (true);
				}

		}


	}

		protected override void OnLoadedComplete ()
		{
			base.OnLoadedComplete ();
		}
}
