/*
 * Captures the area around this object, or between two marker points, as renderCamera sees it,
 * drawing only the chosen target hierarchies. Capture moves each target's subtree onto the
 * "ScreenShot" layer. RenderCapture then works out a screen rectangle, and CaptureCamera renders
 * it and reads it into a Texture2D; Capture then puts the layers back. With capture true the
 * texture goes to the sprite and painter outputs, whose scale is adjusted once. With false it only
 * feeds CaculateTransparentPercent, which compares opaque pixel counts with a baseline per key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;

[ExecuteInEditMode]
public class ScreenCaptureRect : MonoBehaviour
{
	private void Start()
	{
		// captureList may be left unset; the working list then stays empty until SetCaptureList or
		// AddCaptureTarget fills it.
		if (this.captureList != null)
		{
			this._captureList = this.captureList.ToList<Transform>();
		}
	}

	/// <summary>
	/// Replaces both the array and the working list that Capture iterates with the given targets.
	/// </summary>
	public void SetCaptureList(Transform[] list)
	{
		this.captureList = list;
		this._captureList.Clear();
		this._captureList = this.captureList.ToList<Transform>();
	}

	public void AddCaptureTarget(Transform target)
	{
		this._captureList.Add(target);
	}

	/// <summary>
	/// Resetting scaleOnce lets the next capture that has outputs rescale the output transforms
	/// again.
	/// </summary>
	public void ClearAllCaptureTarget()
	{
		this.scaleOnce = false;
		this._captureList.Clear();
	}

	/// <summary>
	/// Returns null without touching layers or the camera when there are no targets; otherwise the
	/// caller owns the returned texture.
	/// </summary>
	public Texture2D Capture(bool capture = true)
	{
		if (this._captureList.Count == 0)
		{
			return null;
		}
		this.renderCamera.gameObject.SetActive(true);
		// Holds the root layer of each target at the same index, so the restore loop below can
		// pair them.
		this._captureListLayer.Clear();
		for (int i = 0; i < this._captureList.Count; i++)
		{
			Transform item = this._captureList[i];
			this._captureListLayer.Add(item.gameObject.layer);
			this.setLayer(item, LayerMask.NameToLayer("ScreenShot"));
		}
		Texture2D result = this.RenderCapture(capture);
		for (int j = 0; j < this._captureList.Count; j++)
		{
			Transform parent = this._captureList[j];
			// Restoring writes the saved root layer to the whole subtree, so a child whose layer
			// differed from its root ends up with the root's layer.
			this.setLayer(parent, this._captureListLayer[j]);
		}
		return result;
	}

	/// <summary>
	/// The first call for a key stores the opaque pixel count as that key's baseline and returns 1;
	/// later calls return the current count over the baseline. Example: a baseline of 2000 and a
	/// count of 500 give 0.25. A zero baseline gives Infinity, or NaN when the count is also zero.
	/// </summary>
	public float CaculateTransparentPercent(string key)
	{
		Texture2D texture2D = this.Capture(false);
		// With no targets there is no texture, and nothing opaque to count.
		if (texture2D == null)
		{
			return 0f;
		}
		Color[] pixels = texture2D.GetPixels();
		int opaqueCount = 0;
		foreach (Color color in pixels)
		{
			// The capture is cleared to alpha 0, so any pixel with alpha above 0.001 was drawn by
			// a target.
			if (color.a > 0.001f)
			{
				opaqueCount++;
			}
		}
		// Capture(false) hands the texture to no output, so it is destroyed here once counted.
		UnityEngine.Object.Destroy(texture2D);
		if (!this._alphaDic.ContainsKey(key))
		{
			this._alphaDic[key] = opaqueCount;
			Debug.Log("alphaCount: " + opaqueCount);
			return 1f;
		}
		Debug.Log("alphaCount: " + opaqueCount);
		Debug.Log("_alphaDic [key]: " + this._alphaDic[key]);
		return (float)opaqueCount / this._alphaDic[key];
	}

	public void ClearTransparentPercent(string key)
	{
		this._alphaDic.Remove(key);
	}

	public void ClearAllTransparentPercent()
	{
		this._alphaDic.Clear();
		this._alphaDic = new Dictionary<string, int>();
	}

	/// <summary>
	/// Recurses over the whole hierarchy under parent, setting each object's layer and logging each
	/// object visited.
	/// </summary>
	private void setLayer(Transform parent, int index)
	{
		parent.gameObject.layer = index;
		Debug.Log(string.Concat(new object[]
		{
			"======setLayer =======",
			parent.name,
			"======",
			index
		}));
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			child.gameObject.layer = index;
			this.setLayer(child, index);
		}
	}

	private Texture2D RenderCapture(bool capture = true)
	{
		// One world unit is taken as 100 pixels, so the default size of 0.5 by 0.5 gives a 50 by
		// 50 pixel rectangle.
		Vector2 sizeInPixels = this.captureSize * 100f;
		Rect rect = new Rect(0f, 0f, Screen.width, Screen.height);
		// If the zone object is active, its first two children mark opposite corners. Child 0 is
		// the bottom-left point and child 1 is the top-right point, giving x and y from child 0.
		// If they are swapped, width and height come out negative.
		if (this.m_camereZone && this.m_camereZone.activeSelf)
		{
			Vector3 bottomLeft = this.m_camereZone.transform.GetChild(0).position;
			Vector3 topRight = this.m_camereZone.transform.GetChild(1).position;
			bottomLeft = this.renderCamera.WorldToScreenPoint(bottomLeft);
			topRight = this.renderCamera.WorldToScreenPoint(topRight);
			rect.x = bottomLeft.x;
			rect.y = bottomLeft.y;
			rect.width = topRight.x - bottomLeft.x;
			rect.height = topRight.y - bottomLeft.y;
		}
		else
		{
			Vector3 screenPos = this.renderCamera.WorldToScreenPoint(base.transform.position);
			// Centers the rectangle on this object's screen position, then shifts it by
			// captureOffset in pixels. Example: screen position (540, 960), a 50 pixel size and
			// zero offset give x 515 and y 935.
			rect.x = screenPos.x - sizeInPixels.x / 2f + this.captureOffset.x;
			rect.y = screenPos.y - sizeInPixels.y / 2f + this.captureOffset.y;
			rect.size = sizeInPixels;
		}
		Texture2D texture2D = this.CaptureCamera(this.renderCamera, rect);
		if (capture)
		{
			if (this.outPutSprites != null)
			{
				// All outPutSprites share one sprite made from the texture, with its pivot at the
				// center.
				Sprite sprite = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), Vector2.one * 0.5f);
				foreach (SpriteRenderer spriteRenderer in this.outPutSprites)
				{
					spriteRenderer.sprite = sprite;
					// scaleOnce stops this multiply from compounding on every capture. The factor
					// is GetScreenWidth times 100 over the pixel width; if it returned 10.8 on a
					// 1080 pixel wide screen, the x scale would stay unchanged.
					if (!this.scaleOnce)
					{
						Vector3 localScale = spriteRenderer.transform.localScale;
						localScale.x *= Native2dScreenUtil.GetScreenWidth() * 100f / Screen.width;
						localScale.y *= Native2dScreenUtil.GetScreenHeight() * 100f / Screen.height;
						spriteRenderer.transform.localScale = localScale;
					}
				}
			}
			if (this.outPutSprite != null)
			{
				Debug.Log("======outPutSprite not null=======");
				Sprite sprite = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), Vector2.one * 0.5f);
				this.outPutSprite.sprite = sprite;
				if (!this.scaleOnce)
				{
					Vector3 localScale = this.outPutSprite.transform.localScale;
					localScale.x *= Native2dScreenUtil.GetScreenWidth() * 100f / Screen.width;
					localScale.y *= Native2dScreenUtil.GetScreenHeight() * 100f / Screen.height;
					this.outPutSprite.transform.localScale = localScale;
				}
			}
			if (this.outPutPainters != null)
			{
				foreach (RenderTexturePainter renderTexturePainter in this.outPutPainters)
				{
					renderTexturePainter.sourceTexture = texture2D;
					if (!this.scaleOnce)
					{
						Vector3 localScale = renderTexturePainter.transform.localScale;
						localScale.x *= Native2dScreenUtil.GetScreenWidth() * 100f / Screen.width;
						localScale.y *= Native2dScreenUtil.GetScreenHeight() * 100f / Screen.height;
						renderTexturePainter.transform.localScale = localScale;
					}
				}
			}
			if (this.outPutPainter != null)
			{
				this.outPutPainter.sourceTexture = texture2D;
				if (!this.scaleOnce)
				{
					Vector3 localScale = this.outPutPainter.transform.localScale;
					localScale.x *= Native2dScreenUtil.GetScreenWidth() * 100f / Screen.width;
					localScale.y *= Native2dScreenUtil.GetScreenHeight() * 100f / Screen.height;
					this.outPutPainter.transform.localScale = localScale;
				}
			}
			// Set only in the output branch, so captures made with capture false never use up the
			// one-time scaling.
			this.scaleOnce = true;
		}
		return texture2D;
	}

	/// <summary>
	/// Renders at full screen size, then copies out only rect into a texture of rect's size,
	/// starting at its origin.
	/// </summary>
	private Texture2D CaptureCamera(Camera camera, Rect rect)
	{
		Rect screenRect = new Rect();
		screenRect.size = new Vector2(Screen.width, Screen.height);
		RenderTexture renderTexture = new RenderTexture((int)screenRect.width, (int)screenRect.height, 0);
		Graphics.SetRenderTarget(renderTexture);
		// Clearing to alpha 0 makes every pixel the camera leaves undrawn count as transparent.
		GL.Clear(true, true, new Color(1f, 1f, 1f, 0f));
		RenderTexture.active = null;
		// targetTexture must be set before Render, and active must point at the render texture
		// before ReadPixels, which reads from the active target.
		camera.targetTexture = renderTexture;
		camera.Render();
		RenderTexture.active = renderTexture;
		Texture2D texture2D = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);
		texture2D.ReadPixels(rect, 0, 0, false);
		texture2D.Compress(false);
		texture2D.Apply();
		camera.targetTexture = null;
		RenderTexture.active = null;
		// The temporary render texture is released as soon as its pixels are copied; only the
		// Texture2D is returned.
		UnityEngine.Object.DestroyImmediate(renderTexture);
		return texture2D;
	}

	private Texture2D Capture(Rect rect)
	{
		Texture2D texture2D = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);
		texture2D.ReadPixels(rect, 0, 0, false);
		texture2D.Apply();
		return texture2D;
	}

	public Camera renderCamera;

	public GameObject m_camereZone;

	public RenderTexturePainter outPutPainter;

	public SpriteRenderer outPutSprite;

	public RenderTexturePainter[] outPutPainters;

	public SpriteRenderer[] outPutSprites;

	protected SpriteRenderer defaultRender;

	public Transform[] captureList;

	public Vector2 captureOffset = Vector2.zero;

	public Vector2 captureSize = new Vector2(0.5f, 0.5f);

	public string screenShotLayer = "ScreenShot";

	protected List<Transform> _captureList = new List<Transform>();

	protected List<int> _captureListLayer = new List<int>();

	/// <summary>
	/// Baseline opaque pixel counts per key, set by the first CaculateTransparentPercent call for
	/// that key.
	/// </summary>
	protected Dictionary<string, int> _alphaDic = new Dictionary<string, int>();

	private bool scaleOnce;
}
