/*
 * Maps a combo count to a maximum interval from the master combo list through the singleton
 * instance.
 */
using UnityEngine;
using System.Linq;


namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// コンボモデル
    /// </summary> 
    public class ComboModel : BaseModel<ComboModel>
    {

        public static float GetActiveMaxInterVal(int combo)
        {
            return ComboModel.Instance._GetActiveMaxInterVal(combo);
        }

        private float _GetActiveMaxInterVal(int combo)
        {

            // Takes the last row, in list order, whose combo is at or below the count: rows 0, 5,
            // 10 with a combo of 7 give the 5 row; no match gives 0.
            var masterComboDto = (from mCd in SingletonMonoBehaviourFast<MasterDataManager>.Instance.GetMasterComboList()
                                 where mCd.combo <= combo
                                 select mCd).LastOrDefault();
            if (masterComboDto != null)
            {
                return masterComboDto.maxInterVal;
            }

            return 0;
        }
    }
}
