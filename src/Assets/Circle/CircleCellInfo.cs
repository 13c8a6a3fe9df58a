using System;
using System.Collections.Generic;
using UnityEngine;
using Solnelix;
using Solnelix.Models;

/// <summary>
/// サークル一覧 (おすすめ・検索・招待) の1件。参加申請と招待の拒否ができる
/// </summary>
public class CircleCellInfo : MonoBehaviour
{
	public class CircleCellData
	{
		public string CircleName;
		public int CircleId;
		public int CircleCode;
		public string CircleComment;
		public eCirclePolicyType CirclePolicy;
		public eCircleRequestType CircleRequest;
		public int MemberNumber;
		public int MaxMemberNumber;
		public BasicProfile HostUserData;
		public bool CanJoinRequest;
		public bool IsInvitation;
		public int InvitationId;
		public BasicProfile InvitationUserData;
	}

	[SerializeField]
	private UILabel m_Name;
	[SerializeField]
	private UILabel m_Code;
	[SerializeField]
	private UILabel m_Comment;
	[SerializeField]
	private UILabel m_Member;
	[SerializeField]
	private UILabel m_HostName;
	[SerializeField]
	private UISprite m_Policy;
	[SerializeField]
	private UISprite m_Request;
	[SerializeField]
	private UIButton m_RequestButton;
	[SerializeField]
	private GameObject m_Invitation;
	[SerializeField]
	private UILabel m_InvitationUserName;

	/// <summary>検索結果から作られたときの検索画面 (エラー時に検索し直す)</summary>
	[NonSerialized]
	public CircleSearchController m_SearchScene;

	/// <summary>招待を拒否した (招待ID)、-1 は一覧の読み直し</summary>
	public event Action<int> NgButtonAction;

	public CircleCellData Data { get; private set; }

	public void Setup(CircleCellData data)
	{
		Data = data;
		m_Name.text = data.CircleName;
		m_Code.text = data.CircleCode.ToString();
		m_Comment.text = data.CircleComment;
		m_Member.text = data.MemberNumber + "/" + data.MaxMemberNumber;
		m_HostName.text = data.HostUserData != null ? data.HostUserData.PlayerInfo.Name : string.Empty;
		m_Policy.spriteName = "circle_policy_" + (int)data.CirclePolicy;
		m_Request.spriteName = "circle_request_" + (int)data.CircleRequest;
		m_RequestButton.isEnabled = data.CanJoinRequest && data.CircleRequest != eCircleRequestType.No && data.MemberNumber < data.MaxMemberNumber;
		m_Invitation.SetActive(data.IsInvitation);
		m_InvitationUserName.text = data.InvitationUserData != null ? data.InvitationUserData.PlayerInfo.Name : string.Empty;
	}

	/// <summary>参加申請 (自由参加なら即参加)</summary>
	public void OnRequestClick()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select");
		bool isAuto = Data.CircleRequest == eCircleRequestType.Auto || Data.IsInvitation;
		string msg = isAuto ? SR.CircleRequestAutoMsg(Data.CircleName) : SR.CircleRequestInspectionMsg(Data.CircleName);
		CircleSceneController.Instance.UsePageBackButton = false;
		PopUp.CreateCommonPopup(SR.CircleRequestTitle, msg, () =>
		{
			var request = isAuto ? CircleModel.Instance.JoinFreeCircle(Data.CircleId) : CircleModel.Instance.CircleSendRequest(Data.CircleId);
			request.OnCompleted(op =>
			{
				CircleSceneController.Instance.UsePageBackButton = true;
				if (!op.Success)
				{
					return;
				}
				if (op.Result.Status != CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK_STATUS_SUCCESS)
				{
					CircleSceneController.CreateErrorCodePopup(op.Result.Status, op.Result.LimitDate, () => OnNg(-1));
					return;
				}
				PopUp.CreateCommonPrompt(SR.CircleRequestSuccessTitle, SR.CircleRequestSuccessMsg, () =>
				{
					if (!isAuto)
					{
						return;
					}
					ProfileModel.Instance.RefreshAsync().OnCompleted(_ => CircleSceneController.Instance.ReloadNavgation());
				});
			});
		}, () => { CircleSceneController.Instance.UsePageBackButton = true; });
	}

	/// <summary>招待を断る</summary>
	public void OnNgClick()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select");
		PopUp.CreateCommonPopup(SR.CirclePersuadeListRefusalTitle, SR.CirclePersuadeListRefusalMsg(Data.CircleName), () =>
		{
			CircleModel.Instance.CirecleInviteRemove(new List<int> { Data.InvitationId }).OnCompleted(op =>
			{
				if (!op.Success)
				{
					return;
				}
				if (op.Result.Status != CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK_STATUS_SUCCESS)
				{
					CircleSceneController.CreateErrorCodePopup(op.Result.Status, op.Result.LimitDate, () => OnNg(-1));
					return;
				}
				PopUp.CreateCommonPrompt(SR.CirclePersuadeListRefusalSuccessTitle, SR.CirclePersuadeListRefusalSuccessMsg(Data.CircleName), () => OnNg(Data.InvitationId));
			});
		});
	}

	private void OnNg(int invitationId)
	{
		if (invitationId == -1 && m_SearchScene != null)
		{
			m_SearchScene.ReSearchButton();
		}
		if (NgButtonAction != null)
		{
			NgButtonAction(invitationId);
		}
	}
}
