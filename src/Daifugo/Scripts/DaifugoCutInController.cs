/*
 * Plays the round-end cut-in in which the winner's bonus hits the three losers. IShow1 places the
 * status panels, fills in the result data, hides the desk cards, waits for the avatars to load and
 * opens the totem. IShow2 slides the winner in, plays the bonus and damage effects, then waits for
 * the HP display. End slides the winner out and restores the game panel. The three must run in
 * that order, because IShow2 relies on the avatars IShow1 initialised and on the off-screen start
 * position IShow1 set.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using ZendeTra;


public class DaifugoCutInController : MonoBehaviour
{
	//============================================================================
	// SerializeField
	//============================================================================
	[SerializeField] private DaifugoCutInAvatar[] m_LoseAvatar = null;

	[SerializeField] private AvatarController m_WinAvatar = null;
	[SerializeField] private Animation m_WinAvatarAnim = null;
	[SerializeField] private GameObject m_WinPanel = null;

	[SerializeField] private GameObject m_BaseObject = default(GameObject);
	[SerializeField] private GameObject m_GamePanel = default(GameObject);
	[SerializeField] private Animation m_TextAnim = default(Animation);
	[SerializeField] private Animation m_BonusDamageAnim = default(Animation);
	[SerializeField] private GameObject m_Shadow = default(GameObject);
	[SerializeField] private UILabel m_BonusCount = default(UILabel);
	[SerializeField] private UISprite m_BonusIcon = default(UISprite);
	[SerializeField] private UISprite m_BonusLightEffect = default(UISprite);
	[SerializeField] private UIWidget[] m_Additional = default(UIWidget[]);
	//============================================================================
	// メソッド
	//============================================================================
	public void Init()
	{
		gameObject.SetActive(false);
		m_BaseObject.SetActive(false);
		m_WinPanel.SetActive(false);
	}

	public IEnumerator IShow1(int a_WinGlobalId)
	{
		// プレイヤー位置バラバラにする
		int l_count = 0;
		// Covers four players: the winner's status goes on this object, and the others fill the
		// loser slots in ascending global id order.
		for (int i = 0; i < 4; i++)
		{
			if (a_WinGlobalId == i)
			{
				DaifugoSceneController.Instance.m_Define.PlayerStatusPos(Deifugo.PLAYERSTATUS_TYPE.DEIFUGO_BATTLE_WIN, i, gameObject);
				continue;
			}

			DaifugoSceneController.Instance.m_Define.PlayerStatusPos(Deifugo.PLAYERSTATUS_TYPE.DEIFUGO_BATTLE_LOSS, i, m_LoseAvatar[l_count].gameObject);

			l_count++;
		}


		// 非表示から実行すので初期化
		for (var i = 0; i < m_Additional.Length; i++)
		{
			m_Additional[i].alpha = 0f;
		}
		m_BonusLightEffect.gameObject.SetActive(true);		
		m_BaseObject.transform.localScale = Vector3.one;
		m_BaseObject.SetActive(false);
		m_WinPanel.SetActive(false);
		// The winner starts 800 units to the left and the shadow at zero height; IShow2 tweens the
		// winner to the centre.
		m_WinAvatar.transform.localPosition = new Vector3(-800f, 0f, 0f);
		m_Shadow.transform.localScale = new Vector3(1f, 0f, 1f);

		// リザルト情報
		gameObject.SetActive(true);
		LastRoundResult lastResult = DaifugoSceneController.Instance.m_TurnManager.LastResult;
		m_BonusCount.text = lastResult.BonusDamage.ToString();
		// The balloon icon's sprite name is built from the winner's colour.
		m_BonusIcon.spriteName = String.Format("mgm_dfg_balloon_{0}", Define.PlayerColors[a_WinGlobalId]);
		
		// カットインアバター表示
		for (int i = 0; i < 3; i++)
		{
			// Loser i gets LoseIndex[i] as its global id, CurrentLoseCards[i], and the full bonus
			// damage as its number of bonus balloons.
			m_LoseAvatar[i].Init(a_WinGlobalId, lastResult.LoseIndex[i], lastResult.CurrentLoseCards[i], lastResult.BonusDamage);
			m_LoseAvatar[i].SetCutinAvatar(DaifugoSceneController.Instance.m_RecvData.Players[lastResult.LoseIndex[i]]);
			m_LoseAvatar[i].gameObject.SetActive(false);	// ここでアバターがつくと、Yield中カードが消えてなかったりするので非表示

		}
		m_WinAvatar.SetAvater(DaifugoSceneController.Instance.m_RecvData.Players[a_WinGlobalId].Avatar.Character);
		
		{
			// m_Additional[2] must carry a UILabel; it shows the winner's name.
			UILabel name = m_Additional[2].gameObject.GetComponent<UILabel>();
			name.text = DaifugoSceneController.Instance.m_RecvData.Players[a_WinGlobalId].Avatar.Name;
		}
		
		// 複数枚出ししてる場合わずかに画像が残るのでずらしてみる
		yield return new WaitForSeconds(DaifugoSceneController.Instance.m_Desk.HideAllCards() + 0.3f);

		// セットアップ完了を待つ
		for (int i = 0; i < 3; i++)
		{
			// Each loser is shown only after its avatar has loaded, one after another.
			yield return StartCoroutine(m_LoseAvatar[i].m_AvatarController.WaitLoad());
			m_LoseAvatar[i].gameObject.SetActive(true);
		}

		// トーテムを表示
		m_BaseObject.transform.localScale = new Vector3(1f, 0f, 1f);
		m_BaseObject.SetActive(true);

		HOTween.To(m_BaseObject.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		yield return new WaitForSeconds(0.1f);

		// 対戦相手のヒットポイントを移動
		for (int i = 0; i < 3; i++)
		{
			m_LoseAvatar[i].MoveBalloon();
		}
		yield return new WaitForSeconds(0.2f);
		// The game panel stays hidden during the cut-in; End turns it back on.
		m_GamePanel.SetActive(false);

	}

	// 負け側(3人分)の効果
	public IEnumerator IShow2(int a_WinGlobalId)
	{
		yield return StartCoroutine(m_WinAvatar.WaitLoad());

		// 勝利者のキャラクターを表示
		m_WinPanel.SetActive(true);
		HOTween.To(m_WinAvatar.transform, 0.4f, new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutQuad));
		yield return new WaitForSeconds(0.5f);

		// ボーナス表示
		m_BonusDamageAnim.Play();
		yield return new WaitForSeconds(0.4f);

		m_BonusLightEffect.alpha = 0f;
		m_BonusLightEffect.gameObject.SetActive(true);
		// Two yoyo loops of 0.3s take 0.6s, which matches the wait before the effect is hidden.
		HOTween.To(m_BonusLightEffect, 0.3f, new TweenParms().Prop("alpha", 1).Loops(2, LoopType.Yoyo));
		yield return new WaitForSeconds(0.6f);
		m_BonusLightEffect.gameObject.SetActive(false);

		float runTime = 0;
		for (int i = 0; i < 3; i++)
		{
			// Waits for the slowest of the three losers; for estimates of 0.5, 0.2 and 0.5 the
			// wait is 0.8s.
			float time = m_LoseAvatar[i].ShowBonusBalloon();
			if (time > runTime)
			{
				runTime = time;
			}
		}
		yield return new WaitForSeconds(runTime + 0.3f);

		// テキスト等表示
		m_TextAnim.Play();
		yield return new WaitForSeconds(0.6f);

		// 勝利のアニメーション再生
		m_WinAvatarAnim.Play();
		yield return new WaitForSeconds(0.4f);

		// 攻撃したときのSE(ボーナス)
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_card_attack");
		}

		// ダメージ受けるアバター
		runTime = 0;
		for (int i = 0; i < 3; i++)
		{
			// 対象たちのアニメーションを再生
			float time = m_LoseAvatar[i].ShowDamageEffect();
			if (time > runTime)
			{
				runTime = time;
			}
		}
		yield return new WaitForSeconds(runTime + 0.5f);
		
		// 爆発したアバターのhp量表示
		yield return StartCoroutine(DaifugoSceneController.Instance.m_Define.WaitHPDrawEnd());
	}
	
	public IEnumerator End()
	{
		// The winner slides out to x = 1000 over the same 0.6s that is waited.
		HOTween.To(m_WinAvatar.transform, 0.6f, new TweenParms().Prop("localPosition", new Vector3(1000f, 0f, 0f)));
		yield return new WaitForSeconds(0.6f);
		
		// トーテムを隠す
		m_WinPanel.SetActive(false);
		m_GamePanel.SetActive(true);

		// The totem collapses to zero height before the whole cut-in is deactivated.
		HOTween.To(m_BaseObject.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1f, 0f, 1f)).Ease(EaseType.EaseInOutQuad));
		yield return new WaitForSeconds(0.3f);

		// カットインが消える時間
		gameObject.SetActive(false);
	}
}
