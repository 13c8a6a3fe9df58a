/*
 * Wraps a skill info reply. The raw result integer is cast to NetworkResult for the
 * NetworkResponse base, and the remaining count is exposed through a read-only SkillInfo value
 * built in the constructor.
 */
using Solnelix.Net.Types;
using Solnelix.Net.Utilities;

namespace Solnelix.Net.Services
{
	/// <summary>
	/// Response classes.
	/// </summary>
	public struct SkillInfo
	{
		readonly int _restCount;

		public SkillInfo(int restCount)
		{
			_restCount = restCount;

		}
		/* accessors */
		public int RestCount { get { return _restCount; } }

	}

	class SkillInfoResponse : NetworkResponse
	{

		internal SkillInfoResponse(int result, int restCount) : base((NetworkResult)result)
		{
			this.SkillInfo = new SkillInfo(restCount);
		}

		public SkillInfo SkillInfo { get; private set; }
	}
}
