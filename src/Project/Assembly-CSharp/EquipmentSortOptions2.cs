/*
 * Equipment sort keys numbered 0 to 8, from Get through to BonusLuck.
 */
using System;

[Flags]
public enum EquipmentSortOptions2
{
	Get = 0,
	Rare = 1,
	Level = 2,
	Series = 3,
	Skill = 4,
	BonusHP = 5,
	BonusTechnique = 6,
	BonusPower = 7,
	BonusLuck = 8,
}
