/*
 * Community popup: SetData hides every notice, ShowAnim fades and scales the popup in and then
 * shows the friend-request notice only when the request count is above zero, and each tap handler
 * plays a tap sound before hiding with a target page type.
 */
using UnityEngine;
using Holoville.HOTween;

public class GlobalUICommuPopupController : GlobalUIPopupBaseController
{
	[SerializeField]	// 友だち申請通知
	private GameObject m_FriendNotice;

	[SerializeField]	// お会話通知
	private GameObject m_TalkNotice;

	[SerializeField]	// 共通通知
	private GameObject m_CommonNotice;

	// ############################################################
	// データセット.
	public void SetData(){

		// 共通通知のオフ
		if (null != m_CommonNotice)
		{
			// Only the common notice is null-checked, so it may be left unassigned.
			m_CommonNotice.SetActive(false);
		}

		// 友だち申請通知
		m_FriendNotice.SetActive(false);

		// お会話通知
		m_TalkNotice.SetActive(false);


	}
	
	/// 友達リストボタン
	public void OnFriendTap()
	{
        SoundManager.Instance.PlaySE ("Sound/SE/se_btn_tap2");
		Hide(false, typeof(ZendeTra.FriendListPage) );
	}

	/// おはなしリストボタン
	public void OnTalkTap()
	{
        SoundManager.Instance.PlaySE ("Sound/SE/se_btn_tap2");
		Hide(false, typeof(ZendeTra.TopSceneController) );
	}

	/// オープン表示
	protected override void ShowAnim() {

		SetAllButton (true);

		m_AlphaWidget.alpha = 0;	// 初期化
		Transform trans = this.transform;
		// Starting at alpha 0 and 0.8 scale gives both tweens a range to animate toward full size.
		trans.localScale = Vector3.one * 0.8f;	// 初期化

		this.gameObject.SetActive (true);
		
		HOTween.To (m_AlphaWidget,	AnimTime, new TweenParms ().Prop ("alpha", 1));
		HOTween.To (trans,			AnimTime, new TweenParms ().Prop ("localScale", Vector3.one).Ease (EaseType.EaseOutBack));

		// 友だち申請された回数がゼロより多いなら表示
		m_FriendNotice.SetActive (Solnelix.Models.MyPageModel.Instance.FriendRequestsCount > 0);

	}

	/// クローズアニメ
	protected override void HideAnim() {
		// Only alpha fades out; scale stays as ShowAnim left it.
		HOTween.To (m_AlphaWidget, AnimTime, new TweenParms ().Prop ("alpha", 0).OnComplete (OnHideAnimCompleted));
	}
}
