/*
 * A profile view of one equipment that adds a level and four bonus stats to the EquipmentSlim
 * reference. Set copies these from an Equipment, filling Hp from HitPoint. It leaves the inherited
 * Id and definition id unchanged, so Data still resolves whatever those held.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class ProfilePageEquipment : EquipmentSlim
	{
		public ProfilePageEquipment()
		{
		}

		[JsonProperty("lv")]
		public int Level { get; private set; }

		[JsonProperty("bonus_power")]
		public int Power { get; private set; }

		[JsonProperty("bonus_hp")]
		public int Hp { get; private set; }

		[JsonProperty("bonus_luck")]
		public int Luck { get; private set; }

		[JsonProperty("bonus_technique")]
		public int Technique { get; private set; }

		/// <summary>
		/// eq is dereferenced without a check, so it must be non-null.
		/// </summary>
		public void Set(Equipment eq)
		{
			Debug.Log(Level);
			
			Debug.Log(eq);
			Debug.Log(eq.Level);
			
			Level = eq.Level;
			Power = eq.Power;
			Hp = eq.HitPoint;
			Luck = eq.Luck;
			Technique = eq.Technique;
		}
	}
}
