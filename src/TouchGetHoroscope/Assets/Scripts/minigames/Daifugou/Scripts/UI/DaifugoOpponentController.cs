/*
 * Drives one opponent's seat in the card-game UI. The avatar slides up from off-screen, and only
 * when that slide ends does the colored background pop in. During play the seat brightens and
 * lifts while it is that player's turn, and it dims and drops back otherwise. Start hides the
 * balloon, background and shine frame and parks the avatar at y=1000. SetIndex should run before
 * Prepare, ResetPosition or IsTurn, because SetColor picks the hand from the desk's per-player
 * card lists by GrobalId, which is 0 until set. The pass and thinking coroutines share one balloon
 * sprite and one label.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using ZendeTra;

public class DaifugoOpponentController : MonoBehaviour
{
    // ターン中のカード・背景のポジション
    static Vector3 ON_TURN_POSITION = new Vector3(0, 20, 0);

    // 対戦相手の世界で一人のプレイヤーを区別するID
    public int GrobalId { get; private set; }

    // 対戦相手のスクリプト
    public MinigameCharacterBaseController m_CharaScript;

    // 対戦相手の背景スプライト
    [SerializeField]
    private UISprite m_Background;

    // ターン中のシャインフレーム
    [SerializeField]
    private GameObject m_ShineFrame;

    // ボーナス吹き出しの背景
    [SerializeField]
    private UISprite m_BonusBalloon;

    // 手札のカードを配置するオブジェクト
    [SerializeField]
    private Transform m_CardParent;

    // 吹き出しのスプライト
    [SerializeField]
    private UISprite m_Balloon;

    // 吹き出しの文言
    [SerializeField]
    private UILabel m_ThinkLabel;
	
    /// <summary>
    /// Cached in Start; Prepare, ResetPosition, IsTurn and DamageEffect tween this transform, so
    /// they depend on Start having run first.
    /// </summary>
    private Transform m_BackgroundTrans;

    // Use this for initialization
    void Start ()
    {
        // 吹き出しを非表示にする
        m_Balloon.alpha     = 0;
        // Both start fully transparent, so the balloon stays hidden until PassTurn or ThinkInTurn
        // fades it in.
        m_ThinkLabel.alpha  = 0;

        // 背景のTransformを記憶しておく
        m_BackgroundTrans = m_Background.transform;

        // 背景を非表示にする
        m_Background.alpha  = 0;

        // 対戦相手をIN画面外に下げておく
        m_CharaScript.transform.localPosition = new Vector3(12, 1000, 0);

        // シャインフレームを非表示にしておく
        m_ShineFrame.SetActive(false);
	}

    // 対戦相手のアバターを設定する
    public void SetAvatar(Solnelix.MiniGames.GamePlayer member)
    {
        m_CharaScript.SetAvatar(member);
    }

    // ゲーム内の対戦相手のIDを設定する
    public void SetIndex(int a_GrobalId)
    {
        GrobalId                            = a_GrobalId;
        // Both sprite names take the same color suffix from Define.PlayerColors indexed by the id,
        // so the id must be a valid index into that table.
        m_Background.spriteName             = string.Format("mgm_dfg_player_{0}", Define.PlayerColors[GrobalId]);
        m_BonusBalloon.spriteName           = string.Format("mgm_dfg_balloon_{0}", Define.PlayerColors[GrobalId]);
    }

    // 対戦相手の出現演出
    public void ShowAvatar()
    {
        // 対戦相手を画面外から座標にスライドさせる
        HOTween.To(m_CharaScript.transform, 0.4f, new TweenParms()
                .Prop("localPosition", new Vector3(12f, -240f , 0))
                .OnComplete(() =>
                {
                    // 登場アニメが終わったら、待機モーションに遷移し
                    // 背景のスライド演出を開始する
                    ShowInfor();
                    // Running ShowInfor inside OnComplete makes the background pop start only
                    // after the 0.4 s slide to y=-240 has finished.
                    m_CharaScript.PlayAnime("StandAnime");
                })
        );
    }

    // 得点の背景の位置を設定する
    public void SetPlayerStatusPos()
    {
        // Placement is delegated to the scene's Define by GrobalId, so SetIndex must have set the
        // id first.
        DaifugoSceneController.Instance.m_Define.PlayerStatusPos( Deifugo.PLAYERSTATUS_TYPE.DEIFUGO_OPPONENT, GrobalId, m_Background.gameObject);
    }

    // 吹き出しの演出
    public void ShowInfor()
    {
        // 吹き出しを拡大表示させて表示させる演出
        m_Background.alpha = 1;
        // The background starts at double size, and EaseOutBack shrinks it to 1 over 0.4 s with a
        // slight overshoot.
        m_Background.transform.localScale = new Vector3(2, 2, 1);
        Sequence seq2 = new Sequence();
        seq2.Append(HOTween.To(m_Background.transform, 0.4f, new TweenParms()
                .Prop("localScale", Vector3.one)
                .Ease(EaseType.EaseOutBack)
        ));
        // The trailing 0.3 s interval only lengthens the sequence; nothing here waits on it.
        seq2.AppendInterval(0.3f);
        seq2.Play();
    }

    // 手札の初期位置を調整
    public void Prepare()
    {
        // 煙が出ているので、一応透明度は初期化しておく
        SetColor(Color.white);

        // 位置の初期化
        m_BackgroundTrans.localPosition    = Vector3.zero;
        // Prepare snaps both transforms to the origin at once, whereas ResetPosition tweens them
        // there over 0.2 s.
        m_CardParent.localPosition         = Vector3.zero;
    }

    // カードのローカルポジションリセット
    public void ResetPosition()
    {
        // 通常時の透明度に戻す
        SetColor(Color.white);

        // ターン外状態の座標にスライドさせる
        HOTween.To(m_BackgroundTrans, 0.2f, new TweenParms()
                .Prop("localPosition", Vector3.zero)
                );
        // Cards and background use the same target and duration, so they move as one block.
        HOTween.To(m_CardParent, 0.2f, new TweenParms()
                .Prop("localPosition", Vector3.zero)
                );
    }

    // アバターのアニメーションを再生する
    public void PlayAnimation(string animName)
    {
        m_CharaScript.PlayAnime(animName);
    }

    // 自分のターンになった時と自分のターンが終了した時
    public void IsTurn( bool isTurn )
    {
        // ターン時、したときの処理を行う
        // シャインフレームの表示非表示を切り替える
        m_ShineFrame.SetActive(isTurn);

        // ターン中であれば明るくする、ターンが終了していれば暗く下げて
        // 背景のスライド演出を行う
        if (isTurn) {
            // ON_TURN_POSITION lifts the background and the hand 20 units; the return keeps the
            // off-turn branch below from running.
            SetColor( Color.white );
            HOTween.To( m_BackgroundTrans, 0.2f, new TweenParms()
                    .Prop("localPosition", ON_TURN_POSITION ));
            HOTween.To( m_CardParent, 0.2f, new TweenParms()
                    .Prop("localPosition", ON_TURN_POSITION ));
            return;
        }
        // The off-turn path matches ResetPosition except that it dims to gray instead of white.
        SetColor(Color.gray);
        HOTween.To( m_BackgroundTrans, 0.2f, new TweenParms()
                .Prop("localPosition", Vector3.zero));
        HOTween.To( m_CardParent, 0.2f, new TweenParms()
                .Prop("localPosition", Vector3.zero));
    }

    // ラウンド勝利した場合の処理
    public void WinRound()
    {
        // 嬉しいアニメから待機モーションに遷移
        m_CharaScript.PlayAnimes( new string[]{ "HappyAnime", "StandAnime"} );
    }

    // パスの文言を表示し、徐々に消してから吹き出しを消す
    public IEnumerator PassTurn()
    {
        // パスの文言を表示
        m_ThinkLabel.text   = "パス！";
        // Alphas are reset to 0 so the fade always starts from invisible. Loops(2, Yoyo) fades 0→1
        // and back 1→0, taking 0.8 s in total, but the coroutine yields only 0.4 s, so the caller
        // resumes at full opacity while the fade-out continues.
        m_Balloon.alpha     = 0;
        m_ThinkLabel.alpha  = 0;
        HOTween.To( m_Balloon, 0.4f, new TweenParms()
                .Prop("alpha", 1)
                .Loops( 2, LoopType.Yoyo ));
        HOTween.To( m_ThinkLabel, 0.4f, new TweenParms()
                .Prop("alpha", 1)
                .Loops( 2, LoopType.Yoyo) );
        yield return new WaitForSeconds(0.4f);
    }

    //============================================
    // 思考中の処理
    public IEnumerator ThinkInTurn()
    {
        // 「考え中」表示を行う
        m_ThinkLabel.text   = "考え中";
        // Unlike PassTurn, this fades in once and stays visible until ThinkOutTurn fades it back
        // to 0 over 0.2 s.
        m_Balloon.alpha     = 0;
        m_ThinkLabel.alpha  = 0;
        HOTween.To( m_Balloon, 0.2f, new TweenParms()
                .Prop("alpha", 1));
        HOTween.To( m_ThinkLabel, 0.2f, new TweenParms()
                .Prop("alpha", 1));
        yield return new WaitForSeconds(0.2f);
    }

    // 思考終了の処理
    public void ThinkOutTurn()
    {
        HOTween.To( m_Balloon, 0.2f, new TweenParms()
                .Prop("alpha", 0));
        HOTween.To( m_ThinkLabel, 0.2f, new TweenParms()
                .Prop("alpha", 0));
    }


    // 明るさのセット
    private void SetColor(Color color)
    {
        // 手札をカードの配置場所から取得し、色を設定する関数
        var cards   = DaifugoSceneController.Instance.m_Desk.m_PlayerCards[GrobalId];
        // Every card in this player's hand gets the color first, then the background, so the hand
        // and the seat plate dim or brighten together; with an empty hand only the background
        // changes.
        for ( int i = 0; i < cards.Count; i++ ) {
            cards[i].SetColor( color );
        }

        // 背景の透明度を設定
        m_Background.color = color;
    }

    // ダメージを受けた際の演出
    private void DamageEffect()
    {
        // 短い時間でスライドさせ、アバターを困ったモーションに変更する
        var pos = m_BackgroundTrans.localPosition;
        // Shifts 20 units right, and Loops(6, Yoyo) at 0.05 s per leg gives a 0.3 s shake that
        // ends back at the starting position because the loop count is even.
        pos.x += 20;
        HOTween.To(m_BackgroundTrans, 0.05f,  new TweenParms()
                .Prop("localPosition", pos)
                .Loops(6, LoopType.Yoyo)
        );

        // The sad motion is followed by the standing motion, so the avatar returns to idle.
        m_CharaScript.PlayAnimes(new string[] { "SadAnime" , "StandAnime" });
    }
}
