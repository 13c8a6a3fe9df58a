/*
 * A minimal equipment set that holds only an Id. Replace overwrites that Id with the
 * replacement's, and derived sets call it to update this shared part.
 */
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class EquipmentSetSlim : IUnique<int>, IReplaceable<EquipmentSetSlim>
	{
		public EquipmentSetSlim()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		public void Replace(EquipmentSetSlim replacement)
		{
			Id = replacement.Id;
		}
	}
}
