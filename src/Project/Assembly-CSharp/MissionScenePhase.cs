/// <summary>
/// Two mission screen phases: the mission view and its detail view.
/// </summary>
public enum MissionScenePhase
{
	Mission,
	Detail,
}
