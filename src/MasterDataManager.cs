/*
 * Serves the combo, difficulty, pop-block and block master lists held by four data assets assigned
 * in the Inspector; the models here query them through the singleton instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Com.Soft.Samurai.Oosouji
{
    public class MasterDataManager : SingletonMonoBehaviourFast<MasterDataManager>
    {
        [SerializeField]
        private OosoujiMasterComboData _masterComboData;

        [SerializeField]
        private OosoujiMasterDifficultyData _masterDifficultyData;
        [SerializeField]
        private OosoujiMasterPopBlockData _masterPopBlockData;
        [SerializeField]
        private OosoujiMasterBlockData _masterBlockData;
        
        public List<MasterComboDto> GetMasterComboList()
        {
            // Each getter returns the list object held by its asset, not a copy, so changes made
            // by a caller alter the shared master data.
            return this._masterComboData.masterComboList;
        }

        public List<MasterDifficultyDto> GetMasterMasterDifficultyList()
        {
            return this._masterDifficultyData.masterDifficultyList;
        }

        public List<MasterPopBlockDto> GetMasterMasterPopBlockList()
        {
            return this._masterPopBlockData.masterPopBlockList;
        }

        public List<MasterBlockDto> GetMasterMasterBlockList()
        {
            return this._masterBlockData.masterBlockList;
        }

    }
}
