// Stands in for the Unity engine's Texture, Texture2D and Sprite: real PNG/JPEG decoding and PNG encoding through StbImageSharp.
using System;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		protected int m_width, m_height;
		public virtual int width { get { return m_width; } set { throw new NotSupportedException("Texture.width can't be set."); } }
		public virtual int height { get { return m_height; } set { throw new NotSupportedException("Texture.height can't be set."); } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
	}

	/// <summary>Pixels are kept as RGBA bytes, row 0 the bottom row, as Unity keeps them.</summary>
	public sealed class Texture2D : Texture
	{
		byte[] m_pixels;
		TextureFormat m_format;

		/// <summary>
		/// The mipChain argument is ignored and only one level of pixels is kept, whereas Unity
		/// builds mipmaps when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_format = textureFormat;
			Resize(width, height);
		}
		void Resize(int w, int h) { m_width = w; m_height = h; m_pixels = new byte[w * h * 4]; }

		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult img;
			try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			if (img == null) return false;
			Resize(img.Width, img.Height);
			int row = img.Width * 4;
			for (int y = 0; y < img.Height; y++) Buffer.BlockCopy(img.Data, (img.Height - 1 - y) * row, m_pixels, y * row, row);
			m_format = data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 ? TextureFormat.RGB24 : TextureFormat.ARGB32;
			return true;
		}

		public byte[] EncodeToPNG()
		{
			int row = m_width * 4;
			var flipped = new byte[m_pixels.Length];
			for (int y = 0; y < m_height; y++) Buffer.BlockCopy(m_pixels, (m_height - 1 - y) * row, flipped, y * row, row);
			using (var ms = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(flipped, m_width, m_height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
				return ms.ToArray();
			}
		}

		public Color GetPixel(int x, int y)
		{
			// Out-of-range coordinates are always clamped here whatever wrapMode says; Unity
			// repeats them under the default Repeat mode.
			x = Math.Max(0, Math.Min(x, m_width - 1));
			y = Math.Max(0, Math.Min(y, m_height - 1));
			int i = (y * m_width + x) * 4;
			return new Color32(m_pixels[i], m_pixels[i + 1], m_pixels[i + 2], m_pixels[i + 3]);
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
			Color32 c = color;
			int i = (y * m_width + x) * 4;
			m_pixels[i] = c.r; m_pixels[i + 1] = c.g; m_pixels[i + 2] = c.b;
			m_pixels[i + 3] = m_format == TextureFormat.RGB24 ? (byte)255 : c.a;
		}
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_width || y + blockHeight > m_height)
				throw new ArgumentException("Texture rectangle is out of bounds.");
			var result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = GetPixel(x + i, y + j);
			return result;
		}
		/// <summary>
		/// Does nothing here, while Unity uploads the pixels to the GPU; this stub reads its array
		/// directly.
		/// </summary>
		public void Apply() { }
	}

	public sealed class Sprite : Object
	{
		Texture2D m_texture;
		Rect m_rect;
		Sprite() { }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { m_texture = texture, m_rect = rect }; }
		public Texture2D texture { get { return m_texture; } }
		public Rect rect { get { return m_rect; } }
	}
}
