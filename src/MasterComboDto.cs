using System;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// コンボのマスタ：このコンボ数から、次に消すまでに許される間隔（秒）
    /// </summary>
    [Serializable]
    public class MasterComboDto
    {
        public int combo;
        public float maxInterVal;
    }
}
