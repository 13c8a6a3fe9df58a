// Stand-in for NGUI's UITexturePacker: packs textures in shelves (rows) into the atlas texture and copies their pixels;
// returns each one's rectangle as a fraction of the atlas (zero for one that does not fit).
using UnityEngine;

public static class UITexturePacker
{
	public static Rect[] PackTextures(Texture2D texture, Texture2D[] textures, int width, int height, int padding, int maxSize)
	{
		int w = texture.width, h = texture.height;
		var rects = new Rect[textures.Length];
		int x = padding, y = padding, shelf = 0;
		for (int i = 0; i < textures.Length; i++)
		{
			var t = textures[i];
			if (t == null) continue;
			if (x + t.width + padding > w) { x = padding; y += shelf + padding; shelf = 0; }
			if (x + t.width + padding > w || y + t.height + padding > h) continue;
			texture.SetPixels(x, y, t.width, t.height, t.GetPixels());
			rects[i] = new Rect((float)x / w, (float)y / h, (float)t.width / w, (float)t.height / h);
			x += t.width + padding;
			shelf = Mathf.Max(shelf, t.height);
		}
		return rects;
	}
}
