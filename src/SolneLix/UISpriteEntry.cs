/*
 * NGUI sprite data that carries its own extracted texture for repacking.
 */
using UnityEngine;

namespace SolneLix
{
    public class SpriteEntry : UISpriteData
    {
        public Texture2D tex;
    }
}
