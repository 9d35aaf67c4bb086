// Stand-in for the game engine: assets and rendering components that keep state only (Material,
// Shader ids, Sprite, audio that writes each play to the log, Texture2D decoding and encoding real
// images through ImageSharp, Camera, Canvas, CanvasGroup). Nothing is drawn.
using System.Collections.Generic;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();

		public static int PropertyToID(string name)
		{
			int id;
			if (!Ids.TryGetValue(name, out id))
				Ids[name] = id = Ids.Count + 1;
			return id;
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<int, object> Properties = new Dictionary<int, object>();

		public Material(Material source)
		{
			if (source != null)
			{
				name = source.name;
				Properties = new Dictionary<int, object>(source.Properties);
			}
		}

		public void SetColor(int nameID, Color color) { Properties[nameID] = color; }
		public void SetFloat(int nameID, float value) { Properties[nameID] = value; }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// The rect and pivot are dropped here, so the sprite keeps only its texture and name,
			// unlike Unity, which keeps both in Sprite.rect and Sprite.pivot.
			return new Sprite { texture = texture, name = texture == null ? null : texture.name };
		}
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	/// <summary>Pixels are kept bottom row first, as the engine gives them.</summary>
	public sealed class Texture2D : Texture
	{
		private Color[] Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

		/// <summary>
		/// The format and mipChain arguments are ignored here, unlike Unity, which builds the
		/// texture in that format and with mipmaps when asked.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			Allocate(width, height);
		}

		private void Allocate(int w, int h)
		{
			width = w;
			height = h;
			Pixels = new Color[w * h];
		}

		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0)
				return false;
			try
			{
				using (Image<Rgba32> image = Image.Load<Rgba32>(data))
				{
					Allocate(image.Width, image.Height);
					for (int y = 0; y < height; y++)
					{
						for (int x = 0; x < width; x++)
						{
							Rgba32 p = image[x, height - 1 - y];
							Pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
						}
					}
				}
				return true;
			}
			catch (UnknownImageFormatException)
			{
				return false;
			}
		}

		public Color[] GetPixels()
		{
			return (Color[])Pixels.Clone();
		}

		public Color GetPixel(int x, int y)
		{
			return Pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			Pixels[y * width + x] = color;
		}

		/// <summary>Reallocates the texture; its pixels are not kept.</summary>
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			Allocate(width, height);
			return true;
		}

		public bool Resize(int width, int height)
		{
			return Resize(width, height, TextureFormat.RGBA32, false);
		}

		public byte[] EncodeToJPG(int quality)
		{
			using (Image<Rgb24> image = new Image<Rgb24>(width, height))
			{
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						Color c = Pixels[y * width + x];
						image[x, height - 1 - y] = new Rgb24(ToByte(c.r), ToByte(c.g), ToByte(c.b));
					}
				}
				using (MemoryStream stream = new MemoryStream())
				{
					image.SaveAsJpeg(stream, new JpegEncoder { Quality = quality });
					return stream.ToArray();
				}
			}
		}

		private static byte ToByte(float f)
		{
			return (byte)System.Math.Round(Mathf.Clamp01(f) * 255f);
		}
	}

	public sealed class AudioClip : Object
	{
		/// <summary>A blank clip, where the project lacks the sound.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			// Only the name is kept here; Unity's clip also holds the given sample count, channels
			// and frequency.
			return new AudioClip { name = name };
		}
	}

	/// <summary>Writes each play to the log.</summary>
	public sealed class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Debug.Log("Audio: " + clip.name + " at volume " + volumeScale);
		}
	}

	public sealed class Camera : Behaviour
	{
		/// <summary>The stand-in draws nothing, so world and screen space are the same.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public float planeDistance { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		private float _alpha = 1f;

		public float alpha
		{
			get { return _alpha; }
			set { _alpha = value; }
		}
	}
}
