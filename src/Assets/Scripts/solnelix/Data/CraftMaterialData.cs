/*
 * Maps a craft material read once from JSON, since every setter is private. It holds display text
 * and numeric values and exposes Id through IUnique<int>. The raw tag string is internal, so code
 * outside this assembly cannot read it.
 */
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class CraftMaterialData : IUnique<int>
	{
		public CraftMaterialData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("name")]
		public string Name { get; private set; }

		[JsonProperty("caption")]
		public string Description { get; private set; }

		[JsonProperty("exp")]
		public int Experience { get; private set; }

		[JsonProperty("rarity")]
		public int Rarity { get; private set; }

		[JsonProperty("price")]
		public int Price { get; private set; }

		[JsonProperty("series_sort")]
		public int SortOrder { get; private set; }

		[JsonProperty("tag")]
		internal string Tags { get; private set; }
	}
}
