/*
 * Defines an equipment item read from JSON: display data, minimum and maximum values for four
 * stats, and experience curve settings. Per-level stats interpolate linearly from each minimum at
 * level 1 to the maximum at MaxLevel. Required experience scales one column of a shared
 * EquipmentLevelData row by this item's multiplier. SkillData looks up the stored skill id in
 * GameDb on each read.
 */
using System;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class EquipmentData : IUnique<int>
	{
		[JsonProperty("series_sort")]
		public int SeriesSort;
		[JsonProperty("is_default")]
		private int _isDefault;
		[JsonProperty("skill_id")]
		private int _skillId;
		/// <summary>
		/// Picks which of the three total-experience columns in EquipmentLevelData applies.
		/// _expPara then scales the chosen value.
		/// </summary>
		[JsonProperty("exp_type")]
		internal int _expType;
		[JsonProperty("exp_para")]
		internal float _expPara;
		[JsonProperty("bonus_technique_min")]
		private int _techniqueMin;
		[JsonProperty("bonus_technique_max")]
		private int _techniqueMax;
		[JsonProperty("bonus_power_min")]
		private int _powerMin;
		[JsonProperty("bonus_power_max")]
		private int _powerMax;
		[JsonProperty("bonus_luck_min")]
		private int _luckMin;
		[JsonProperty("bonus_luck_max")]
		private int _luckMax;
		[JsonProperty("bonus_hp_min")]
		private int _hpMin;
		[JsonProperty("bonus_hp_max")]
		private int _hpMax;

		public EquipmentData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("name")]
		public string Name { get; private set; }

		[JsonProperty("caption")]
		public string Description { get; private set; }

		[JsonProperty("rarity")]
		public int Rarity { get; private set; }

		[JsonProperty("price")]
		public int Price { get; private set; }

		[JsonProperty("max_lv")]
		public int MaxLevel { get; private set; }

		[JsonProperty("item_type")]
		public EquipmentType Type { get; private set; }

		[JsonProperty("hiragana")]
		public string Hiragana { get; private set; }

		public bool IsDefault
		{
			get { return !(_isDefault == 0); }
		}

		[JsonProperty("hair")]
		public HairVisibility HairVisibility { get; private set; }

		[JsonProperty("medal")]
		public int Medal { get; private set; }

		[JsonProperty("bottoms")]
		public int Bottoms { get; private set; }

		/// <summary>
		/// The base stats equal each stat's minimum, which is also the level-1 result of the
		/// matching GetXForLevel method.
		/// </summary>
		public int BaseTechnique
		{
			get { return _techniqueMin; }
		}

		public int BasePower
		{
			get { return _powerMin; }
		}

		public int BaseLuck
		{
			get { return _luckMin; }
		}

		public int BaseHp
		{
			get { return _hpMin; }
		}

		public SkillData SkillData
		{
			get { return GameDb.From<SkillData>().Get(_skillId); }
		}

		[JsonProperty("useful_tag")]
		internal string UsableTags { get; private set; }

		[JsonProperty("bonus_tag")]
		internal string BonusTags { get; private set; }

		/// <summary>
		/// Fetches the table row for this level and multiplies the chosen column by _expPara.
		/// Convert.ToInt32 rounds to the nearest integer and sends ties to the even one, so 150
		/// times 1.5 gives 225 and 3 times 0.5 gives 2. An exp type other than 1, 2 or 3 returns 0.
		/// </summary>
		internal int GetRequiredTotalExpOfLevel(int level)
		{
			var lvData = GameDb.From<EquipmentLevelData>().Get(level);
			switch (_expType)
			{
				case 1:
					return Convert.ToInt32(lvData.Type1TotalExperience*_expPara);
				case 2:
					return Convert.ToInt32(lvData.Type2TotalExperience*_expPara);
				case 3:
					return Convert.ToInt32(lvData.Type3TotalExperience*_expPara);
			}
			return 0;
		}

		/// <summary>
		/// Multiplying before dividing keeps the fraction, and integer division then truncates.
		/// Math.Max keeps the divisor at least 1 when MaxLevel is 1 or less. Example: min 10, max
		/// 40, MaxLevel 10: level 4 gives 10 + 30*3/9 = 20, and level 2 gives 10 + 30/9 = 13.
		/// </summary>
		internal int GetTechniqueForLevel(int level)
		{
			return _techniqueMin + ((_techniqueMax - _techniqueMin)*(level - 1)
									/ Math.Max(MaxLevel - 1, 1));
		}

		/// <summary>
		/// Same interpolation as GetTechniqueForLevel, applied to power.
		/// </summary>
		internal int GetPowerForLevel(int level)
		{
			return _powerMin + ((_powerMax - _powerMin)*(level - 1)
								/ Math.Max(MaxLevel - 1, 1));
		}

		/// <summary>
		/// Same interpolation as GetTechniqueForLevel, applied to luck.
		/// </summary>
		internal int GetLuckForLevel(int level)
		{
			return _luckMin + ((_luckMax - _luckMin)*(level - 1)
							   / Math.Max(MaxLevel - 1, 1));
		}

		/// <summary>
		/// Same interpolation as GetTechniqueForLevel, applied to hit points.
		/// </summary>
		internal int GetHpForLevel(int level)
		{
			return _hpMin + ((_hpMax - _hpMin)*(level - 1)
							 / Math.Max(MaxLevel - 1, 1));
		}
	}
}
