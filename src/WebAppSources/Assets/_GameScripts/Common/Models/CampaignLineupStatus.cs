namespace Solnelix.Models
{
    /// ラインナップの応募状態
    public enum CampaignLineupStatus
    {
        SOLNELIX_CAMPAIGN_EXCHANGE_STATUS_ENTRY = 1,
        SOLNELIX_CAMPAIGN_EXCHANGE_STATUS_REGIST,
        SOLNELIX_CAMPAIGN_EXCHANGE_STATUS_DRAWING,
        SOLNELIX_CAMPAIGN_EXCHANGE_STATUS_OVER_LIMIT,
    }
}
