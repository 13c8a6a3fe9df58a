/*
 * An equipment set that stores the user equipment ids for head, body and foot, and looks each one
 * up in GameDb on every property read. Replace copies the three slot ids from the replacement,
 * then calls the base Replace to copy the Id.
 */
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class EquipmentSetNoSkill : EquipmentSetSlim, IReplaceable<EquipmentSetNoSkill>
	{
		[JsonProperty("head_user_avatar_equipment_id")]
		private int _headId;
		[JsonProperty("body_user_avatar_equipment_id")]
		private int _bodyId;
		[JsonProperty("foot_user_avatar_equipment_id")]
		private int _footId;

		public EquipmentSetNoSkill()
		{
		}

		public Equipment HeadEquipment
		{
			get { return GameDb.From<Equipment>().Get(_headId); }
		}

		public Equipment BodyEquipment
		{
			get { return GameDb.From<Equipment>().Get(_bodyId); }
		}

		public Equipment FootEquipment
		{
			get { return GameDb.From<Equipment>().Get(_footId); }
		}

		public void Replace(EquipmentSetNoSkill replacement)
		{
			_headId = replacement._headId;
			_bodyId = replacement._bodyId;
			_footId = replacement._footId;
			base.Replace(replacement);
		}
	}
}
