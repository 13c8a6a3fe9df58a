/*
 * Packs a set of sprite textures into one new atlas texture and returns each sprite's new pixel
 * rectangle. Sprites are sorted largest area first and handed to NGUI's texture packer. Each
 * normalized packing rect is then converted back to pixels and copied into a plain data record. A
 * null result means a packed sprite's width did not match its source texture.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolneLix
{
    /// <summary>
    /// A plain copy of an NGUI sprite's rectangle, border and padding values, carried over to new
    /// UISpriteData objects through CopyTo.
    /// </summary>
    public class SpriteEntryData
    {
        public string name { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public int width { get; set; }
        public int height { get; set; }

        public int borderLeft { get; set; }
        public int borderRight { get; set; }
        public int borderTop { get; set; }
        public int borderBottom { get; set; }

        public int paddingLeft { get; set; }
        public int paddingRight { get; set; }
        public int paddingTop { get; set; }
        public int paddingBottom { get; set; }

        public static SpriteEntryData CopyFrom(SpriteEntry entry)
        {
            return new SpriteEntryData()
            {
                name = entry.name,
                x =entry.x,
                y = entry.y,
                width = entry.width,
                height = entry.height,
                borderLeft = entry.borderLeft,
                borderRight = entry.borderRight,
                borderTop = entry.borderTop,
                borderBottom = entry.borderBottom,
                paddingLeft = entry.paddingLeft,
                paddingRight = entry.paddingRight,
                paddingTop = entry.paddingTop,
                paddingBottom = entry.paddingBottom
            };
        }

        public void CopyTo(UISpriteData spriteData)
        {
            spriteData.name = name;
            spriteData.x = x;
            spriteData.y = y;
            spriteData.width = width;
            spriteData.height = height;
            spriteData.borderLeft = borderLeft;
            spriteData.borderRight = borderRight;
            spriteData.borderTop = borderTop;
            spriteData.borderBottom = borderBottom;
            spriteData.paddingLeft = paddingLeft;
            spriteData.paddingRight = paddingRight;
            spriteData.paddingTop = paddingTop;
            spriteData.paddingBottom = paddingBottom;
        }
    }

    public class PackerResult
    {
        public List<SpriteEntryData> SpriteData;
        public Texture2D PackedTexture;
    }

    public class AtlasPacker
    {
        /// <summary>
        /// Sorts the caller's list in place, so the returned SpriteData follows the sorted order,
        /// not the input order. Each SpriteEntry's x, y, width and height are overwritten with its
        /// packed position.
        /// </summary>
        static public PackerResult Pack(List<SpriteEntry> sprites)
        {
            Texture2D[] textures = new Texture2D[sprites.Count];
            int maxSize = 2048;

            sprites.Sort(Compare);
            for (int i = 0; i < sprites.Count; i++)
                textures[i] = sprites[i].tex;
            
            // The atlas starts at the live texture's configured size, and 2048 is passed to the
            // packer as its maximum size.
            Texture2D atlasTex = new Texture2D(LiveTexture.Instance.TexSize, LiveTexture.Instance.TexSize, TextureFormat.ARGB32, false);
			Rect[] packResult = UITexturePacker.PackTextures(atlasTex, textures, 4, 4, 1, maxSize);
            List<SpriteEntryData> spriteData = new List<SpriteEntryData>();

            for (int i = 0; i < sprites.Count; i++)
            {
                // The packer's normalized rect is turned into pixels against the atlas's final
                // width and height; for example, x 0.25 on a 256-wide atlas gives 64.
                Rect r = NGUIMath.ConvertToPixels(packResult[i], atlasTex.width, atlasTex.height, true);

                // If any packed width differs from its source texture's width, the whole pack is
                // abandoned and null is returned; heights are not compared.
                if (Mathf.RoundToInt(r.width) != textures[i].width)
                {
                    return null;
                }

                SpriteEntry se = sprites[i];
                se.x = Mathf.RoundToInt(r.x);
                se.y = Mathf.RoundToInt(r.y);
                se.width = Mathf.RoundToInt(r.width);
                se.height = Mathf.RoundToInt(r.height);
                spriteData.Add(SpriteEntryData.CopyFrom(se));
            }

            return new PackerResult()
            {
                PackedTexture = atlasTex,
                SpriteData = spriteData
            };
        }

        /// <summary>
        /// Orders sprites by descending pixel area; for example, 32x32 (1024) comes before 16x40
        /// (640), and a null entry paired with a non-null one goes after it.
        /// </summary>
        private static int Compare(SpriteEntry a, SpriteEntry b)
        {
            if (a == null && b != null) return 1;
            else if (a != null && b == null) return -1;

            int a_sqr = a.width * a.height;
            int b_sqr = b.width * b.height;

            if (a_sqr > b_sqr) return -1;
            if (a_sqr < b_sqr) return 1;
            return 0;
        }
    }
}
