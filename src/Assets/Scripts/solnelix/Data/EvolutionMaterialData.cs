/*
 * Maps an evolution material definition with display text, rarity and sort order under an integer
 * Id. EvolutionMaterial instances find it in GameDb by their material id.
 */
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class EvolutionMaterialData : IUnique<int>
	{
		public EvolutionMaterialData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("name")]
		public string Name { get; private set; }

		[JsonProperty("caption")]
		public string Description { get; private set; }

		[JsonProperty("rarity")]
		public int Rarity { get; private set; }

		[JsonProperty("series_sort")]
		public int SortOrder { get; private set; }
	}
}
