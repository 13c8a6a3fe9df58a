/*
 * Defines one equipment evolution recipe read from JSON: the source and target equipment ids, a
 * coin cost, and five material slots. Each slot is a type, an id and an amount. The start and end
 * times stay raw and become DateTime values through ServerTime.FromUnixTime only when read.
 */
using System;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class EvolutionData : IUnique<int>
	{
		/// <summary>
		/// These fields are private, so callers see only the DateTime forms below.
		/// </summary>
		[JsonProperty("start_at")]
		private long _startAt;
		[JsonProperty("end_at")]
		private long _endAt;

		public EvolutionData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("before_id")]
		public int SourceEquipmentDataId { get; private set; }

		[JsonProperty("after_id")]
		public int TargetEquipmmentDataId { get; private set; }

		[JsonProperty("cost")]
		public int CoinCost { get; private set; }

		/// <summary>
		/// The five slots are numbered properties, not a collection, so any code that walks them
		/// must read each slot's type, id and amount together and visit all five by hand.
		/// </summary>
		[JsonProperty("material_type_1")]
		public EvolutionMaterialType RequiredMaterialType1 { get; private set; }

		[JsonProperty("material_id_1")]
		public int RequiredMaterialId1 { get; private set; }

		[JsonProperty("material_amount_1")]
		public int RequiredMaterialAmount1 { get; private set; }

		[JsonProperty("material_type_2")]
		public EvolutionMaterialType RequiredMaterialType2 { get; private set; }

		[JsonProperty("material_id_2")]
		public int RequiredMaterialId2 { get; private set; }

		[JsonProperty("material_amount_2")]
		public int RequiredMaterialAmount2 { get; private set; }

		[JsonProperty("material_type_3")]
		public EvolutionMaterialType RequiredMaterialType3 { get; private set; }

		[JsonProperty("material_id_3")]
		public int RequiredMaterialId3 { get; private set; }

		[JsonProperty("material_amount_3")]
		public int RequiredMaterialAmount3 { get; private set; }

		[JsonProperty("material_type_4")]
		public EvolutionMaterialType RequiredMaterialType4 { get; private set; }

		[JsonProperty("material_id_4")]
		public int RequiredMaterialId4 { get; private set; }

		[JsonProperty("material_amount_4")]
		public int RequiredMaterialAmount4 { get; private set; }

		[JsonProperty("material_type_5")]
		public EvolutionMaterialType RequiredMaterialType5 { get; private set; }

		[JsonProperty("material_id_5")]
		public int RequiredMaterialId5 { get; private set; }

		[JsonProperty("material_amount_5")]
		public int RequiredMaterialAmount5 { get; private set; }

		/// <summary>
		/// Converts the stored value on every read; no result is cached.
		/// </summary>
		public DateTime StartDateTime
		{
			get { return ServerTime.FromUnixTime(_startAt); }
		}

		public DateTime EndDateTime
		{
			get { return ServerTime.FromUnixTime(_endAt); }
		}
	}
}
