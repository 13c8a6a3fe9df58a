using System;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// ブロック出現のマスタ：消した数がここまでの間の出現間隔（秒）
    /// </summary>
    [Serializable]
    public class MasterPopBlockDto
    {
        public int difficultyId;
        public int totalDeleteBlockCount;
        public float popBlockTime;
    }
}
