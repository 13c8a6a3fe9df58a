/*
 * Looks up block respawn rows in the master pop-block list by difficulty and total deleted-block
 * count. Both public statics forward to the singleton instance and share one lookup: the first
 * row, in list order, whose totalDeleteBlockCount is at least the given count and whose
 * difficultyId matches. When no row qualifies, one path returns the smallest popBlockTime for that
 * difficulty and the other returns the row holding that time.
 */
using UnityEngine;
using System.Linq;

namespace Com.Soft.Samurai.Oosouji
{
    public class BlockModel : BaseModel<BlockModel>
    {

        public override void Initialize()
        {
        }

        public static float GetIntervalRespawnScond(int totalDeleteBlockCount, int difficultyId)
        {
            return Instance._GetIntervalRespawnScond(totalDeleteBlockCount, difficultyId);
        }

        private float _GetIntervalRespawnScond(int totalDeleteBlockCount, int difficultyId)
        {
            // Falls back to the minimum time once the count has passed every threshold listed for
            // this difficulty.
            var masterPopBlockDto = _GetMasterRespawnDtoByTotalRemoveCountAsc(totalDeleteBlockCount, difficultyId);
            if (masterPopBlockDto == null)
            {
                return _GetMinMasterRespawnDto(difficultyId);
            }

            return masterPopBlockDto.popBlockTime;
        }

        public static MasterPopBlockDto GetRespownData(int totalDeleteBlockCount, int difficultyId)
        {
            return Instance._GetRespownData(totalDeleteBlockCount, difficultyId);
        }

        public MasterPopBlockDto _GetRespownData(int totalDeleteBlockCount, int difficultyId)
        {
            var masterPopBlockDto = _GetMasterRespawnDtoByTotalRemoveCountAsc(totalDeleteBlockCount, difficultyId);
            if (masterPopBlockDto == null)
            {
                return _GetMinMasterRespawnDto2(difficultyId);
            }

            return masterPopBlockDto;
        }

        private MasterPopBlockDto _GetMasterRespawnDtoByTotalRemoveCountAsc(int totalDeleteBlockCount, int difficultyId)
        {
            // Example with difficulty 1 rows listed with thresholds 10, 20, 30: a count of 15
            // picks the 20 row, a count of 30 picks the 30 row, and 35 yields null.
            return SingletonMonoBehaviourFast<MasterDataManager>.Instance.GetMasterMasterPopBlockList().Where(masterPopBlockDto => masterPopBlockDto.totalDeleteBlockCount >= totalDeleteBlockCount
                && masterPopBlockDto.difficultyId == difficultyId).FirstOrDefault();
        }

        public float _GetMinMasterRespawnDto(int difficultyId)
        {
            // Expects at least one row for the difficulty, since Enumerable.Min throws on an empty
            // sequence.
            return SingletonMonoBehaviourFast<MasterDataManager>.Instance.GetMasterMasterPopBlockList().Where(masterPopBlockDto => masterPopBlockDto.difficultyId == difficultyId).Select(masterPopBlockDto => masterPopBlockDto.popBlockTime).Min();
        }

        private MasterPopBlockDto _GetMinMasterRespawnDto2(int difficultyId)
        {
            var minValue = _GetMinMasterRespawnDto(difficultyId);
            // The equality test matches because minValue is read from these same rows; on ties the
            // first row in list order is returned.
            return SingletonMonoBehaviourFast<MasterDataManager>.Instance.GetMasterMasterPopBlockList().Where(masterPopBlockDto => masterPopBlockDto.popBlockTime == minValue && masterPopBlockDto.difficultyId == difficultyId).FirstOrDefault();
        }
    }
}
