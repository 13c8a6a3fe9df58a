using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class Equipment : IUnique<int>, IReplaceable<Equipment>
	{
		[JsonProperty("avatar_equipment_id")]
		private int _dataId;
		[JsonProperty("exp")]
		private int _totalExperience;
		[JsonProperty("is_protected")]
		private int _isProtected;

		public Equipment()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("lv")]
		public int Level { get; private set; }

		public EquipmentData Data
		{
			get { return GameDb.From<EquipmentData>().Get(_dataId); }
		}

		public int HitPoint
		{
			get { return Data.GetHpForLevel(Level); }
		}

		public int Power
		{
			get { return Data.GetPowerForLevel(Level); }
		}

		public int Technique
		{
			get { return Data.GetTechniqueForLevel(Level); }
		}

		public int Luck
		{
			get { return Data.GetLuckForLevel(Level); }
		}

		public bool IsMaxLevel
		{
			get { return Level >= Data.MaxLevel; }
		}

		public int CurrentExperience
		{
			get { return _totalExperience - Data.GetRequiredTotalExpOfLevel(Level); }
		}

		public int NextLevelExperience
		{
			get { return IsMaxLevel ? 0 : Data.GetRequiredTotalExpOfLevel(Level + 1) - Data.GetRequiredTotalExpOfLevel(Level); }
		}

		public float CurrentLevelMaxExperience
		{
			get { return NextLevelExperience; }
		}

		public float ExperienceProgress
		{
			get { return NextLevelExperience == 0 ? 1f : (float)CurrentExperience / NextLevelExperience; }
		}

		public int SkillMaxUseInAGame
		{
			get { return Data.SkillData.MaxUseInAGame; }
		}

		public bool IsEquiped
		{
			get
			{
				return GameDb.From<EquipmentSet>().Any(s =>
					(s.HeadEquipment != null && s.HeadEquipment.Id == Id) ||
					(s.BodyEquipment != null && s.BodyEquipment.Id == Id) ||
					(s.FootEquipment != null && s.FootEquipment.Id == Id));
			}
		}

		public bool IsProtected
		{
			get { return _isProtected != 0; }
		}

		public void UpdateProtectionStatus(bool isProtected)
		{
			_isProtected = isProtected ? 1 : 0;
		}

		public void Replace(Equipment replacement)
		{
			_dataId = replacement._dataId;
			_totalExperience = replacement._totalExperience;
			_isProtected = replacement._isProtected;
			Level = replacement.Level;
		}
	}
}
