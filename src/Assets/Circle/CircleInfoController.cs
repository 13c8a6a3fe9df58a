using UnityEngine;
using Solnelix;
using Solnelix.Models;

/// <summary>
/// 所属サークルのトップ：サークル情報とお知らせ、メンバー・設定・チャットへの入口
/// </summary>
public class CircleInfoController : NaviItemBase
{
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
	private UITable m_NewsTable;
	[SerializeField]
	private GameObject m_NewsCellPrefab;
	[SerializeField]
	private GameObject m_RequestButton;

	public bool IsInit = false;
	private bool m_ReloadFlag = false;

	public void Init()
	{
		IsInit = true;
		CircleSceneController.Instance.ChangeTitle(SR.SceneCircleInformation);
		CircleSceneController.Instance.UsePageBackButton = false;
		CircleModel.Instance.FindCircleById(CircleSceneController.Instance.MyCircleId).OnCompleted(op =>
		{
			CircleSceneController.Instance.UsePageBackButton = true;
			if (!op.Success)
			{
				return;
			}
			if (op.Result.Status != CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK_STATUS_SUCCESS)
			{
				CircleSceneController.CreateErrorCodePopup(op.Result.Status, op.Result.LimitDate);
				return;
			}
			CircleSceneController.Instance.CircleData = op.Result;
			Show(op.Result);
		});
	}

	private void Show(CircleModel.CircleTopInfoData data)
	{
		m_Name.text = data.name;
		m_Code.text = data.circle_code.ToString();
		m_Comment.text = data.comment;
		m_Member.text = data.member_num + "/" + data.max_member_num;
		m_HostName.text = data.host_profile != null ? data.host_profile.PlayerInfo.Name : string.Empty;
		m_Policy.spriteName = "circle_policy_" + data.policy;
		m_Request.spriteName = "circle_request_" + data.join_type;
		bool isHost = data.host_profile != null && data.host_profile.PlayerInfo.Id == ProfileModel.Instance.CurrentPlayer.BasicInfo.Id;
		m_RequestButton.SetActive(isHost && data.join_type == (int)eCircleRequestType.Judge);

		var root = m_NewsTable.transform;
		for (int i = root.childCount - 1; i >= 0; i--)
		{
			GameObject.DestroyImmediate(root.GetChild(i).gameObject);
		}
		if (data.NewsList != null)
		{
			foreach (var news in data.NewsList)
			{
				GameObject cell = NGUITools.AddChild(m_NewsTable.gameObject, m_NewsCellPrefab);
				cell.GetComponent<CircleTopNewsCellController>().Setup(news);
			}
		}
		m_NewsTable.Reposition();
	}

	void OnEnable()
	{
		if (IsInit)
		{
			m_ReloadFlag = true;
		}
	}

	void Update()
	{
		if (m_ReloadFlag)
		{
			m_ReloadFlag = false;
			Init();
		}
	}

	public override void SetData(object data)
	{
	}

	public void OnMemberClick()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select");
		CircleSceneController.Instance.NavigatePage(CircleSceneController.eNavItem.Member, CircleMemberController.eMemberMode.Circle);
	}

	public void OnRequestListClick()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select");
		CircleSceneController.Instance.NavigatePage(CircleSceneController.eNavItem.Member, CircleMemberController.eMemberMode.Request);
	}

	public void OnSettingClick()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select");
		CircleSceneController.Instance.NavigatePage(CircleSceneController.eNavItem.Setting, null);
	}
}
