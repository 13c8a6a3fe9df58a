/// <summary>
/// Three outcome values for a campaign: Done, Success or Failed.
/// </summary>
public enum CampaignResult
{
	Done,
	Success,
	Failed,
}
