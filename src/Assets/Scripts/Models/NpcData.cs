/*
 * Holds one NPC row from JSON, with its appearance taken from AvatarAppearance. The row rotates
 * through three speech lines and maps its face id to a prefab number.
 */
using Beltelio;
using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models {

[JsonObject (MemberSerialization.OptIn)]
public class NpcData : AvatarAppearance, IUnique<int> {

	[JsonProperty ("id")]
	public int Id { get; private set; }

	[JsonProperty ("name")]
	public string Name { get; private set; }

	[JsonProperty ("transfer")]
	public int transfer = 0; // 画面遷移してくれるか

	[JsonProperty ("position_x")]
	public int position_x { get; private set; }

	[JsonProperty ("position_y")]
	public int position_y { get; private set; }

	[JsonProperty ("url")]
	public string url;		// ブラウザ開く用

	[JsonProperty ("caption")]
	public string Description { get; private set; }		// キャラ説明

	[JsonProperty ("text")]
	public string Text1 { get; private set; }

	[JsonProperty ("text2")]
	public string Text2 { get; private set; }

	[JsonProperty ("text3")]
	public string Text3 { get; private set; }

	/// <summary>
	/// Index of the next line Text will return; SetIdx can move it.
	/// </summary>
	private int idx = 0;
	public void SetIdx (int i) { this.idx = i; }

	// 順番につぶやき
	public string Text {
		get {
			string t = string.Empty;

			switch (this.idx) {
			case 0: t = this.Text1; break;
			case 1: t = this.Text2; break;
			case 2: t = this.Text3; break;
			}

			// Each read of Text advances the index, going 0, 1, 2 and back to 0. An out-of-range
			// index such as 5 returns an empty string and then wraps to 6 % 3 = 0.
			this.idx = ( ++this.idx ) % 3;
			return t;
		}
	}

	/// <summary>
	/// faceId -> NPC表示用prefab番号に変換する
	/// </summary>
	public int PrefabNo {
		get {
			// Keeps the lower five digits of the inherited face id, so 1200345 gives 345.
			int no = this._faceId % 100000;
			return no;
		}
	}
}

}
