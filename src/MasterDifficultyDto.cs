using System;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// 難易度のマスタ：制限時間と出現する妖怪の種類数
    /// </summary>
    [Serializable]
    public class MasterDifficultyDto
    {
        public int id;
        public float timeLimit;
        public int blockOccurrencesCount;
    }
}
