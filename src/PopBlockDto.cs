/*
 * Plain data holder for a block entry's id, sprite, rate and name.
 */
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    public class PopBlockDto
    {
        public int id;
        public Sprite sprite;
        public int rate;
        public string name;
    }
}
