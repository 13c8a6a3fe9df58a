/*
 * Holds one mission target row read from JSON, where only the tagged members are filled. The row
 * is tied to related rows through a shared common id and is active only between its start and end
 * times. Its current progress is looked up on demand from the game database rather than stored on
 * the row.
 */
using Beltelio.Data;
using Newtonsoft.Json;
using System.Linq;

namespace Solnelix.Models {

[JsonObject (MemberSerialization.OptIn)]
public class NormaData : IManyToMany, IUnique<int> {

	[JsonProperty ("common_id")]
	private int _commonId;

	/// <summary>
	/// Implemented explicitly, so the common id is only visible through an IManyToMany reference.
	/// </summary>
	int IManyToMany.RelationId { get { return _commonId; } }

	[JsonProperty ("id")]
	public int Id { get; private set; }

	[JsonProperty ("group")]
	public int GroupId { get; private set; }

	[JsonProperty ("exp")]
	public int Experience { get; private set; }

	[JsonProperty ("para_a")]
	public int ParameterA { get; private set; }

	[JsonProperty ("para_b")]
	public int ParameterB { get; private set; }

	[JsonProperty ("text")]
	public string Description { get; private set; }

    [JsonProperty("priority")]
    internal int Priority { get; private set; }

	[JsonProperty ("start_at")]
	private long _startAt;

	[JsonProperty ("end_at")]
	private long _endAt;

	public bool WithinTimeWindow { get { return TimeWindowValidator.WithinTimeWindow (this._startAt, this._endAt); } }

	public MissionNormaProgress CurrentProgress { get {
			// Scans all progress rows on each read, returns the first row whose target matches
			// this Id, and returns null when none does.
			return GameDb.From<MissionNormaProgress> ().FirstOrDefault (p => p.Norma.Id == this.Id);
		}
	}
}

}
