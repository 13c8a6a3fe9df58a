using System;
using System.Linq;
using Beltelio.Data;
using Newtonsoft.Json;

[JsonObject (MemberSerialization.OptIn)]
public class NGWordData : IUnique<int> {
	[JsonProperty ("id")]
	public int Id { get; private set; }

	[JsonProperty ("word")]
	public string word{get; private set;}

	public NGWordData (int id, string str) {
		Id = id;
		word = str;
	}

	/// <summary>
	/// Check the specified word. if found NGword return true;
	/// </summary>
	/// <param name="word">Word.</param>
	public static bool Check (string word){
		// Substring match: any stored word found anywhere inside the input counts, and the whole
		// table is scanned on every call.
		var ngList = GameDb.From<NGWordData> ().Where (m => word.Contains(m.word));
		var count = ngList.Count ();
		if (count == 0) { return false; } else { return true; }
	}
}
