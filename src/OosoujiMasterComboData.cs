using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// MasterComboDto の一覧のアセット。空のときは Resources の Oosouji/MasterCombo (JSON) から読む
    /// </summary>
    public class OosoujiMasterComboData : ScriptableObject
    {
        public List<MasterComboDto> masterComboList = new List<MasterComboDto>();

        void OnEnable()
        {
            if (masterComboList != null && masterComboList.Count > 0)
            {
                return;
            }
            var text = Resources.Load<TextAsset>("Oosouji/MasterCombo");
            masterComboList = text != null ? JsonConvert.DeserializeObject<List<MasterComboDto>>(text.text) : new List<MasterComboDto>();
        }
    }
}
