/*
 * Shared helper reached through SingleTon<GameHelper>. It adds and removes an invisible
 * full-screen layer under the Canvas, measures the signed angle of a move around a centre, tests
 * whether a screen point falls inside a collider's or image's on-screen box, swaps a Spine slot's
 * attachment for a copy that draws a given texture, and draws distinct random integers. The layer
 * GameObject is the only state kept between calls. addInterceptLayer builds it once, and
 * removeInterceptLayer destroys it and clears the field so it can be built again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using Spine;
using UnityEngine.UI;

internal class GameHelper : SingleTon<GameHelper>
{
	public enum Angles
	{
		Angle180,
		Angle360,
	}

 
    public enum AttributeDirection
    {
        PointX,
        PointY
    }

    /// <summary>
    /// At most one intercept layer exists at a time; null means none is in place.
    /// </summary>
    private GameObject interceptLayer = null;

	public void addInterceptLayer()
	{
        var canvas = GameObject.Find("Canvas");
        // Does nothing when no object named Canvas exists or a layer is already present, so
        // repeated calls never stack layers.
        if (canvas && interceptLayer == null)
        {
       
            interceptLayer = new GameObject();
            interceptLayer.name = "InterceptLayer";
            var image = interceptLayer.AddComponent<Image>();
            var collider = interceptLayer.AddComponent<BoxCollider2D>();
            // The collider and the image both get the same 768 by 1136 area, so physics and UI hit
            // tests both land on this layer, while the zero alpha keeps it invisible.
            collider.size = new Vector2(768,1136);
            image.color = new Color(0,0,0,0);
            image.rectTransform.sizeDelta = new Vector2(768, 1136);
            interceptLayer.transform.SetParent(canvas.transform);
            // SetParent keeps the world transform, so scale and position are reset afterwards to
            // sit the layer at the Canvas centre at scale 1.
            interceptLayer.transform.localScale = Vector3.one;
            interceptLayer.transform.localPosition = Vector3.zero;
        }
	}


	public void removeInterceptLayer()
    {
    
        if(interceptLayer != null)
        {
            GameObject.Destroy(interceptLayer);
            // Clearing the field lets the next addInterceptLayer call build a fresh layer.
            interceptLayer = null;
        }
	}

	public bool judgeClockWise(Vector2 begin, Vector2 end, Vector2 center)
	{

		Vector2 beginPoint = (begin - center).normalized;
		Vector2 endPoint = (end - center).normalized;
		float dot1 = Vector2.Dot(Vector2.right,beginPoint);
		float dot2 = Vector2.Dot(Vector2.right,endPoint);

		// Angles are taken from the +X axis with the usual sign flipped: points below center come
		// out positive and points above come out negative. For example, about the origin, begin
		// (1,0) gives 0 and end (0,-1) gives 90, and DeltaAngle(0,90) = 90 > 0 returns true for
		// that clockwise quarter turn.
		float beginAngle = begin.y < center.y ? Mathf.Acos(dot1) * Mathf.Rad2Deg : -Mathf.Acos(dot1) * Mathf.Rad2Deg;
		float endAngle = end.y < center.y ? Mathf.Acos(dot2) * Mathf.Rad2Deg : -Mathf.Acos(dot2) * Mathf.Rad2Deg;

		// Equal angles, meaning the same direction from center, also count as clockwise.
		if (endAngle == beginAngle)
		{
			return true;
		}

		// Taken the short way round, so a move across the left side, where the angles wrap between
		// 180 and -180, keeps its direction.
		return Mathf.DeltaAngle(beginAngle, endAngle) > 0 ? true : false;
	}

	/// <summary>
	/// Angle between begin and end as seen from center, made negative when judgeClockWise says
	/// clockwise; Angle180 keeps the unsigned 0 to 180.
	/// </summary>
	public float getRealAngel(Vector2 begin ,Vector2 end ,Vector2 center,Angles angles = Angles.Angle360)
	{
		// Vector2.Angle is unsigned, from 0 to 180, so the Angle360 result only gains a sign and
		// stays within -180 to 180.
		var oldAngel = Vector2.Angle(begin - center, end - center);

		if (angles == Angles.Angle360)
		{
			if (judgeClockWise (begin, end, center))
			{
				oldAngel = -oldAngel; 
			}
		}
		return oldAngel;
	}

	public bool isPointInRect(Vector2 point,UnityEngine.Object go,bool isCollider = true)
	{
		// Unity's object test treats a missing or destroyed object as false, so no box is tested.
		if (!go) {
			return false;
		}

		Vector3 size = Vector2.zero;
		Vector3 pos = Vector3.zero;
		var factor = 1f;
		if (isCollider) {
			var collider = (Collider2D)go;
			// For a collider, the half-width is bounds.size.x * 100 * 0.5 / lossyScale.x, further
			// times 0.01 unless a Native2DLayerScaler is above it. For example, width 2, scale 1
			// and no scaler give 1 pixel on each side of the centre.
			factor = 1/collider.transform.lossyScale.x;
            if (collider.GetComponentInParent<Native2DLayerScaler>() == null)
            {
                factor = factor * 0.01f;
            }
            size = collider.bounds.size * 100;
			pos = Camera.main.WorldToScreenPoint(collider.transform.position);
		} else {
			var image = (Image)go;
			// For an image, sizeDelta is scaled up by 100 times its lossy x scale; lossyScale.x is
			// used for both axes in both branches.
			factor = 100 * image.transform.lossyScale.x;
			size = image.rectTransform.sizeDelta;
			pos = Camera.main.WorldToScreenPoint (image.transform.position);
		}

		float left = pos.x - size.x * 0.5f * factor;
		float right = pos.x + size.x * 0.5f * factor;
		float down = pos.y - size.y * 0.5f * factor;
		float top = pos.y + size.y * 0.5f * factor;

		// The box is centred on the transform's screen position and the edges are exclusive, so a
		// point exactly on an edge returns false.
		if (point.x < right && point.x > left && point.y < top && point.y > down)
		{
			return true;
		}
		return false;
	}

	public Material CreateAttachmentByTexture(Slot slot, Texture2D texture)
	{
		if (slot == null)
		{
			return null;
		}
		if (texture == null)
		{
			return null;
		}

        Material material = null;

        // Only mesh and region attachments are replaced; any other attachment leaves the slot
        // unchanged and returns null.
        if (slot.Attachment is MeshAttachment)
        {
            var meshAttachment = slot.Attachment as MeshAttachment;
            if (meshAttachment == null)
            {
                return null;
            }
            var newAttachment = new MeshAttachment(meshAttachment.Name);

            newAttachment.RendererObject = CreateRegion(texture);
            newAttachment.Path = meshAttachment.Path;
            // The copy keeps the original's bones, vertices and triangles, so it deforms the same
            // way and only the texture changes.
            newAttachment.Bones = meshAttachment.Bones;
            newAttachment.Edges = meshAttachment.Edges;
            newAttachment.Triangles = meshAttachment.triangles;
            newAttachment.Vertices = meshAttachment.Vertices;
            newAttachment.WorldVerticesLength = meshAttachment.WorldVerticesLength;
            newAttachment.HullLength = meshAttachment.HullLength;
            newAttachment.RegionRotate = false;
            newAttachment.RegionU = 0;
            // The region spans the whole texture with V running from 1 down to 0 and no rotation.
            newAttachment.RegionV = 1;
            newAttachment.RegionU2 = 1;
            newAttachment.RegionV2 = 0;
            newAttachment.RegionUVs = meshAttachment.RegionUVs;
            // UpdateUVs turns RegionUVs and the region bounds set above into final UVs, so it has
            // to come after them.
            newAttachment.UpdateUVs();
            material = new Material(Shader.Find("Sprites/Default"));
            material.mainTexture = texture;
            (newAttachment.RendererObject as AtlasRegion).page.rendererObject = material;
            slot.Attachment = newAttachment;

        }
        else if (slot.Attachment is RegionAttachment)
        {

            var regionAttachment = slot.Attachment as RegionAttachment;
            if (regionAttachment == null)
            {
                return null;
            }

            var newAttachment = new RegionAttachment(regionAttachment.Name);

            newAttachment.RendererObject = CreateRegion(texture);
            newAttachment.Width = regionAttachment.Width;
            newAttachment.Height = regionAttachment.Height;
            newAttachment.offset = regionAttachment.offset;
            newAttachment.Path = regionAttachment.Path;
            newAttachment.X = regionAttachment.X;
            newAttachment.y = regionAttachment.Y;
            newAttachment.Rotation = regionAttachment.Rotation;
            newAttachment.ScaleX = regionAttachment.ScaleX;
            newAttachment.ScaleY = regionAttachment.ScaleY;
            // Maps the full texture with the same flipped V as the mesh branch, unrotated.
            newAttachment.SetUVs(0,1,1,0,false);
            material = new Material(Shader.Find("Sprites/Default"));
            material.mainTexture = texture;
            (newAttachment.RendererObject as AtlasRegion).page.rendererObject = material;

            slot.Attachment = newAttachment;

        }

		return material;
	}

    /// <summary>
    /// Builds a single-page atlas region covering the whole texture at its own size, with no
    /// packing offset and clamped wrapping.
    /// </summary>
    private AtlasRegion CreateRegion(Texture2D texture)
	{		
		var region = new AtlasRegion();
		region.width = texture.width;
		region.height = texture.height;
		region.originalWidth = texture.width;
		region.originalHeight = texture.height;
		region.rotate = false;
		region.page = new AtlasPage();
		region.page.name = texture.name;
		region.page.width = texture.width;
		region.page.height = texture.height;
		region.page.uWrap = TextureWrap.ClampToEdge;
		region.page.vWrap = TextureWrap.ClampToEdge;

        return region;
	}

	/// <summary>
	/// Draws from min inclusive to max exclusive and retries duplicates until lenth distinct values
	/// are collected, kept in draw order. lenth must be no greater than max - min for that count to
	/// be reachable. For example, (3, 0, 5) might give [4, 0, 2].
	/// </summary>
	public List<int> GetRandom(int lenth,int min,int max){
		List<int> indexs = new List<int> ();
		while (indexs.Count!=lenth){
			int index = UnityEngine.Random.Range(min,max);
			if(!indexs.Contains(index)){
				indexs.Add(index);
			}
		}
		return indexs;
	}
}
