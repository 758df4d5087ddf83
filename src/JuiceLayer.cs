/*
 * Runs a pouring popup in which the player drags one of several bottles onto a target. The drop
 * hides the bottle, tilts a bottle image 90 degrees, plays its pour frames and raises the water
 * level, then re-enables the controls. The numeric suffix of the dragged object's name picks every
 * sprite used and is passed with isDone to closeAction. Drags with a Video lock type are kept in
 * lockDrags, unlocked on the event_unlock_level notification, and have clicking paused during a
 * pour.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class JuiceLayer : BasePopManager
{
	public UGUIDrag[] drags;

	public Image water;

	public Image liquid;

	public Image bottle;

	private List<UGUIDrag> lockDrags = new List<UGUIDrag>();

	protected override void Start()
	{
		base.Start();
		NotificationCenter.Instance.AddNotificationEvent("event_unlock_level",UnlockLevel);
		foreach (var drag in drags)
		{
			drag.OnBeginDragAction += OnBeginDragAction;
			if (drag.GetComponent<CollisionTriggerTool>().lockType == BaseTool.LockType.Video)
			{
				lockDrags.Add(drag);
			}
		}

		Sequence seq = DOTween.Sequence();
		seq.Append(liquid.transform.DOBlendableLocalMoveBy(new Vector2(0, -4), 0.15f));
		// The liquid stream jiggles 4 units down and back every 0.3 s for as long as the object
		// lives.
		seq.Append(liquid.transform.DOBlendableLocalMoveBy(new Vector2(0, 4), 0.15f)).SetLoops(-1);
		seq.Play();
	}

	private void UnlockLevel(Notification no)
	{
		foreach (var drag in lockDrags)
		{
			if (drag.transform.childCount > 0)
			{
				drag.GetComponent<CollisionTriggerTool>().Unlock();
			}
		}
	}

	private int index = 0;

	void OnBeginDragAction(UGUIDrag drag, PointerEventData data)
	{
		string name = drag.name;
		// No one is subtracted here: a name ending in 3 selects water_3, guozhi_3_* and
		// shuiliu_3_1.
		index = int.Parse(name.Substring(name.Length - 1));
		curDrag = drag;
	}

	private UGUIDrag curDrag = null;

	public void onSpriteEnterRect()
	{
		if (curDrag != null)
		{
			// Water starts 150 below, and ChangeTexture raises it by 150, so it ends at local y 0.
			water.transform.localPosition = new Vector3(0, -150, 0);
			closeBtn.image.color = Color.gray;
			closeBtn.enabled = false;
			curDrag.GetComponent<CollisionTriggerTool>().removeIndicators();
			curDrag.BackPosition();
			foreach (var drag in drags)
			{
				drag.enabled = false;
			}
			foreach (var drag in lockDrags)
			{
				if (drag.transform.childCount > 0)
				{
					drag.GetComponent<CollisionTriggerTool>().setCanClick = false;
				}
			}

			curDrag.GetComponent<Image>().enabled = false;
			water.sprite = ResManager.Instance.GetAsset("levels/level2/level2_use.xml").sprites["water_" + index];
			bottle.transform.eulerAngles = new Vector3(0, 0, 0);
			bottle.sprite = ResManager.Instance.GetAsset("levels/level2/level2_use.xml").sprites["guozhi_" + index + "_1"];
			bottle.enabled = true;
			// The bottle is reset upright for each pour and turns 90 degrees in one second before
			// the stream starts.
			bottle.transform.DOBlendableLocalRotateBy(new Vector3(0, 0, 90), 1).OnComplete(ChangeTexture);
		}
	}

	private void ChangeTexture()
	{
		AudioManager.Instance.PlaySoundEffect("sounds/levels/level1/pour1", 1, 0, true);
        liquid.sprite = ResManager.Instance.GetAsset("levels/level2/level2_use.xml").sprites["shuiliu_" + index + "_1"];
		liquid.enabled = true;
		water.transform.DOBlendableLocalMoveBy(new Vector2(0, 150), 3.5f).OnComplete(PourEnd);

		StartCoroutine(BottleProcess());
	}

	IEnumerator BottleProcess()
	{
		// Shows frames guozhi_<index>_2 to _5, 0.2 s apart, about 0.8 s in all, while the water
		// rises over 3.5 s.
		for (int i = 0; i < 4; i++)
		{
			bottle.sprite = ResManager.Instance.GetAsset("levels/level2/level2_use.xml").sprites["guozhi_" + index + "_" + (i + 2)];
			yield return new WaitForSeconds(0.2f);
		}
	}

	private bool isDone = false;

	void PourEnd()
	{
		closeBtn.image.color = Color.white;
		closeBtn.enabled = true;

		liquid.enabled = false;
		bottle.enabled = false;

		isDone = true;
		curDrag.GetComponent<Image>().enabled = true;
		foreach (var drag in drags)
		{
			// Drags that have a child object stay disabled; only those with no children are turned
			// back on.
			if (drag.transform.childCount < 1)
			{
				drag.enabled = true;
			}
		}

		foreach (var drag in lockDrags)
		{
			if (drag.transform.childCount > 0)
			{
				drag.GetComponent<CollisionTriggerTool>().setCanClick = true;
			}
		}
	}

	public Action<bool, int> closeAction = null;

	protected override void OnCloseAction()
	{
		if (closeAction != null)
		{
			closeAction(isDone, index);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Removed here so the notification centre no longer calls UnlockLevel on a destroyed
		// layer.
		NotificationCenter.Instance.RemoveNotificationEvent("event_unlock_level", UnlockLevel);
	}
}
