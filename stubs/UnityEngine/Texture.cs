// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture (Unity engine): blank images that keep their pixels; nothing is drawn.
using System;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		protected int w, h;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	public class Texture2D : Texture
	{
		Color32[] px;
		public TextureFormat format { get; private set; }

		internal Texture2D() : this(0, 0) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = Math.Max(width, 0); h = Math.Max(height, 0); this.format = format;
			px = new Color32[w * h];
		}

		public Color GetPixel(int x, int y)
		{
			if (w == 0 || h == 0) return Color.clear;
			x = Mathf.Clamp(x, 0, w - 1); y = Mathf.Clamp(y, 0, h - 1);
			return px[y * w + x];
		}
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = c; }
		public Color[] GetPixels() { return GetPixels(0, 0, w, h); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight, null);
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = px[(y + j) * w + x + i];
			return r;
		}
		public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight, colors);
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) px[(y + j) * w + x + i] = colors[j * blockWidth + i];
		}
		public Color32[] GetPixels32() { return (Color32[])px.Clone(); }
		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length != px.Length) throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(colors, px, px.Length);
		}
		// Nothing is ever rendered, so what is read from the screen is transparent black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.clear);
		}
		public void Apply() { }

		void CheckBlock(int x, int y, int bw, int bh, Color[] colors)
		{
			if (x < 0 || y < 0 || bw < 0 || bh < 0 || x + bw > w || y + bh > h) throw new ArgumentException("Texture rectangle is out of bounds");
			if (colors != null && colors.Length < bw * bh) throw new ArgumentException("Array size must be at least width*height");
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		internal RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
		public bool Create() { return true; }
	}
}
