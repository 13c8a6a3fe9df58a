using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// 妖怪ブロックのマスタ
    /// </summary>
    [Serializable]
    public class MasterBlockDto
    {
        public int id;
        public string name;
        [JsonIgnore]
        public Sprite sprite;
    }
}
