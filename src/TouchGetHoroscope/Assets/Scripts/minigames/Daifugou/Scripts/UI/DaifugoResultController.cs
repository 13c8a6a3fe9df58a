/*
 * Plays the full-screen presentation when a player finishes first. IShowResult loads the winner's
 * avatar from the scene's received data and plays the fanfare. It then calls Prepare to reset
 * every part and activate the base object, and runs a timed sequence: round banner and winner
 * panel slide in from opposite sides, the name pops in, the text animation, avatar jump and
 * fireworks play, then everything leaves and the base object is deactivated. Callers yield on the
 * coroutine; its fixed waits add up to about 4.45 s plus the avatar's load time.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using ZendeTra;

public class DaifugoResultController : MonoBehaviour
{
    // UI名称
    private const string ROUND_NUMBER = "mgm_dfg_txt_{0}";

    // アニメ名称
    private const string SHOW_TEXT = "DaifugoShowTextAnim";      // DAIFUGOテキスト表示用のアニメーション
    private const string HIDE_TEXT = "DaifugoHideTextAnim";      // DAIFUGOテキストを戻す用のアニメーション

    /// <summary>
    /// Root of the whole presentation: hidden in Start and at the end of IShowResult, and shown by
    /// Prepare.
    /// </summary>
    [SerializeField]
    private GameObject m_BaseObj;

    [SerializeField]
    private GameObject m_RoundObject;                   // ゲーム開始、ラウンド開始親オブジェクト
    [SerializeField]
    private UISprite m_RoundNumber;                     // ラウンド回数描画用

    [SerializeField]
    private Animation m_DaifugoTextAnim;

    [SerializeField]
    private GameObject m_WinnerObject;                  // 勝者表示オブジェクト(ゲーム開始用とラウンド開始用は座標が異なる)
    [SerializeField]
    private UILabel m_PlayerName;                       // ゲーム開始の勝者プレイヤー名
    [SerializeField]
    private GameObject m_PlayerNameObject;              // ゲーム開始の勝者プレイヤー名親オブジェクト

    [SerializeField]
    private PaperFireworkAnim[] m_Fireworks;            // 花火エフェクト

    [SerializeField]
    private UISprite m_Shield;

    [SerializeField]
    private AvatarController m_WinAvatar;               // 勝者アバター描画用
    
    // それぞれ選出キャラのエフェクト
    [SerializeField]
    private DaifugoEffectController m_EffectCtrl;

    // 初期化
    void Start()
    {
        // Keeps the presentation hidden until IShowResult calls Prepare.
        m_BaseObj.SetActive(false);
    }

    // 勝者の演出をシーケンス化し、コルーチンを返す
    public IEnumerator IShowResult(int a_WinGlobalID)
    {
        // 勝者のアバター描画用のデータ作成
        m_WinAvatar.SetAvater(DaifugoSceneController.Instance.m_RecvData.Players[a_WinGlobalID].Avatar.Character);

        // The null check lets the presentation run without a sound manager.
        if (SoundManager.Instance != null)
        {
            // SE追加：一位抜け専用ファンファーレ
            SoundManager.Instance.PlaySE("Sound/SE/se_card_winner");
        }

        // These two log lines bracket the 0.15 s wait for the card-vanish effect.
        Debug.Log ("!!!!!!!!!!!!!!! IShowResult ");

        // カードが消えるエフェクトを待つ
        yield return new WaitForSeconds(0.15f);

        Debug.Log (">>>>>>>>>>>>>>>>> IShowResult ");

        // 勝者リザルトの初期化
        Prepare(a_WinGlobalID);

        // タップ操制御用シールドを有効にする
        m_Shield.enabled = true;

        // 演出中の各オブジェクトの操作
        // 演出の始めにゲーム開始文言の演出。勝者が出現し、アビールタイムがあって退場する。
        var roundObjTrans   = m_RoundObject.transform;
        // The round banner starts at x=-500 and the winner panel at x=+500, so they slide in from
        // opposite sides; on exit each crosses to the other side.
        roundObjTrans.localPosition = new Vector3( -500.0f, 0, 0);
        var winnerObjTrans  = m_WinnerObject.transform;
        winnerObjTrans.localPosition    = new Vector3( 500.0f, 0, 0 );

        // 起動可能状態にする
        m_RoundObject.SetActive(true);
        m_WinnerObject.SetActive(true);

        // ゲーム開始テキストを演出する
        HOTween.To(roundObjTrans, 0.4f, new TweenParms()
                .Prop("localPosition", Vector3.zero)
                .Ease(EaseType.EaseOutQuart)
            );

        // 勝者を演出する
        HOTween.To(winnerObjTrans, 0.4f, new TweenParms()
                .Prop("localPosition", Vector3.zero)
                .Ease(EaseType.EaseOutQuart)
            );
        
        // Each wait matches the preceding tween's duration, so the next step starts only after the
        // tween has landed.
        yield return new WaitForSeconds(0.4f);

        // 勝者プレイヤー名の演出
        var playerNameTrans = m_PlayerNameObject.transform;
        // Scale is set to zero before activation so the name never flashes at full size.
        playerNameTrans.localScale  = Vector3.zero;
        m_PlayerNameObject.SetActive(true);

        HOTween.To(playerNameTrans, 0.3f, new TweenParms()
                .Prop("localScale", Vector3.one)
                .Ease(EaseType.EaseOutBack)
            );
        yield return new WaitForSeconds(0.3f);

        // Daifugoテキストの演出
        m_DaifugoTextAnim.gameObject.SetActive(true);
        m_DaifugoTextAnim.Play( SHOW_TEXT );
        yield return new WaitForSeconds(0.5f);

        // 勝者アバターの演出
        yield return StartCoroutine(m_WinAvatar.WaitLoad());
        m_WinAvatar.gameObject.SetActive(true);
        m_WinAvatar.GetComponent<CharacterAnimeController>().PlayAnime("JumpAnime", 0.0f);

        // Every firework is activated and started; Prepare deactivates all of them again on the
        // next run.
        for (int i = 0; i < m_Fireworks.Length; i++)
        {
            m_Fireworks[i].gameObject.SetActive(true);
            m_Fireworks[i].StartAnim();
        }

        // アバター演出中
        yield return new WaitForSeconds(2.0f);

        // ゲーム開始文言の退場
        HOTween.To(roundObjTrans, 0.4f,  new TweenParms()
                .Prop("localPosition", new Vector3(500.0f, 0, 0))
                .Ease(EaseType.EaseInQuart)
            );

        // 勝者の退場
        HOTween.To(winnerObjTrans, 0.4f,  new TweenParms()
                .Prop("localPosition", new Vector3(-500.0f, 0, 0))
                .Ease(EaseType.EaseInQuart)
            );
        
        // The banner and winner panel are deactivated only after their 0.4 s exit tweens finish.
        yield return new WaitForSeconds(0.4f);

        // オブジェクトを非活性化
        m_RoundObject.SetActive(false);
        m_WinnerObject.SetActive(false);

        m_WinAvatar.gameObject.SetActive(false);

        // 勝者プレイヤー名の退場
        HOTween.To(playerNameTrans, 0.3f,  new TweenParms()
                .Prop("localScale", Vector3.zero)
                .Ease(EaseType.EaseInBack)
            );

        // Daifugoテキストの退場
        m_DaifugoTextAnim.Play( HIDE_TEXT );

        // The name shrink and the text hide animation run together during this 0.2 s, and then the
        // shield fades.
        yield return new WaitForSeconds(0.2f);

        // シールドによるタップ処理封鎖の演出を徐々に消す
        HOTween.To(m_Shield, 0.2f, new TweenParms()
                .Prop("alpha", 0)
                );

        // The base object turns off 0.5 s after the shield fade starts, which leaves the 0.2 s
        // fade time to finish.
        yield return new WaitForSeconds(0.5f);

        // 親オブジェクトの非活性化
        m_BaseObj.SetActive(false);
    }

    // 使用する部位の初期化
    private void Prepare(int a_WinGlobalID)
    {
        // Daifugoテキストの非活性化
        m_DaifugoTextAnim.gameObject.SetActive(false);

        // ゲーム開始文言を非活性化
        m_RoundObject.SetActive(false);

        // ゲームのラウンド回数を取得
        m_RoundNumber.spriteName = string.Format(ROUND_NUMBER, DaifugoSceneController.Instance.m_RecvData.Round );
        // The round digit sprite is picked by the received round number, for example round 2 gives
        // "mgm_dfg_txt_2". MakePixelPerfect then resizes the widget to that sprite's native size.
        m_RoundNumber.MakePixelPerfect();

        // 勝者リザルトを非活性化
        m_WinnerObject.SetActive(false);

        // プレイヤー名を非活性化
        m_PlayerNameObject.SetActive(false);

        // タップシールドを非活性化
        m_Shield.enabled = false;

        // プレイヤー名を取得
        m_PlayerName.text = DaifugoSceneController.Instance.m_RecvData.Players[a_WinGlobalID].Avatar.Name;

        // 花火の非活性化
        for (int i = 0; i < m_Fireworks.Length; i++)
        {
            // Clears fireworks left active by a previous run before the base object is shown.
            m_Fireworks[i].gameObject.SetActive(false);
        }

        // 勝者アバターの非活性化
        m_WinAvatar.gameObject.SetActive(false);

        // 演出の開始
        m_BaseObj.SetActive(true);
    }

}
