namespace Solnelix.MiniGames {
    /// <summary>
    /// コインを獲得したときのドロップタイプ
    /// </summary>
    public enum DropItemType
    {
        /// <summary>
        /// 装備品
        /// </summary>
        Equipment = 1,  //装備アイテム

        /// <summary>
        /// クラフト素材
        /// </summary>
        CraftMaterial = 2,

        /// <summary>
        /// 進化素材
        /// </summary>
        EvolutionMaterial = 3,

        /// <summary>
        /// コイン
        /// </summary>
        Coin = 4,

        /// <summary>
        /// FP
        /// </summary>
        FriendPoint = 5,

        /// <summary>
        /// スタミナ回復
        /// </summary>
        StaminaPotion = 6,

        /// <summary>
        /// スキル回復
        /// </summary>
        SkillRecoveryPotion = 7,
        
        /// <summary>
        /// イベントチケット回復
        /// </summary>
        EventTicketRecovertyPotion = 8,

        /// <summary>
        /// ペイントピース
        /// </summary>
        PaintPiece = 9,
    }
}
