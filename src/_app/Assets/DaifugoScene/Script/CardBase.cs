/*
 * Drives one playing card on screen. SetCardData builds its CardContentData from received JSON and
 * deactivates cards that have no owner or no number. SetPos records the resting position that
 * selection offsets from, and taps toggle selection while reporting the card index to the turn
 * manager. The other methods use HOTween tweens to play, fade, push back or turn the card into a
 * balloon, and the IShowCard and ICloseCard coroutines swap the face and back sprites. Most public
 * methods return early for a card with Player == -1 or Number == NotUse.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using ZendeTra;
using Solnelix.MiniGames;

/// <summary>
/// カードクラス
/// </summary>
public class CardBase : MonoBehaviour
{
	//カード画像(初期化時に画像をスプライト画像制御させる)
	[SerializeField]private UISprite m_CardSprite;
	/// <summary>
	/// Enabled only during the 0.2 second flip in IShowCard and ICloseCard.
	/// </summary>
	[SerializeField]private UISpriteAnimationExt m_FlipAnim;
	/// <summary>
	/// Its GameObject stays inactive until a flip finishes.
	/// </summary>
	[SerializeField]private Animation m_CardEffectAnim;
	/// <summary>
	/// Taps reach OnClick only while this collider is enabled, which only SetUseableCard(true)
	/// does.
	/// </summary>
	[SerializeField]private BoxCollider m_BoxCollider;
	[SerializeField]private UISprite m_BalloonSprite;

	//選択されていない時の座標
	private Vector3 Pos;

	/// <summary>
	/// カードコードを取得する
	/// </summary>
	public static int GetCode(CardType type, CardNumber number)
	{
		// Packs the type into the upper 16 bits and the number into the lower 16. For example, a
		// type cast of 2 and a number of 5 give (2 << 16) + 5 = 131077.
		return ((int)type << 16) + (int)number;
	}

	//カードプロパティ
	public CardContentData m_Card{ get; private set; }
	/// <summary>
	/// Cached by SetCardData and null before it, so the tweening methods need SetCardData to run
	/// first.
	/// </summary>
	public Transform Transform{ get; private set; }
	public bool IsSelected { get; private set; }
	
	/// <summary>
	/// 透明度
	/// </summary>
	public float alpha
	{
		get
		{
			return m_CardSprite.alpha;
		}
		set
		{
			m_CardSprite.alpha = value;
		}
	}
	
	/// <summary>
	/// 高さ
	/// </summary>
	public void SetDepth(int depth)
	{
		m_CardSprite.depth = depth;
	}

	/// <summary>
	/// カラーをセットする
	/// </summary>
	public void SetColor(Color color)
	{
		// Empty cards keep their current tint.
		if (-1 == m_Card.Player || CardNumber.NotUse == m_Card.Number)
		{
			return;
		}
		m_CardSprite.color = color;
	}

	//VC初期化処理
	public void SetCardData(CardContents_Josn a_card, GameObject a_AlertMarkPrefab)
	{
		//カードのプロパティが存在しない場合には生成
		m_Card = new CardContentData();

		//カード情報を復元
		m_Card.Player = a_card.player;
		// The raw JSON integers are cast to the enums without a range check.
		m_Card.Type = (CardType)(a_card.type);
		m_Card.Number = (CardNumber)(a_card.number);
		m_Card.Code = GetCode(m_Card.Type, m_Card.Number);
		m_Card.IsUse = a_card.isUse;
		m_Card.Index = a_card.index;

		//Transformを取得する
		Transform = transform;
		
		//パラメータを初期化する
		m_BoxCollider.enabled = false;
		IsSelected = false;

		//フリップアニメーションを停止する
		m_FlipAnim.enabled = false;

		//エフェクトアニメーションを停止する
		m_CardEffectAnim.gameObject.SetActive(false);

		m_CardSprite.MakePixelPerfect();

		// Player indexes Define.PlayerColors, so only owned cards pick a coloured balloon sprite,
		// which stays hidden until TransformToBalloon.
		if (-1 != a_card.player)
		{
			m_BalloonSprite.spriteName = "mgm_dfg_balloon_" + Define.PlayerColors[m_Card.Player];
		}
		m_BalloonSprite.gameObject.SetActive(false);

		//プレイヤーが存在しないか、カード番号がない場合にはアクティブを切る
		if (-1 == m_Card.Player || CardNumber.NotUse == m_Card.Number)
		{
			gameObject.SetActive(false);
			// Setting NotUse also makes IShowCard and ICloseCard skip this card, because they
			// check only Number.
			m_Card.Number = CardNumber.NotUse;
		}
	}
	
	//カードの操作制御イベント
	public void SetUseableCard(bool isActive)
	{
		// An empty card is always marked unusable, whatever isActive is. A usable card gets its
		// collider and a white or gray tint from isActive.
		if (-1 == m_Card.Player || CardNumber.NotUse == m_Card.Number)
		{
			m_Card.IsUse = false;
			return;
		}
		m_BoxCollider.enabled = isActive;
		m_CardSprite.color = isActive ? Color.white : Color.gray;
		m_Card.IsUse = isActive;
	}
	
	//カードの座標設定イベント
	public void SetPos()
	{
		// Select raises the card from this position and UnSelect restores it. Without a call here
		// it stays at zero.
		Pos = this.gameObject.transform.localPosition;
	}
	
	/// <summary>
	/// カードを使うアニメーションを再生する
	/// </summary>
	public void UseCard(int desX)
	{
		//操作できなくする
		m_BoxCollider.enabled = false;

		//奥行を設定する
		SetDepth(31);

		//色を設定する
		m_CardSprite.color = Color.white;

		//移動アニメーション
		HOTween.To(Transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(desX, 0, 0)));

		//スケール変更
		HOTween.To(Transform, 0.3f, new TweenParms().Prop("localScale", CardDesk.USE_CARD_SIZE));

		//プレイヤー番号は手放した
		m_Card.Player = -1;
	}
	
	//カードを奥に下げるアニメーションを再生する
	public void UnFocus()
	{
		//奥行を設定する
		SetDepth(0);

		//色を設定する
		HOTween.To(m_CardSprite, 0.2f, new TweenParms().Prop("alpha", 0.8f));
		
		//移動アニメーション
		Vector3 pos = Transform.localPosition + new Vector3(20, -20, 0);
		// The card shifts 20 right and 20 down, drops to depth 0 and fades to 0.8 alpha. Clearing
		// Player then makes the guarded methods ignore it.
		HOTween.To(Transform, 0.2f, new TweenParms().Prop("localPosition", pos));

		//プレイヤー番号はいないよ
		m_Card.Player = -1;
	}

	/// <summary>
	/// Fades to transparent and clears the owner. The GameObject and collider are left as they are.
	/// </summary>
	public void Hide()
	{
		//色を変更する
		HOTween.To(m_CardSprite, 0.2f, new TweenParms().Prop("alpha", 0));

		//プレイヤー番号はいないよ
		m_Card.Player = -1;
	}

	/// <summary>
	/// Unlike Hide, this keeps Player, so guarded methods still act on the card after it fades and
	/// grows to 1.3 scale.
	/// </summary>
	public void SpecialHide()
	{
		//色を変更する
		HOTween.To(m_CardSprite, 0.3f, new TweenParms().Prop("alpha", 0));
		
		//拡大アニメーション
		HOTween.To(Transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one * 1.3f));
	}

	/// <summary>
	/// カードをふきだしに変更する
	/// </summary>
	public void TransformToBalloon()
	{
		//無しカードであれば無視する
		if (-1 == m_Card.Player || CardNumber.NotUse == m_Card.Number)
		{
			return;
		}
		
		// The alert mark pops out in parallel with the balloon tweens.
		StartCoroutine(DestroyAlertMark());
		
		// The balloon starts invisible at zero scale so the delayed tweens can grow it in.
		m_BalloonSprite.alpha = 0;
		m_BalloonSprite.gameObject.SetActive(true);
		m_BalloonSprite.transform.localScale = Vector3.zero;

		//カードを縮小、回転　フキダシを拡大、表示
		Transform cardTransform = m_CardSprite.transform;
		// For 0.3 seconds the card spins one full turn and shrinks to nothing. The balloon tweens
		// start after a 0.3 second delay, so the balloon overshoots into view as the card
		// vanishes, ending at 0.5 seconds.
		HOTween.To(cardTransform, 0.3f, new TweenParms().Prop("localEulerAngles", new Vector3(0, 0, 360)).Ease(EaseType.EaseInQuad));
		HOTween.To(cardTransform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInQuad));
		HOTween.To(m_BalloonSprite.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).Delay(0.3f));
		HOTween.To(m_BalloonSprite, 0.2f, new TweenParms().Prop("alpha", 1).Delay(0.3f));
	}

	/// <summary>
	/// ふきだしを消す
	/// </summary>
	public void HideBalloon()
	{
		//無しカードであれば無視する
		if (-1 == m_Card.Player || CardNumber.NotUse == m_Card.Number)
		{
			return;
		}
		
		m_BalloonSprite.gameObject.SetActive(false);
	}
	
	//カードの表示をリセットする
	public void Reset()
	{
		//フリップアニメーションをリセットする
		m_FlipAnim.Reset();
		
		//カード裏面スプライトに切り替える
		m_CardSprite.spriteName = CardProp.HideSpriteName;
		m_CardSprite.color = Color.white;
		// With alpha 0 the card stays invisible until something raises alpha again.
		alpha = 0;
		m_CardSprite.spriteName = "mgm_dfg_card_1";
		m_CardSprite.MakePixelPerfect();
		
		// Only the flag is cleared here. The position and the turn manager's selected list are not
		// touched.
		IsSelected = false;

		
	}
	
	//カードを表返すアニメーションを再生する
	public IEnumerator IShowCard(GameObject a_AlertMarkPrefab, bool a_isNumBack)
	{
		//カードが開放されていない場合には、スキップする
		if (null == m_Card)
		{
			// m_Card is null until SetCardData has run.
			yield break;
		}
		//カードが削除処理されている場合には、スキップする
		if (CardNumber.NotUse == m_Card.Number)
		{
			yield break;
		}

		//フリップアニメーションを再生する
		m_FlipAnim.enabled = true;
		m_FlipAnim.Reset();
		yield return new WaitForSeconds(0.2f);
		// The flip plays for 0.2 seconds and is then stopped, and the static sprite is swapped at
		// the end of it.
		m_FlipAnim.enabled = false;
		//カード表面スプライトに切り替える
		m_CardSprite.spriteName = CardProp.GetSpriteName(m_Card.Type, m_Card.Number);
		m_CardSprite.MakePixelPerfect();

		//エフェクトアニメーションを再生する
		m_CardEffectAnim.gameObject.SetActive(true);
		m_CardEffectAnim.Play();

		// Once the face shows, the alert mark is checked again for this card.
		SetAlertMark(a_AlertMarkPrefab, a_isNumBack);
	}

	//カードを裏返すアニメーションを再生する
	public IEnumerator ICloseCard()
	{
		//カードが開放されていない場合には、スキップする
		if (null == m_Card)
		{
			yield break;
		}
		//カードが削除処理されている場合には、スキップする
		if (CardNumber.NotUse == m_Card.Number)
		{
			yield break;
		}

		// The alert mark is removed in parallel before the card turns to its back.
		StartCoroutine(DestroyAlertMark());
		
		//フリップアニメーションを再生する
		m_FlipAnim.enabled = true;
		m_FlipAnim.Reset();
		yield return new WaitForSeconds(0.2f);
		m_FlipAnim.enabled = false;
		//カード裏面スプライトに切り替える
		m_CardSprite.spriteName = CardProp.HideSpriteName;
		m_CardSprite.MakePixelPerfect();

		//エフェクトアニメーションを再生する
		m_CardEffectAnim.gameObject.SetActive(true);
		m_CardEffectAnim.Play();
	}
	
	//ボタンをクリックしたときのイベント
	private void OnClick()
	{
		//無しカードであれば無視する
		if (-1 == m_Card.Player || CardNumber.NotUse == m_Card.Number)
		{
			return;
		}

		// Each tap toggles the selection. Only UnSelect from a tap removes the index from the turn
		// manager.
		if(IsSelected)
		{
			UnSelect(true);
		}else{
			Select();
		}
	}
	
	/// <summary>
	/// The position always returns to Pos. The sound and the removal from the turn manager happen
	/// only if the card was selected, and the removal also needs l_SelectIDResetFlg.
	/// </summary>
	public void UnSelect(bool l_SelectIDResetFlg)
	{
		//無しカードであれば無視する
		if (-1 == m_Card.Player || CardNumber.NotUse == m_Card.Number)
		{
			return;
		}
		//解放処理する
		gameObject.transform.localPosition = Pos;

		//選択を解除する
		if (IsSelected)
		{
			if (null != SoundManager.Instance)
			{
				SoundManager.Instance.PlaySE("Sound/SE/se_card_ok");
			}

			if (l_SelectIDResetFlg)
			{
				DaifugoSceneController.Instance.m_TurnManager.RemoveSelectedCard(m_Card.Index);
			}
		}
		IsSelected = false;
	}

	private void Select()
	{
		//無しカードであれば無視する
		if (-1 == m_Card.Player || CardNumber.NotUse == m_Card.Number)
		{
			return;
		}
		
		// The guard keeps a repeated Select from adding the same index twice.
		if (!IsSelected)
		{
			if (null != SoundManager.Instance)
			{
				SoundManager.Instance.PlaySE("Sound/SE/se_card_ok");
			}
			//選択位置に移動する
			gameObject.transform.localPosition = (Pos + new Vector3(0, 30, 0));

			//選択している配列格納
			DaifugoSceneController.Instance.m_TurnManager.AddSelectedCard(m_Card.Index);
		}
		IsSelected = true;
	}

	//ジョーカーチェンジイベント
	public void JokerChange(bool a_isMy, GameObject a_AlertMarkPrefab, bool a_isNumBack)
	{
		//情報は書き換える
		m_Card.Type = CardType.Joker;
		m_Card.Number = CardNumber.Joker;
		// The code is recomputed so it stays consistent with the new type and number.
		m_Card.Code = CardBase.GetCode(m_Card.Type, m_Card.Number);

		//画像はじぶん以外はAnimatorからの切り替え指示を待つ
		if(a_isMy){
			m_CardSprite.spriteName = CardProp.GetSpriteName(m_Card.Type, m_Card.Number);
		}

		//忠告画像を入れる
		SetAlertMark(a_AlertMarkPrefab, a_isNumBack);
	}
	
	//忠告マークの設定
	public void SetAlertMark(GameObject a_AlertMarkPrefab, bool a_isNumBack)
	{
		//忠告を表示する必要があればマーク
		bool l_isNeedAlertMark = false;

		int l_GlobalId = DaifugoSceneController.Instance.m_Define.MyGlobalId;
		// The counts are read for the local player, not for this card's owner. For example, with 5
		// cards and a foul count of 1, an owned C8 gets a mark, while with 9 cards any mark is
		// destroyed.
		if (DaifugoSceneController.Instance.m_RecvData.PlayerCardCount[l_GlobalId] <= 7)
		{
			if (DaifugoSceneController.Instance.m_RecvData.FoulCardCount[l_GlobalId] > 0)
			{
				if(-1 == m_Card.Player)
				{
					l_isNeedAlertMark = false;
				}else{
					// A mark is needed for Joker, C8, and either number value 0 when a_isNumBack
					// is set or C2 when it is not.
					if(m_Card.Number == CardNumber.Joker || m_Card.Number == CardNumber.C8 ||
						(a_isNumBack && m_Card.Number == 0) || (!a_isNumBack && m_Card.Number == CardNumber.C2))
					{
						l_isNeedAlertMark = true;
					}
				}
				//生成されてなくてフラグが立っていたら生成
				if(m_AlertMark == null && l_isNeedAlertMark)
				{
					// The mark is created only once and parented at (-25, -10), one depth above
					// the card sprite, and then plays PopIn. Later calls reuse it.
					m_AlertMark = (GameObject)Instantiate(a_AlertMarkPrefab);
					m_AlertMark.transform.parent = gameObject.transform;
					m_AlertMark.transform.localPosition = new Vector3(-25, -10, 0);
					m_AlertMark.GetComponent<UISprite>().depth = m_CardSprite.depth + 1;
					m_AlertMark.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					m_AlertMark.GetComponent<Animation>().Play("PopIn");
				
				//生成されてあってフラグがたってなかったら破棄
				}else if(m_AlertMark != null && !l_isNeedAlertMark)
				{
					StartCoroutine(DestroyAlertMark());
				}
			}
			else
			{
				StartCoroutine(DestroyAlertMark());
			}
		}
		else
		{
			StartCoroutine(DestroyAlertMark());
		}
	}

	/// <summary>
	/// Plays PopOut and polls every 0.1 seconds until it ends, then waits 0.1 seconds more before
	/// destroying the mark. The loop also stops if another run cleared the mark first.
	/// </summary>
	public IEnumerator DestroyAlertMark()
	{
		//生成されてなかったら無視して終了
		if(m_AlertMark == null){
			yield break;
		}
		
		m_AlertMark.GetComponent<Animation>().Play("PopOut");

		while(m_AlertMark != null && m_AlertMark.GetComponent<Animation>().IsPlaying("PopOut"))
		{
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(0.1f);

		GameObject.Destroy(m_AlertMark);
		m_AlertMark = null;
	}
	
	//生成された忠告
	private GameObject m_AlertMark;
}
