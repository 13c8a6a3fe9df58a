/// <summary>
/// Item skill codes: speed-ups 0x65 and 0x66, add 0x6F, slow-downs 1 and 2, remove 0x0B.
/// </summary>
public enum ItemSkillMode
{
	ItemSkillSpeedUp = 0x65, 
    ItemSkillSuperSpeedUp = 0x66,
	ItemSkillAdd = 0x6F,
	ItemSkillSpeedDown = 1,
    ItemSkillSuperSpeedDown = 2,
    ItemSkillRemove = 0x0b
}
