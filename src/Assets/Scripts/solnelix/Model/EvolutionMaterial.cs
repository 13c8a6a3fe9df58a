/*
 * An owned stack of one evolution material: the held amount comes from JSON, and the definition is
 * looked up in GameDb on each Data read.
 */
using System;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class EvolutionMaterial : IUnique<int>, IReplaceable<EvolutionMaterial>
	{
		[JsonProperty("evolution_material_id")]
		private int _dataId;

		public EvolutionMaterial()
		{
		}

		/// <summary>
		/// This explicit implementation is reachable only through the interface. It copies only
		/// Amount and leaves Id and the material id as they were.
		/// </summary>
		void IReplaceable<EvolutionMaterial>.Replace(EvolutionMaterial replacement)
		{
			Amount = replacement.Amount;
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		public EvolutionMaterialData Data
		{
			get { return GameDb.From<EvolutionMaterialData>().Get(_dataId); }
		}

		[JsonProperty("having_amount")]
		public int Amount { get; private set; }

		public void Consume(int amount)
		{
			// Refuses to take more than is held. Example: holding 3, Consume(3) leaves 0 and
			// Consume(4) throws.
			if (amount > Amount)
			{
				throw new ArgumentOutOfRangeException("amount");
			}

			Amount -= amount;
		}
	}
}
