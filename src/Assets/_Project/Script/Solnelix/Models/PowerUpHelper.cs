using System;
using System.Collections.Generic;
using System.Linq;
using Beltelio.Data;

namespace Solnelix.Models
{
    /// <summary>
    /// 強化のプレビューと素材の使用可否（マスタデータから計算する）。
    /// </summary>
    public static class PowerUpHelper
    {
        /// <summary>ボーナスタグが一致した素材の経験値倍率</summary>
        public const float BONUS_RATE = 1.5f;

        /// <summary>
        /// 強化後の見込み。
        /// </summary>
        public class Preview
        {
            public int Level;
            public int Hp;
            public int Power;
            public int Technique;
            public int Luck;
            public int CostCoin;
            public int CurrentExperience;
            public int NextLevelExperience;
        }

        /// <summary>
        /// 装備品の強化に素材を使えるかどうか。
        /// 所持数が1以上で、装備の「使える素材タグ」が空か、素材のタグと一致する場合に使える。
        /// </summary>
        public static bool CanPowerUpWithMaterial(Equipment equipment, CraftMaterial material)
        {
            if (equipment == null || material == null || material.Amount <= 0 || material.Data == null)
            {
                return false;
            }
            var usable = SplitTags(equipment.Data.UsableTags);
            return usable.Length == 0 || usable.Intersect(SplitTags(material.Data.Tags)).Any();
        }

        /// <summary>
        /// 素材による獲得経験値（ボーナスタグが一致すれば倍率がかかる）。
        /// </summary>
        public static int GetExperience(Equipment equipment, CraftMaterial material)
        {
            var exp = material.Data.Experience;
            if (SplitTags(equipment.Data.BonusTags).Intersect(SplitTags(material.Data.Tags)).Any())
            {
                exp = (int)(exp * BONUS_RATE);
            }
            return exp;
        }

        /// <summary>
        /// 素材を使った場合の強化結果を予測する。
        /// </summary>
        public static Preview PreviewPowerUpWithMaterials(Equipment equipment, IEnumerable<CraftMaterial> materials)
        {
            var data = equipment.Data;
            var totalExp = data.GetRequiredTotalExpOfLevel(equipment.Level) + equipment.CurrentExperience;
            var cost = 0;
            foreach (var material in materials)
            {
                totalExp += GetExperience(equipment, material);
                cost += material.Data.Price;
            }

            var level = equipment.Level;
            var levels = GameDb.From<EquipmentLevelData>();
            while (level < data.MaxLevel && levels.Get(level + 1) != null
                && data.GetRequiredTotalExpOfLevel(level + 1) <= totalExp)
            {
                level++;
            }

            var preview = new Preview
            {
                Level = level,
                Hp = data.GetHpForLevel(level),
                Power = data.GetPowerForLevel(level),
                Technique = data.GetTechniqueForLevel(level),
                Luck = data.GetLuckForLevel(level),
                CostCoin = cost,
            };
            if (level >= data.MaxLevel || levels.Get(level + 1) == null)
            {
                preview.CurrentExperience = 0;
                preview.NextLevelExperience = 0;
            }
            else
            {
                var levelExp = data.GetRequiredTotalExpOfLevel(level);
                preview.CurrentExperience = totalExp - levelExp;
                preview.NextLevelExperience = data.GetRequiredTotalExpOfLevel(level + 1) - levelExp;
            }
            return preview;
        }

        private static string[] SplitTags(string tags)
        {
            if (string.IsNullOrEmpty(tags))
            {
                return new string[0];
            }
            return tags.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).ToArray();
        }
    }
}
