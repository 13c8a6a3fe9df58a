/*
 * Event data for a skill broadcast. The constructor's skillId is stored as SkillIndex, together
 * with the user's index and a JSON string.
 */
using System;

using Solnelix.Net.Types;

namespace Solnelix.Net.Services
{
	/// <summary>
	/// Response classes.
	/// </summary>
	sealed class BroadcastSkillEventArgs : EventArgs
	{
		/* accessors */
		public int SkillIndex { get; private set; }
		public int UserIndex { get; private set; }
		public string Json { get; private set; }
		/* constructor */
		internal BroadcastSkillEventArgs(int skillId, int userIndex, string json)
		{
			this.SkillIndex = skillId;
			this.UserIndex = userIndex;
			this.Json = json;
		}
	}
}
