/*
 * Drives the post-mission panel that lists the local player and teammates, where the player can
 * send friend requests and mark one teammate for thanks. MissionAddFriendController.Init fills one
 * MissionAddFriendItem per player and keeps the panel inactive. Show then makes it visible and
 * runs a coroutine that fades the panel in and drops each teammate row into place. Each item gets
 * its slot index from SystemManager's last team index and writes the chosen thank target back into
 * the controller's ThankProfile.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using Solnelix;
using Solnelix.Models;

public class MissionAddFriendController : MonoBehaviour
{
    /// <summary>
    /// Shared by all items: the last item toggled on sets it, and toggling any item off sets it to
    /// null.
    /// </summary>
    public MissionResultProfile ThankProfile { get; set; }

	[SerializeField]
    private MissionAddFriendItem m_MyPlayer;

    [SerializeField]
    private MissionAddFriendItem[] m_Friends;

	private UIWidget m_Widget;

	public void Init(MissionResultProfile currentPlayer, MissionResultProfile[] otherMembers)
	{
		if (m_Widget == null)
		{
			m_Widget = GetComponent<UIWidget>();
		}
        // Init leaves the panel inactive; Show must be called afterwards to reveal it.
        gameObject.SetActive(false);
        // Maps each player Id to a team slot index, so every Id passed in must be a key here.
        var dic = SystemManager.Instance.LastTeamIndex;
		m_MyPlayer.SetData(dic[currentPlayer.PlayerInfo.Id], currentPlayer);

		var count = otherMembers.Length;
		for (var i = 0; i < count; ++i)
		{
			m_Friends[i].SetData(dic[otherMembers[i].PlayerInfo.Id], otherMembers[i]);
		}

		// Rows with no matching teammate are hidden, e.g. two teammates and four rows hides rows 2
		// and 3.
		for (var i = count; i < m_Friends.Length; ++i)
		{
			m_Friends[i].gameObject.SetActive(false);
		}
	}

	public void Show()
	{
		// Starting the panel and the teammate rows at alpha 0 lets IShow fade them in, while the
		// local player's row stays fully opaque under the panel fade.
		m_Widget.alpha = 0;

		m_MyPlayer.alpha = 1;

		for (var i = 0; i < m_Friends.Length; ++i)
		{
			m_Friends[i].alpha = 0;
		}

		gameObject.SetActive(true);

		StartCoroutine(IShow());
	}

	private IEnumerator IShow()
	{
		HOTween.To(m_Widget, 0.3f, new TweenParms().Prop("alpha", 1));
		yield return new WaitForSeconds(0.3f);

		for (var i = 0; i < m_Friends.Length; ++i)
		{
		    var trans = m_Friends[i].transform;
			var position = trans.localPosition;
			// Each row is moved 50 units down, then tweened back to its original position with an
			// overshooting ease while it fades in; the 0.2 s wait staggers the rows.
			position.y -= 50;
		    trans.localPosition = position;
		    position.y += 50;
			HOTween.To(m_Friends[i], 0.3f, new TweenParms().Prop("alpha", 1));
			HOTween.To(trans, 0.3f, new TweenParms().Prop("localPosition", position).Ease(EaseType.EaseOutBack));
			yield return new WaitForSeconds(0.2f);
		}
	}
}

public class MissionAddFriendItem : MonoBehaviour
{
    /// <summary>
    /// The format fills in the one-based slot number.
    /// </summary>
    private const string BACKGROUND_PREFIX = "bg_player0{0}";
    private const string ICON_BACKGROUND_PREFIX = "bg_player0{0}_2";

    [SerializeField]
	private UISprite m_Background;

    [SerializeField]
	private UISprite m_IconBackground;

    [SerializeField]
	private UISprite[] m_LineBackground;

    [SerializeField]
    private UISprite m_RankIcon;

    [SerializeField]
	private UITexture m_Avatar;

    [SerializeField]
    private UILabel m_PlayerName;

    [SerializeField]
	private UIWidget m_Widget;

    [SerializeField]
	private GameObject m_ThankButton;

    [SerializeField]
	private UIToggle m_ThankToggle;

    [SerializeField]
	private UIButton m_AddFriendButton;
    
    [SerializeField]
	private UISprite m_FriendIcon;

	[SerializeField]
	private MissionAddFriendController m_MissionAddFriendController;

	private MissionResultProfile m_Profile;

	public float alpha
	{
		get { return m_Widget.alpha; }

		set { m_Widget.alpha = value; }
	}

    public void SetData(int index, MissionResultProfile profile)
    {
        m_Profile = profile;
        m_Avatar.mainTexture = LiveThumbTexture.Instance.Load("matching_" + profile.PlayerInfo.Id);
	    m_PlayerName.text = profile.PlayerInfo.Name;

        // Index is zero-based, so slot 0 picks bg_player01 and bg_player01_2.
        m_Background.spriteName = string.Format(BACKGROUND_PREFIX, index + 1);
        m_IconBackground.spriteName = string.Format(ICON_BACKGROUND_PREFIX, index + 1);
        // A rank of zero or less hides the rank icon instead of naming a sprite.
        if (profile.Rank > 0)
        {
            m_RankIcon.spriteName = string.Format("result_{0}", profile.Rank);
			m_RankIcon.MakePixelPerfect();
        }
		else
		{
			m_RankIcon.gameObject.SetActive(false);
		}

        var color = Utilities.HexStringToColor(Define.COLOR_CODE[index]);
        for (int i = 0; i < m_LineBackground.Length; i++)
        {
            m_LineBackground[i].color = color;
        }

        // Friend and thank controls are only updated for other players; the local player's row
        // keeps the prefab's state.
        if (profile.PlayerInfo.UserCode != SystemManager.Instance.CurrentProfileBasicInfo.UserCode)
        {
		    if (profile.IsFriend)
		    {
		        m_FriendIcon.spriteName = "icon_friend";
				m_FriendIcon.MakePixelPerfect();
		        m_AddFriendButton.enabled = false;
		    }
		    else
		    {
				if (m_FriendIcon != null)
				{
					m_FriendIcon.spriteName = "btn_request";
					m_FriendIcon.MakePixelPerfect();
					m_AddFriendButton.enabled = true;
				}
		    }

		    // The thank toggle appears only when the profile allows sending thanks.
		    m_ThankToggle.gameObject.SetActive(profile.CanSendThanks);
        }
        gameObject.SetActive(true);
    }

	public void SendFriendRequest()
	{
        // Shows a confirmation popup; the request is only sent from the confirm callback, and the
        // final null passes no cancel callback.
        PopUp.CreateCommonPopup (
		SR.FriendPopupRequestTitle, 
		SR.FriendPopupRequestFriendMsg(this.m_Profile.PlayerInfo.Name),
		() => {
			// The navigation shield blocks input while the request is in flight.
			GlobalUIController.Instance.EnableNaviShield(true);
			FriendModel.Instance.SendFriendRequestAsync(this.m_Profile.PlayerInfo)
				.ContinueWith(_ => {
					m_AddFriendButton.enabled = false;
					m_FriendIcon.spriteName = "btn_request_done";
					m_FriendIcon.MakePixelPerfect();
				}).OnCompleted(result => 
				{
					// This handler does not check the result before lowering the shield.
					GlobalUIController.Instance.EnableNaviShield(false);
				});
        },
		null);
	}

	public void OnThanksClick()
	{
        if (m_ThankToggle.value)
        {
            m_MissionAddFriendController.ThankProfile = m_Profile;
        }
        else
        {
            m_MissionAddFriendController.ThankProfile = null;
        }
        
	}
}
