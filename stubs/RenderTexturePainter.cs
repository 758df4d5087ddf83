// Stands in for the painting plug-in (RenderTexturePainter, Qarth.PaintCompleteChecker): the painter draws nothing, the checker gives the share of an area brush dabs at screen points cover.
using System;
using UnityEngine;

public partial class RenderTexturePainter : MonoBehaviour
{
    // Brush radius in screen pixels.
    internal const float BrushSize = 30f;
    public Texture sourceTexture;

    // Would paint a round dab at a screen point; nothing is drawn, and PaintCompleteChecker
    // measures the coverage.
    public void Drawing(Vector3 screenPos, Camera camera = null, bool erase = false)
    {
    }
}

namespace Qarth
{
    // Splits its own screen rectangle into a grid; a cell counts as painted once a dab covers its centre.
    public partial class PaintCompleteChecker : MonoBehaviour
    {
        const int Cells = 20;
        readonly bool[] painted = new bool[Cells * Cells];
        int paintedCount;

        public float Progress
        {
            get { return (float)paintedCount / painted.Length; }
        }

        internal override string Describe()
        {
            return "painted " + (int)(Progress * 100) + "%";
        }

        public void Drawing(Vector3 screenPos, Camera camera = null)
        {
            const float radius = RenderTexturePainter.BrushSize;
            float x, y, w, h;
            ScreenRect(camera ? camera : Camera.main, out x, out y, out w, out h);
            for (int i = 0; i < Cells; i++)
            {
                for (int j = 0; j < Cells; j++)
                {
                    float dx = x + (i + 0.5f) * w / Cells - screenPos.x;
                    float dy = y + (j + 0.5f) * h / Cells - screenPos.y;
                    if (!painted[i * Cells + j] && dx * dx + dy * dy <= radius * radius)
                    {
                        painted[i * Cells + j] = true;
                        paintedCount++;
                    }
                }
            }
        }

        // The world rectangle (RectTransform size, else one unit, times lossyScale, about the pivot)
        // seen through the camera, in screen pixels.
        void ScreenRect(Camera camera, out float x, out float y, out float w, out float h)
        {
            RectTransform rt = transform as RectTransform;
            Vector2 size = rt ? rt.sizeDelta : Vector2.one;
            Vector2 pivot = rt ? rt.pivot : new Vector2(0.5f, 0.5f);
            Vector3 scale = transform.lossyScale;
            Vector3 pos = transform.position;
            Vector3 min = new Vector3(pos.x - size.x * scale.x * pivot.x, pos.y - size.y * scale.y * pivot.y, pos.z);
            Vector3 max = new Vector3(min.x + size.x * scale.x, min.y + size.y * scale.y, pos.z);
            if (camera)
            {
                min = camera.WorldToScreenPoint(min);
                max = camera.WorldToScreenPoint(max);
            }
            x = Math.Min(min.x, max.x);
            y = Math.Min(min.y, max.y);
            w = Math.Abs(max.x - min.x);
            h = Math.Abs(max.y - min.y);
        }
    }
}
