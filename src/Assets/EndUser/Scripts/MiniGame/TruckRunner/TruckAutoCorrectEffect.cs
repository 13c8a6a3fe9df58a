/// <summary>
/// Declares no members, so all of its behaviour is inherited from BaseAutoCorrectSkill.
/// </summary>
public class TruckAutoCorrectEffect : BaseAutoCorrectSkill
{
}
