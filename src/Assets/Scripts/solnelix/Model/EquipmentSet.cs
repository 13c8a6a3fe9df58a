using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class EquipmentSet : EquipmentSetSlim, IReplaceable<EquipmentSet>
	{
		[JsonProperty("head_user_avatar_equipment_id")]
		private int _headId;
		[JsonProperty("body_user_avatar_equipment_id")]
		private int _bodyId;
		[JsonProperty("foot_user_avatar_equipment_id")]
		private int _footId;

		public EquipmentSet()
		{
		}

		public Equipment HeadEquipment
		{
			get { return _headId == 0 ? null : GameDb.From<Equipment>().Get(_headId); }
		}

		public Equipment BodyEquipment
		{
			get { return _bodyId == 0 ? null : GameDb.From<Equipment>().Get(_bodyId); }
		}

		public Equipment FootEquipment
		{
			get { return _footId == 0 ? null : GameDb.From<Equipment>().Get(_footId); }
		}

		public void Replace(EquipmentSet replacement)
		{
			_headId = replacement._headId;
			_bodyId = replacement._bodyId;
			_footId = replacement._footId;
			base.Replace(replacement);
		}
	}
}
