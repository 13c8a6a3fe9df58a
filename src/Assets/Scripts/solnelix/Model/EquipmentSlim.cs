/*
 * Refers to one owned equipment by its definition id and loads the EquipmentData on demand.
 */
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class EquipmentSlim : IUnique<int>, IReplaceable<EquipmentSlim>
	{
		private EquipmentData _dataCache;
		[JsonProperty("avatar_equipment_id")]
		private int _dataId;

		public EquipmentSlim()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		public EquipmentData Data
		{
			get
			{
				// The cache is reused only while its Id still matches _dataId, so after Replace
				// changes the id, the next read fetches the new definition.
				if (_dataCache != null && _dataCache.Id == _dataId)
				{
					return _dataCache;
				}

				_dataCache = GameDb.From<EquipmentData>().Get(_dataId);
				return _dataCache;
			}
		}

		public void Replace(EquipmentSlim replacement)
		{
			Id = replacement.Id;
			_dataId = replacement._dataId;
		}
	}
}
