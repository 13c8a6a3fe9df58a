/*
 * Sort direction for equipment lists: Ascending is 0, Descending is 1.
 */
using System;

[Flags]
public enum EquipmentAscDesSortOptions
{
	Ascending = 0,
	Descending = 1,
}
