using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// MasterBlockDto の一覧のアセット。空のときは Resources の Oosouji/MasterBlock (JSON) から読む
    /// </summary>
    public class OosoujiMasterBlockData : ScriptableObject
    {
        public List<MasterBlockDto> masterBlockList = new List<MasterBlockDto>();

        void OnEnable()
        {
            if (masterBlockList != null && masterBlockList.Count > 0)
            {
                return;
            }
            var text = Resources.Load<TextAsset>("Oosouji/MasterBlock");
            masterBlockList = text != null ? JsonConvert.DeserializeObject<List<MasterBlockDto>>(text.text) : new List<MasterBlockDto>();
        }
    }
}
