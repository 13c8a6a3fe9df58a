/*
 * Helpers over player equipment: one filters by equipment type, the other sorts by the encoded
 * preference that SortController stores. Sorting copies the input into a new list, so the source
 * sequence keeps its order.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Solnelix.Models;

public static class ProfileModelExtension
{
    /// <summary>
    /// Lazy filter that skips null entries before reading Data.Type.
    /// </summary>
    public static IEnumerable<Equipment> WithType(this IEnumerable<Equipment> equipments, EquipmentType type)
    {
        foreach(var e in equipments)
        {
            if(e == null)
                continue;
            if(e.Data.Type == type)
                yield return e;
        }
    }

    public static List<Equipment> OrderBy(this IEnumerable<Equipment> equipments, int a_SortPrefs)
    {
        // Key and direction come from the ones and tens digits through SortController's decoders,
        // which may also reset the stored pref when a digit is unknown.
        var l_options = SortController.Get_EquipmentSortOptions(a_SortPrefs);
        var l_AscDesSortOptions = SortController.Get_EquipmentAscDesSortOptions(a_SortPrefs);

        var list = equipments.ToList();

       
        
        // Compares by the chosen key and negates the result for Descending. Ties are broken by
        // ascending Id in either direction. Sorting by Rare descending puts rarity 5 before rarity
        // 3, and two rarity-4 items with ids 9 and 5 come out as 5 then 9. An unmatched key leaves
        // compare at 0, so the order falls back to Id.
        list.Sort((e1,e2) => {
            var compare = 0;
            switch (l_options) {
                case EquipmentSortOptions2.Get:
                    compare = e1.Id.CompareTo(e2.Id);
                    break;
                case EquipmentSortOptions2.Rare:
                    compare = e1.Data.Rarity.CompareTo(e2.Data.Rarity);
                    break;
                case EquipmentSortOptions2.Level:
                    compare = e1.Level.CompareTo(e2.Level);
                    break;
                case EquipmentSortOptions2.Series:
                    compare = e1.Data.SeriesSort.CompareTo(e2.Data.SeriesSort);
                    break;
                case EquipmentSortOptions2.Skill:
                    // Skill sorts by the numeric value of the skill's EffectType.
                    var type1 = (int)e1.Data.SkillData.EffectType;
                    var type2 = (int)e2.Data.SkillData.EffectType;
                    compare = type1.CompareTo(type2);
                    break;
                case EquipmentSortOptions2.BonusHP:
                    compare = e1.HitPoint.CompareTo(e2.HitPoint);
                    break;
                case EquipmentSortOptions2.BonusTechnique:
                    compare = e1.Technique.CompareTo(e2.Technique);
                    break;
                case EquipmentSortOptions2.BonusPower:
                    compare = e1.Power.CompareTo(e2.Power);
                    break;
                case EquipmentSortOptions2.BonusLuck:
                    compare = e1.Luck.CompareTo(e2.Luck);
                    break;
                default:
                    break;
            }
            switch (l_AscDesSortOptions) {
                case EquipmentAscDesSortOptions.Ascending:
                    break;
                case EquipmentAscDesSortOptions.Descending:
                    compare *= -1;
                    break;
                default:
                    break;
            }
            if (compare == 0) {
                return e1.Id.CompareTo(e2.Id);
            }
            return compare;

        });
        return list;
    }
}
