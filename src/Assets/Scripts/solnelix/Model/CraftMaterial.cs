using System;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class CraftMaterial : IUnique<int>, IReplaceable<CraftMaterial>
	{
		[JsonProperty("powerup_material_id")]
		private int _dataId;

		public CraftMaterial()
		{
		}

		void IReplaceable<CraftMaterial>.Replace(CraftMaterial replacement)
		{
			Amount = replacement.Amount;
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		public CraftMaterialData Data
		{
			get { return GameDb.From<CraftMaterialData>().Get(_dataId); }
		}

		[JsonProperty("having_amount")]
		public int Amount { get; private set; }

		public void Consume(int amount)
		{
			if (amount > Amount)
			{
				throw new ArgumentOutOfRangeException("amount");
			}

			Amount -= amount;
		}
	}
}
