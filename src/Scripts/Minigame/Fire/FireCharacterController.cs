/*
 * Drives one player's character in the fire minigame. StartDropAnimation must run before the turn
 * and return tweens, because it caches the transform, base position and scale they use. InTurn
 * moves the character into a mirrored, shrunken spot near the center and back again. Pot throws
 * run as a chain: PlayAnimation starts a ClimbPot clip suffixed with the seat index, its end event
 * throws the letters and starts GoDownPot, and that clip's end event fires OnThrowLetterCompleted.
 * Answer marks, bag visibility and avatar motions are forwarded to their own controllers.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// ゲーム画面でのキャラクターの制御クラス。
/// </summary>
public class FireCharacterController : MinigameCharacterBaseController
{
	#region public constractions

	/// <summary>
	/// 壺に飛び移るアニメーションの接頭辞。
	/// </summary>
	public const string ANIM_CLIMBPOT    = "ClimbPot";

	/// <summary>
	/// 壺に文字を投げたあとのアニメーションの接頭辞。
	/// </summary>
	public const string ANIM_GODOWNPOT   = "GoDownPot";

	/// <summary>
	/// 前方の深度。
	/// </summary>
	private const int FRONT_DEPTH = 30;
	
	/// <summary>
	/// 背景との深度の差。
	/// </summary>
	private const int BASE_DEPTH_OFS = 8;    // 背景よりも手前になっているように上乗せする

	/// <summary>
	/// 回答時に差し込むときのスケール。
	/// </summary>
	private const float INTURN_SCALE = 0.7f;

	/// <summary>
	/// 回答時に差し込むときの演出の時間。
	/// </summary>
	private const float TURN_ANIM_DURATION = 0.5f;

	#endregion
	#region serialize fields

	/// <summary>
	/// 回答の正解、不正解マーク。
	/// </summary>
	[SerializeField] FireAnswerMark   m_AnswerMark;
	
	/// <summary>
	/// プレイヤーの持ち物クラス。
	/// </summary>
	[SerializeField] FirePlayerBag    m_PlayerBag;

	/// <summary>
	/// 配列のだとした位置。
	/// </summary>
	[SerializeField] int m_ArrayIndex;

	#endregion
	#region public fields

	/// <summary>
	/// 文字の投げを終わったときに呼ぶコールバック。
	/// </summary>
	public Action OnThrowLetterCompleted;

	#endregion
	#region other fields

	/// <summary>
	/// 自分のトランスフォーム。アニメーションに使う。
	/// </summary>
	Transform m_Transform;
	
	/// <summary>
	/// 基準の位置。
	/// </summary>
	Vector3 m_BasePosition;
	
	/// <summary>
	/// 基準のスケール。
	/// </summary>
	Vector3 m_BaseScale;
	
	/// <summary>
	/// 現在再生しているアニメーションの名前。
	/// </summary>
	string m_CurrentPlayingAnimation;

	#endregion
	#region public properties

	// 自分のバッグのトランスフォーム
	public Transform BagTransform { get { return m_PlayerBag.transform; } }

	/// <summary>
	/// プレイヤーのID。
	/// </summary>
	public int PlayerID { get; private set; }

	/// <summary>
	/// 全員が失敗したかどうか。
	/// </summary>
	[HideInInspector]
	public bool IsAllMiss { get; set; }

	#endregion
	#region public methods

	/// <summary>
	/// 初期化を行う。
	/// </summary>
	public void Init()
	{
		// Starts with the bag and the answer mark hidden; the mark is hidden by tweening its scale
		// to zero, not by deactivating it.
		ShowBag(false);
		m_AnswerMark.Hide();
	}

	/// <summary>
	/// データを設定する。
	/// </summary>
	/// <param name="teamIndex">チームの配列のインデックス。</param>
	/// <param name="playerID">プレイヤーのID。</param>
	public void SetData(int teamIndex, int playerID)
	{
		PlayerID  = playerID;
		TeamIndex = teamIndex;
		m_PlayerBag.SetType(teamIndex);
		
		// Looks up the member by teamIndex in the current team, so teamIndex must be a valid index
		// into Members.
		var appearance = Solnelix.Models.MissionModel.Instance.CurrentTeam.Members[teamIndex].Appearance;
		
		m_AvatarCtrl.LoadAvatar(appearance, false);
		
		// Only the local player's character gets an arrow, numbered teamIndex + 1; for example,
		// team index 0 shows arrow 1.
		if (playerID == SystemManager.Instance.CurrentProfileBasicInfo.Id) {
			EnableArrow(teamIndex + 1);
		} else {
			DisableArrow();
		}
	}

	/// <summary>
	/// 開始時のアニメーションを開始する。
	/// </summary>
	/// <param name="destinationPositon">制定位置。</param>
	/// <param name="delay">遅延。</param>
	public void StartDropAnimation(Vector3 destinationPositon, float delay)
	{
		// The transform is cached here, and InTurn and ReturnToBasePosition use it, so this method
		// has to run before them.
		m_Transform = transform;
		// Places the character at the target x but at y 300 and z 1, so the tween brings it down
		// onto the target.
		m_Transform.localPosition = new Vector3(destinationPositon.x, 300, 1);
		
		m_BasePosition = destinationPositon;
		// Scale is captured before any InTurn shrink, so InTurn(false) can restore it.
		m_BaseScale = m_Transform.localScale;
		
		SetDepthWhenNotInTurn();

		// The drop waits delay seconds and lasts 0.3 seconds, after which the avatar switches to
		// its standing motion.
		HOTween.To(m_Transform, 0.3f,
		           new TweenParms().Prop("localPosition", destinationPositon)
		               .Ease(EaseType.EaseOutQuad).Delay(delay)
		               .OnComplete(() => PlayAvatarMotion("StandAnime")));
	}

	/// <summary>
	/// 回答時、文字が表示されている前後に入るように移動する。
	/// </summary>
	/// <param name="isInTurn">文字が表示されている前後に入るかどうか。</param>
	public void InTurn(bool isInTurn)
	{
		if (isInTurn) {
			// Depth grows by 30 per seat on top of the base offset 8; for seat 2 it is 8 + 30 * 3
			// = 98.
			int turnDepth = BASE_DEPTH_OFS + FRONT_DEPTH * (1 + m_ArrayIndex);
			
			// A character whose base x is positive goes to x 140 and is mirrored with scale x -1;
			// otherwise it goes to x -140 with scale x 1. Both are scaled by 0.7, placed 100 below
			// the base y, and get z 0 from the two-argument Vector3 constructor.
			var pos      = new Vector3((m_BasePosition.x > 0) ? 140 : -140, m_BasePosition.y - 100);
			var scaleVec = new Vector3((m_BasePosition.x > 0) ? -1 : 1, 1, 1) * INTURN_SCALE;
			
			// Scale and position tween together over 0.5 seconds with an overshooting ease.
			HOTween.To(m_Transform, TURN_ANIM_DURATION,
			           new TweenParms().Prop("localScale", scaleVec)
			               .Ease(EaseType.EaseOutBack));
			HOTween.To(m_Transform, TURN_ANIM_DURATION,
			           new TweenParms().Prop("localPosition", pos)
			                .Ease(EaseType.EaseOutBack));
			
		} else {
			SetDepthWhenNotInTurn();
			
			// Restores the scale and position captured by StartDropAnimation.
			HOTween.To(m_Transform, TURN_ANIM_DURATION,
			           new TweenParms().Prop("localScale", m_BaseScale)
			           .Ease(EaseType.EaseOutBack));
			HOTween.To(m_Transform, TURN_ANIM_DURATION,
			           new TweenParms().Prop("localPosition", m_BasePosition)
			           .Ease(EaseType.EaseOutBack));
		}
	}

	/// <summary>
	/// 回答の正解、不正解マークを表示する。
	/// </summary>
	/// <param name="isCorrect">正解かどうか。</param>
	public void ShowAnswerMark(bool isCorrect)
	{
		m_AnswerMark.Show(isCorrect);
	}

	/// <summary>
	/// 回答の正解、不正解マークを隠す。
	/// </summary>
	public void HideAnswerMark()
	{
		m_AnswerMark.Hide();
	}

	/// <summary>
	/// バックを表示するかどうか。
	/// </summary>
	/// <param name="isShow">表示するかどうか。</param>
	public void ShowBag(bool isShow)
	{
		m_PlayerBag.Show(isShow);
	}

	/// <summary>
	/// 表示位置を戻す。
	/// </summary>
	/// <param name="delay">遅延。</param>
	public void ReturnToBasePosition(float delay)
	{
		// The bag hides at once, while the move back waits delay seconds and then takes 0.2
		// seconds.
		ShowBag(false);
		HOTween.To(m_Transform, 0.2f, new TweenParms().Prop("localPosition", m_BasePosition).Ease(EaseType.Linear).Delay(delay));
	}

	/// <summary>
	/// アバターに設定するアニメーションを複数再生する。
	/// </summary>
	/// <param name="motionNameList">再生するアニメーションの名前リスト。</param>
	/// <param name="onFinish">終了時に呼ぶコールバック。</param>
	public void PlayAvatarMotions(string[] motionNameList, Action onFinish = null)
	{
		m_AnimeCtrl.PlayAnimes(motionNameList, onFinish);
	}

	/// <summary>
	/// アバターに設定するアニメーションを再生する。
	/// </summary>
	/// <param name="motionName">再生するアニメーションの名前。</param>
	public void PlayAvatarMotion(string motionName)
	{
		m_AnimeCtrl.PlayAnime(motionName, 0);
	}

	/// <summary>
	/// 「正解」のモーションを再生する。
	/// </summary>
	public void PlayCorrectMotion()
	{
		// When HappyAnime finishes, the callback switches to the looping dance.
		m_AnimeCtrl.PlayAnime("HappyAnime", 0, () =>
		{
			PlayOtherCorrectMotion();
		});
	}

	/// <summary>
	/// 他の人が正解を出しているときのアニメーションを再生する。
	/// </summary>
	public void PlayOtherCorrectMotion()
	{
		// The dance is played on the avatar's Animation component directly instead of through
		// PlayAnime, and the component's wrap mode is then set to loop.
		m_AnimeCtrl.GetComponent<Animation>().Play("DanceAnime");
		m_AnimeCtrl.GetComponent<Animation>().wrapMode = WrapMode.Loop;
	}

	/// <summary>
	/// 不正解のアニメーションを再生する。
	/// </summary>
	public void PlayIncorrectMotion()
	{
		// Shock is followed by stand, with no completion callback.
		m_AnimeCtrl.PlayAnimes(new string[] { "ShockAnime", "StandAnime" });
	}

	/// <summary>
	/// 他の人が不正解を出しているときののアニメーションを再生する。
	/// </summary>
	public void PlayOtherIncorrectMotion()
	{
		m_AnimeCtrl.PlayAnimes(new string[] { "SadAnime", "StandAnime" });
	}
	
	/// <summary>
	/// 文字を出す時の、壺に飛び移る演出を再生する。
	/// </summary>
	/// <param name="animationPrefix">アニメーションの接頭辞。</param>
	/// <param name="delay">遅延。</param>
	/// <param name="forceStart">最初から再生するかどうか。</param>
	public void PlayAnimation(string animationPrefix, float delay = 0, bool forceStart = false)
	{
		// Runs as a coroutine so the delay passes without blocking; a pending clip is lost if this
		// object's coroutines are stopped first.
		StartCoroutine(IPlayAnimation(animationPrefix, delay, forceStart));
	}
	
	private IEnumerator IPlayAnimation(string animationPrefix, float delay, bool forceStart)
	{
		yield return new WaitForSeconds(delay);
		
		// This is the character's own Animation component, separate from the avatar's animation
		// controller.
		Animation anim = GetComponent<Animation>();
		// Without forceStart, a request that arrives while any clip is still playing is dropped,
		// not queued.
		if (forceStart) {
			anim.Stop();
		}
		
		if (anim.isPlaying == false) {
			// The clip name is the prefix plus the seat index, so "ClimbPot" with seat 2 gives
			// "ClimbPot2", and each seat needs its own clip. The stored name is what the end event
			// reads.
			m_CurrentPlayingAnimation = string.Format("{0}{1}", animationPrefix, m_ArrayIndex);
			anim.Play(m_CurrentPlayingAnimation);
		}
	}

	#endregion
	#region animation events

	/// <summary>
	/// 自分がチームの最後かどうか。
	/// </summary>
	private void OnSetDishDepthRear() // 自分が一番後ろ
	{
	}
	
	/// <summary>
	/// 自分がチームの最初かどうか。
	/// </summary>
	private void OnSetDishDepthFront() // 自分が一番前
	{
	}
	
	/// <summary>
	/// 再生しているアニメーションの終了時に呼ばれる。
	/// </summary>
	private void OnCompletePlayAnim()
	{
		// Called by an animation event; the stored clip name picks the next step of the throw
		// chain.
		if (m_CurrentPlayingAnimation == null) return;
		// StartsWith matches the prefix whatever seat suffix follows it.
		if (m_CurrentPlayingAnimation.StartsWith(ANIM_CLIMBPOT)) {
			StartThrowToPotAnimation();
		} else if (m_CurrentPlayingAnimation.StartsWith(ANIM_GODOWNPOT)) {
			if (OnThrowLetterCompleted != null) OnThrowLetterCompleted();
		} else {
			// Only unrecognized clip names clear the stored name; the ClimbPot and GoDownPot
			// branches keep it until the next PlayAnimation replaces it.
			m_CurrentPlayingAnimation = null;
		}
	}

	#endregion
	#region private methods

	/// <summary>
	/// 通常時の深度を指定する。
	/// </summary>
	private void SetDepthWhenNotInTurn()
	{
		// Seats 2 and 3 get 8 + 30 = 38, and the other seats get 8.
		int baseDepth = BASE_DEPTH_OFS;
		if ((m_ArrayIndex == 2) || // 壺に近い2人は手前
		    (m_ArrayIndex == 3)) {
			baseDepth += FRONT_DEPTH;
		}
	}

	/// <summary>
	/// 壺に文字を投げる演出を開始する。
	/// </summary>
	private void StartThrowToPotAnimation()
	{
		// Collects each FireLetterController under the character; each throw starts 0.05 seconds
		// after the previous one, so the third starts at 0.1 seconds.
		var letters = GetComponentsInChildren<FireLetterController>();
		
		for (int i = 0, num = letters.Length; i < num; ++i) {
			letters[i].DoThrow(i * 0.05f);
		}
		
		// IsAllMiss is used once: the sad motion plays and the flag resets, so the next throw does
		// not repeat it.
		if (IsAllMiss) {
			PlayAvatarMotion("SadAnime");
			IsAllMiss = false;
		}
		
		// GoDownPot is requested one second later, and its end event then fires
		// OnThrowLetterCompleted.
		PlayAnimation(ANIM_GODOWNPOT, 1);
	}

	#endregion
}
