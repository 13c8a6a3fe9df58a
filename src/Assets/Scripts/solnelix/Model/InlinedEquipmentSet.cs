/*
 * Captures a head, body and foot set in the JSON shape used for profile pages. Both copy methods
 * first replace all three slots with new empty ProfilePageEquipment objects, then fill only the
 * slots whose source equipment is non-null. A missing slot therefore holds a default entry, never
 * null and never data left from an earlier copy.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class InlinedEquipmentSet
	{
		public InlinedEquipmentSet()
		{
		}

		[JsonProperty("body")]
		public ProfilePageEquipment BodyEquipment { get; private set; }

		[JsonProperty("head")]
		public ProfilePageEquipment HeadEquipment { get; private set; }

		[JsonProperty("foot")]
		public ProfilePageEquipment FootEquipment { get; private set; }

		/// <summary>
		/// Reads the avatar's current set. av and its CurrentEquipmentSet are used without null
		/// checks, so both must be non-null.
		/// </summary>
		public void CopyFromAvator(Avatar av)
		{
			BodyEquipment = new ProfilePageEquipment();
			HeadEquipment = new ProfilePageEquipment();
			FootEquipment = new ProfilePageEquipment();

			Debug.Log(av.CurrentEquipmentSet.BodyEquipment);
			
			if (av.CurrentEquipmentSet.BodyEquipment != null)
			{
				BodyEquipment.Set(av.CurrentEquipmentSet.BodyEquipment);
			}

			if (av.CurrentEquipmentSet.HeadEquipment != null)
			{
				HeadEquipment.Set(av.CurrentEquipmentSet.HeadEquipment);
			}

			if (av.CurrentEquipmentSet.FootEquipment != null)
			{
				FootEquipment.Set(av.CurrentEquipmentSet.FootEquipment);
			}
		}
		
		/// <summary>
		/// Same steps as CopyFromAvator, but takes the set directly. equip must be non-null.
		/// </summary>
		public void CopyFromEquipment(EquipmentSet equip)
		{
			BodyEquipment = new ProfilePageEquipment();
			HeadEquipment = new ProfilePageEquipment();
			FootEquipment = new ProfilePageEquipment();
			
			Debug.Log(equip.BodyEquipment);
			
			if (equip.BodyEquipment != null)
			{
				BodyEquipment.Set(equip.BodyEquipment);
			}
			
			if (equip.HeadEquipment != null)
			{
				HeadEquipment.Set(equip.HeadEquipment);
			}
			
			if (equip.FootEquipment != null)
			{
				FootEquipment.Set(equip.FootEquipment);
			}
		}
	}
}
