using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// MasterPopBlockDto の一覧のアセット。空のときは Resources の Oosouji/MasterPopBlock (JSON) から読む
    /// </summary>
    public class OosoujiMasterPopBlockData : ScriptableObject
    {
        public List<MasterPopBlockDto> masterPopBlockList = new List<MasterPopBlockDto>();

        void OnEnable()
        {
            if (masterPopBlockList != null && masterPopBlockList.Count > 0)
            {
                return;
            }
            var text = Resources.Load<TextAsset>("Oosouji/MasterPopBlock");
            masterPopBlockList = text != null ? JsonConvert.DeserializeObject<List<MasterPopBlockDto>>(text.text) : new List<MasterPopBlockDto>();
        }
    }
}
