using System.Collections.Generic;
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	[JsonObject(MemberSerialization.OptIn)]
	public class SceneNoData : IUnique<int>
	{
		public SceneNoData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; private set; }

		[JsonProperty("scene_no")]
		public int scene_no { get; private set; }

		[JsonProperty("transfer")]
		public string transfer { get; private set; }

		public static List<SceneNoData> GetSceneNoData(int sceneNo)
		{
			return GameDb.From<SceneNoData>().Where(s => s.scene_no == sceneNo).ToList();
		}
	}
}
