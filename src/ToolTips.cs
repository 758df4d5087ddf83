/*
 * Shows a pointing indicator at a world position, turns it to face one of eight directions and
 * bobs it with a looping tween. The overload that takes only a position picks the direction from
 * where the point lies relative to the screen center and moves the point 0.1 units farther out. It
 * then passes on to the overload that takes a direction, which sets name, position and rotation
 * and restarts the tween. tweenSeq holds the running sequence so that a later call can stop it.
 */
using UnityEngine;
using DG.Tweening;

public class ToolTips : MonoBehaviour {

    public enum Direction
    {
        FACE_DEFAULT,
        FACE_TOP,
        FACE_BOTTOM,
        FACE_LEFT,
        FACE_RIGHT,
        FACE_TOP_RIGHT,
        FACE_BOTTOM_RIGHT,
        FACE_BOTTOM_LEFT,
        FACE_TOP_LEFT
    };

	// Use this for initialization
	void Start () {
		
	}

    /// <summary>
    /// A point within 0.01 of the center height counts as level with it, and a point exactly at
    /// center x falls to the right side. Example: a point left of and above center gets
    /// FACE_BOTTOM_RIGHT and moves 0.1 left and 0.1 up. FACE_TOP and FACE_BOTTOM are never chosen
    /// here.
    /// </summary>
    public void showIndicator(Vector3 pos, string name)
    {
        Vector3 screenCenter = Native2dScreenUtil.GetScreenCenter();
        Direction dire = Direction.FACE_DEFAULT;
        Vector3 newPos = pos;
        float offset = 0.1f;
        if (pos.x < screenCenter.x)
        {
            if (pos.y > screenCenter.y - 0.01f && pos.y < screenCenter.y + 0.01f)
            {
                dire = Direction.FACE_RIGHT;
                newPos.x -= offset;
            }
            else if (pos.y > screenCenter.y)
            {
                dire = Direction.FACE_BOTTOM_RIGHT;
                newPos.x -= offset;
                newPos.y += offset;
            }
            else
            {
                dire = Direction.FACE_TOP_RIGHT;
                newPos.x -= offset;
                newPos.y -= offset;
            }
        }
        else
        {
            if (pos.y > screenCenter.y - 0.01f && pos.y < screenCenter.y + 0.01f)
            {
                dire = Direction.FACE_LEFT;
                newPos.x += offset;
            }
            else if (pos.y > screenCenter.y)
            {
                dire = Direction.FACE_BOTTOM_LEFT;
                newPos.x += offset;
                newPos.y += offset;
            }
            else
            {
                dire = Direction.FACE_TOP_LEFT;
                newPos.x += offset;
                newPos.y -= offset;
            }
        }
        // The indicator keeps its own depth instead of the target's z.
        newPos.z = transform.position.z;
        showIndicator(newPos, dire, name);
    }

    public void showIndicator(Vector3 pos, Direction dire, string name)
    {
        this.gameObject.name = name;
		this.transform.position = pos;
        Vector3 targetPos = pos;
        // The starting rotation is the current rotation, and FACE_DEFAULT keeps it. Any other
        // direction replaces it, so calling this again on the same object faces the new way.
        Vector3 dirRotation = this.transform.rotation.eulerAngles;
        float offset = 0.1f;
        float tweenTime = 0.25f;
        if (dire == Direction.FACE_BOTTOM)
        {
            // Rotations step 45 degrees per direction from FACE_BOTTOM at 0. targetPos is pos
            // moved 0.1 on the axes matching each direction, and pos is where each bounce returns.
            dirRotation = new Vector3(0, 0, 0);
            targetPos = new Vector3(pos.x, pos.y + offset, pos.z);
        }else if(dire == Direction.FACE_BOTTOM_RIGHT)
        {
            dirRotation = new Vector3(0, 0, 45);
            targetPos = new Vector3(pos.x - offset, pos.y + offset, pos.z);
        }else if(dire == Direction.FACE_RIGHT)
        {
            dirRotation = new Vector3(0, 0, 90);
            targetPos = new Vector3(pos.x - offset, pos.y, pos.z);
        }else if(dire == Direction.FACE_TOP_RIGHT)
        {
            dirRotation = new Vector3(0, 0, 135);
            targetPos = new Vector3(pos.x - offset, pos.y - offset, pos.z);
        }else if(dire == Direction.FACE_TOP)
        {
            dirRotation = new Vector3(0, 0, 180);
            targetPos = new Vector3(pos.x, pos.y - offset, pos.z);
        }else if(dire == Direction.FACE_TOP_LEFT)
        {
            dirRotation = new Vector3(0, 0, 225);
            targetPos = new Vector3(pos.x + offset, pos.y - offset, pos.z);
        }else if(dire == Direction.FACE_LEFT)
        {
            dirRotation = new Vector3(0, 0, 270);
            targetPos = new Vector3(pos.x + offset, pos.y, pos.z);
        }else if(dire == Direction.FACE_BOTTOM_LEFT)
        {
            dirRotation = new Vector3(0, 0, 315);
            targetPos = new Vector3(pos.x + offset, pos.y + offset, pos.z);
        }
        this.transform.eulerAngles = dirRotation;

        // The bounce of an earlier call stops, so only the new spot drives the position.
        if (tweenSeq != null)
            tweenSeq.Kill();
        tweenSeq = DOTween.Sequence();
        // One loop moves out to targetPos in 0.25 seconds and back to pos in another 0.25 seconds.
        tweenSeq.Append(this.transform.DOMove(targetPos, tweenTime));
        tweenSeq.Append(this.transform.DOMove(pos, tweenTime));
        // 10000 loops of about 0.5 seconds each come to roughly 83 minutes; destroying the object
        // or the next call stops it.
        tweenSeq.Play().SetLoops(10000);

    }

    /// <summary>
    /// Sequence of the current bounce; it stays null until the first call.
    /// </summary>
    Sequence tweenSeq;
}
