// Stands in for the texture scaling plug-in (MfThirdPart.wikiunity3d): resizes a texture in place,
// sampling the old pixels bilinearly.
using UnityEngine;

namespace MfThirdPart.wikiunity3d
{
	public class TextureScale
	{
		/// <summary>
		/// Unlike the wiki script, which ends with Apply, this stub only sets the pixels and never
		/// uploads them.
		/// </summary>
		public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
		{
			Color[] old = tex.GetPixels();
			int oldWidth = tex.width;
			int oldHeight = tex.height;
			tex.Resize(newWidth, newHeight);
			float xRatio = newWidth > 1 ? (oldWidth - 1f) / (newWidth - 1f) : 0f;
			float yRatio = newHeight > 1 ? (oldHeight - 1f) / (newHeight - 1f) : 0f;
			for (int y = 0; y < newHeight; y++)
			{
				float sy = y * yRatio;
				int y0 = (int)sy;
				int y1 = System.Math.Min(y0 + 1, oldHeight - 1);
				for (int x = 0; x < newWidth; x++)
				{
					float sx = x * xRatio;
					int x0 = (int)sx;
					int x1 = System.Math.Min(x0 + 1, oldWidth - 1);
					Color top = Color.Lerp(old[y0 * oldWidth + x0], old[y0 * oldWidth + x1], sx - x0);
					Color bottom = Color.Lerp(old[y1 * oldWidth + x0], old[y1 * oldWidth + x1], sx - x0);
					tex.SetPixel(x, y, Color.Lerp(top, bottom, sy - y0));
				}
			}
		}
	}
}
