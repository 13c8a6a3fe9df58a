using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class SkillData : IUnique<int>
	{
		public SkillData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("caption")]
		public string Description { get; set; }

		[JsonProperty("icon")]
		public string IconName { get; set; }

		[JsonProperty("max_use")]
		public int MaxUseInAGame { get; set; }

		[JsonProperty("effect_type")]
		public SkillEffectType EffectType { get; set; }

		[JsonProperty("se_id")]
		public int SoundEffectId { get; set; }

		[JsonProperty("para")]
		public int Parameter { get; set; }

		[JsonProperty("mini_game_id")]
		public MiniGameType UsableMiniGame { get; set; }
	}
}
