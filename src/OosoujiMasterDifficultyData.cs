using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// MasterDifficultyDto の一覧のアセット。空のときは Resources の Oosouji/MasterDifficulty (JSON) から読む
    /// </summary>
    public class OosoujiMasterDifficultyData : ScriptableObject
    {
        public List<MasterDifficultyDto> masterDifficultyList = new List<MasterDifficultyDto>();

        void OnEnable()
        {
            if (masterDifficultyList != null && masterDifficultyList.Count > 0)
            {
                return;
            }
            var text = Resources.Load<TextAsset>("Oosouji/MasterDifficulty");
            masterDifficultyList = text != null ? JsonConvert.DeserializeObject<List<MasterDifficultyDto>>(text.text) : new List<MasterDifficultyDto>();
        }
    }
}
