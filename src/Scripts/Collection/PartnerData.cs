using UnityEngine;
using Solnelix.Models;

/// <summary>
/// データ
/// </summary>
public class PartnerData : FriendData 
{
	public bool IsFriend {get; private set;}
	public bool IsNewMessage {get; private set;}
	public string ThumbName { get; set;}
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="profile">Profile.</param>
	/// <param name="lastLoginDate">Last login date.</param>
	/// <param name="isFriend">Is friend.</param>
	/// <param name="isNew">Is new.</param>
	public PartnerData(BasicProfile profile, string lastLoginDate, bool isFriend, bool isNew) : base(profile.PlayerInfo.Id, profile.PlayerInfo.Name, lastLoginDate, profile.PlayerInfo.StatusMessage)
	{
		friendProfile = new OthersSummaryProfile (profile);
		IsFriend = isFriend;
		IsNewMessage = isNew;
	}
	

}
