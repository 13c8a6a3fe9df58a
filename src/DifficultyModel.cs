/*
 * Finds the master difficulty row with the given id through the singleton instance, taking the
 * last match in list order when ids repeat and null when none match.
 */
using UnityEngine;
using System.Linq;

namespace Com.Soft.Samurai.Oosouji
{
    public class DifficultyModel : BaseModel<DifficultyModel>
    {
        public override void Initialize()
        {
        }

        public static MasterDifficultyDto GetDifficultyDtoById(int id)
        {
            return DifficultyModel.Instance._GetDifficultyDtoById(id);
        }

        private MasterDifficultyDto _GetDifficultyDtoById(int id)
        {
            return SingletonMonoBehaviourFast<MasterDataManager>.Instance.GetMasterMasterDifficultyList().Where(masterDifficultyDto => masterDifficultyDto.id == id).LastOrDefault();
        }
    }
}
