// Stand-in for the Unity engine: textures, sprites, fonts and the camera. Texture2D holds pixels
// (row 0 at the bottom, as in Unity) and reads and writes PNG through the BigGustave package. There
// is no renderer: Camera.Render draws nothing, so ReadPixels gives blank pixels of the asked size.
using System;
using System.IO;
using BigGustave;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;
		public TextureFormat format { get; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width; this.height = height; format = textureFormat;
			pixels = new Color32[width * height];
		}

		public bool LoadImage(byte[] data)
		{
			Png png;
			// Only PNG decodes here: JPG data, which Unity's LoadImage also reads, returns false
			// and leaves the texture unchanged.
			try { png = Png.Open(new MemoryStream(data)); }
			catch (Exception) { return false; }
			width = png.Width; height = png.Height;
			pixels = new Color32[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Pixel p = png.GetPixel(x, height - 1 - y);
					pixels[y * width + x] = new Color32(p.R, p.G, p.B, p.A);
				}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			var builder = PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					builder.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, height - 1 - y);
				}
			var ms = new MemoryStream();
			builder.Save(ms);
			return ms.ToArray();
		}

		/// <summary>
		/// Empty here, as there is no GPU copy; Unity's Apply uploads the changed pixels.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public Color32[] GetPixels32() => (Color32[])pixels.Clone();
		public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();
		public Color[] GetPixels(int miplevel = 0) => Array.ConvertAll(pixels, c => (Color)c);
		public void SetPixels(Color[] colors, int miplevel = 0) => pixels = Array.ConvertAll(colors, c => (Color32)c);

		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * width - 0.5f, fy = v * height - 0.5f;
			int x0 = Mathf.FloorToInt(fx), y0 = Mathf.FloorToInt(fy);
			float tx = fx - x0, ty = fy - y0;
			Color c00 = At(x0, y0), c10 = At(x0 + 1, y0), c01 = At(x0, y0 + 1), c11 = At(x0 + 1, y0 + 1);
			return Color.Lerp(Color.Lerp(c00, c10, tx), Color.Lerp(c01, c11, tx), ty);
		}
		/// <summary>
		/// Out-of-range coordinates clamp to the edge here; Unity follows the texture's wrap mode.
		/// </summary>
		Color At(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];

		/// <summary>Reads the active render texture; nothing renders here, so the pixels stay blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture active { get; set; }
	}

	public class Sprite : Object { }
	public class Font : Object { }

	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public RenderTexture targetTexture;
		public void Render() { }
	}
}
