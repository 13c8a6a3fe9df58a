/*
 * Owns the card objects of all four seats: IShow instantiates them from received card data and
 * animates the deal with HOTween, SortCards packs each hand, and PlayerUseCard moves a play to the
 * field. HideOnDeskCards and ClearDesk rotate the current play (OnDeskCards) into the previous one
 * (m_LastTurnCards) and hide them. Played cards stay in m_PlayerCards with Player set to -1, so
 * list indices stay stable and the sheaves can refer to cards by index. The rest works out which
 * local cards may be selected next (singles, same-number pairs or stairs) from the flags in
 * DaifugoSceneController.Instance.m_RecvData, such as revolution, 11-back, suit lock and joker
 * counts, and marks cards with IsUse and SetUseableCard. Init must run first, as it allocates the
 * lists and the alert-mark array.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Solnelix.MiniGames;
using ZendeTra;

/// <summary>
/// カードを保持し、カードのポジションを管理する
/// </summary>
public class CardDesk : MonoBehaviour
{
    /// <summary>
    /// Scale cards shrink to at the end of the first deal stage and take at once in the second
    /// stage; it is static and writable, so a change affects every later deal.
    /// </summary>
    public static Vector3 USE_CARD_SIZE = new Vector3(0.8f, 0.8f, 1.0f);

    /// <summary>
    /// Cards per row in both hand layouts: indices 0 to 6 form the first row and index 7 starts the
    /// second, so a 14-card hand fills two rows.
    /// </summary>
    const int COL_LIMIT = 7;

    /// <summary>
    /// Opponent hand grid: columns 20 apart, rows 54 apart, first column 60 left of the seat
    /// anchor; OP_GRID_WIDTH is also the depth base for dealt cards in IShow.
    /// </summary>
    const int OP_GRID_WIDTH = 20;
    const int OP_GRID_HEIGHT = 54;
    const int OP_START_X = -60;

    /// <summary>
    /// Local hand grid: columns 90 apart, rows 140 apart in CalculateCardPosition, first column at
    /// -270, so seven columns span -270 to 270 around the seat anchor.
    /// </summary>
    const int P_GRID_WIDTH = 90;
    const int P_GRID_HEIGHT = 140;
    const int P_START_X = -270;

	/// <summary>
	/// Seat index used as the local player's desk anchor for the alert mark; opponents index
	/// m_OpponentCardParent with their local id minus one, which leaves index 0 for the local seat.
	/// </summary>
	const int CURRENT_P = 0;
	
    #region == 定数 ==

    /// <summary>
    /// カードのプレハブ
    /// </summary>
    [SerializeField]
    private GameObject m_CardPrefab;

    /// <summary>
    /// カードプレハブ配置先
    /// </summary>
    [SerializeField]
    Transform m_Field;

    /// <summary>
    /// 各プレーヤーの基準点
    /// </summary>
    public Transform[] m_PlayerDeskPositions;

    /// <summary>
    /// カードごとのアニメーションを制御するクラス
    /// </summary>
    public DaifugoEffectController m_EffectCtrl;

    #endregion

    #region メンバ変数
    /// <summary>
    /// 場に出ているカード
    /// </summary>
    public Solnelix.MiniGames.CardSheaf OnDeskCards { get; private set; }
    /// <summary>
    /// The play made before OnDeskCards; HideOnDeskCards and ClearDesk hide its cards and
    /// re-initialise it, so at most two plays stay visible on the field.
    /// </summary>
    Solnelix.MiniGames.CardSheaf m_LastTurnCards;

    /// <summary>
    /// 配られたカードのオブジェクト管理用
    /// </summary>
    public System.Collections.Generic.List<CardBase>[] m_PlayerCards { get; private set; }

    /// <summary>
    /// 反則のためのオブジェクト
    /// </summary>
    [SerializeField]
    GameObject m_AlertMarkPrefab;
    /// <summary>
    /// One alert mark per global player id, null while none is shown; AlertMarkSet creates and
    /// destroys them and AlertMarkClear removes all of them.
    /// </summary>
    GameObject[] m_AlertMarkObject;

    /// <summary>
    /// 相手のカードの親
    /// </summary>
    [SerializeField]
    Transform[] m_OpponentCardParent;

    /// <summary>
    /// ボーナスを制御するクラス
    /// </summary>
    [SerializeField]
    DaifugoBonusController m_BonusCtrl;
    #endregion

    /// <summary>
    /// キャラクターごとに
    /// </summary>
    public Vector3 GetDeskPosition(int a_GlobalId)
    {
        // The global id is converted through m_Define.GetLocalId, so the seat anchor is chosen
        // from the local player's point of view; the result is the anchor's localPosition, not a
        // world position.
        return m_PlayerDeskPositions[DaifugoSceneController.Instance.m_Define.GetLocalId(a_GlobalId)].localPosition;
    }

    #region 初期設定

    /// <summary>
    /// ここを最初に読んでおく!
    /// </summary>
    public void Init()
    {
        // Four seats are hard-coded here and throughout; the other methods index m_PlayerCards and
        // m_AlertMarkObject without allocating them, so this must run before any of them.
        m_AlertMarkObject = new GameObject[4];
        OnDeskCards = new Solnelix.MiniGames.CardSheaf();
        m_LastTurnCards = new Solnelix.MiniGames.CardSheaf();

        m_PlayerCards = new System.Collections.Generic.List<CardBase>[4];
        for (int i = 0; i < 4; i++)
        {
            m_AlertMarkObject[i] = null;
            m_PlayerCards[i] = new System.Collections.Generic.List<CardBase>();
        }
    }

    /// <summary>
    /// カードを山札から配る
    /// ４枚ごとにアニメーションフレームを挟んだ方がサクサクしていい感じ
    /// </summary>
    public IEnumerator IShow(CardContents_Josn[][] cards)
    {
        // Deals in three timed stages. First, the first five cards of each player fly in one by
        // one. Next, the other nine appear at once in the middle. Last, every card moves to its
        // hand slot round-robin, and then the local hand is flipped and all hands are compacted.
        // cards[p] must hold at least 14 entries for each of the four players, since indices 0 to
        // 13 are read without checks.
        m_BonusCtrl.Reset();

        //カードを配るときの音
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_card_deal", 1f, false);
        }

        // ４人の5枚を１セットカードを出す
        for (int p = 0; p < 4; p++)
        {
            // Stage one: 20 cards, 0.025 s apart, so this stage takes about 0.5 s.
            for (int i = 0; i < 5; i++)
            {
                m_PlayerCards[p].Add(this.AddCard(cards[p][i]));
                // l_value is the card's overall order, 0 to 19; it alternates the spawn side and
                // gives later cards a higher depth. Example: player 1, card 2 gives 7, which is
                // odd, so the card starts at x = 600 - 1200 = -600 with depth 8.
                int l_value = p * 5 + i;
                CardBase card = m_PlayerCards[p][i];

                card.alpha = 0.0f;

                card.Transform.localScale = Vector3.one;
                card.Transform.localPosition = new Vector3(600 - 1200 * (l_value % 2), 0, 0);
                card.Transform.localEulerAngles = new Vector3(0, 0, 90);
                card.SetDepth(l_value + 1);
                // Rotation, position and scale tween together over 0.1 s while alpha reaches 1 in
                // 0.04 s, so each card is visible well before it lands.
                HOTween.To(card.Transform, 0.1f, new TweenParms().Prop("localEulerAngles", Vector3.zero));
                HOTween.To(card.Transform, 0.1f, new TweenParms().Prop("localPosition", Vector3.zero));
                HOTween.To(card.Transform, 0.1f, new TweenParms().Prop("localScale", USE_CARD_SIZE));

                HOTween.To(card, 0.04f, new TweenParms().Prop("alpha", 1));
                yield return new WaitForSeconds(0.025f);
            }
        }

        yield return new WaitForSeconds(0.11f);
        for (int p = 0; p < 4; p++)
        {
            // Stage two: cards 5 to 13 are added without animation. Cards with Player == -1 are
            // still added, so list index i keeps matching cards[p][i], but they stay at AddCard's
            // parking spot.
            for (int i = 5; i < 14; i++)
            {
                m_PlayerCards[p].Add(this.AddCard(cards[p][i]));
                if (m_PlayerCards[p][i].m_Card.Player == -1) continue;
                m_PlayerCards[p][i].alpha = 1f;
                m_PlayerCards[p][i].Transform.localScale = USE_CARD_SIZE;
                m_PlayerCards[p][i].Transform.localPosition = Vector3.zero;
            }
        }

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_card_deal", 1f, false);
        }

        Vector3 opCardSize = new Vector3(0.36f, 0.36f, 1.0f);

        // Stage three walks card index first and player second, so cards go out round-robin; depth
        // 20 + i keeps them above the 1 to 20 used in stage one.
        for (int i = 0; i < 14; i++)
        {
            for (int p = 0; p < 4; p++)
            {
                if (m_PlayerCards[p][i].m_Card.Player == -1) continue;
                Vector3 position = CalculateCardPosition(p, i);

                m_PlayerCards[p][i].SetDepth(OP_GRID_WIDTH + i);

                // Opponent cards are reparented before the tween, so the target from
                // CalculateCardPosition is read in the opponent parent's space and the card
                // shrinks to 0.36; the local hand stays under m_Field at full scale.
                if (p != DaifugoSceneController.Instance.m_Define.MyGlobalId)
                {
                    // GetLocalId(p) - 1 picks the opponent parent, so opponents must map to local
                    // ids 1 to 3.
                    m_PlayerCards[p][i].Transform.parent = m_OpponentCardParent[DaifugoSceneController.Instance.m_Define.GetLocalId(p) - 1];
                    HOTween.To(m_PlayerCards[p][i].Transform, 0.1f, new TweenParms().Prop("localScale", opCardSize));
                }
                else
                {
                    HOTween.To(m_PlayerCards[p][i].Transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one));
                }
                HOTween.To(m_PlayerCards[p][i].Transform, 0.075f, new TweenParms().Prop("localPosition", position));
                yield return new WaitForSeconds(0.025f);
            }

            // An extra deal sound plays after index 7, the first card of the second row.
            if (i == 7)
            {
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PlaySE("Sound/SE/se_card_deal", 1f, false);
                }
            }

        }

        yield return new WaitForSeconds(0.375f);

        //各プレイヤーの並び変え演出きたよ
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_card_deal", 1f, false);
        }

        // Only the local hand is turned face up here, one card every 0.025 s; opponent cards are
        // not flipped. IsNumBack is passed so each card is shown with the current order state.
        for (int i = 0; i < m_PlayerCards[DaifugoSceneController.Instance.m_Define.MyGlobalId].Count; i++)
        {
            if (m_PlayerCards[DaifugoSceneController.Instance.m_Define.MyGlobalId][i].m_Card.Player == -1) continue;
            StartCoroutine(m_PlayerCards[DaifugoSceneController.Instance.m_Define.MyGlobalId][i].IShowCard(m_AlertMarkPrefab, IsNumBack()));
            yield return new WaitForSeconds(0.025f);
        }


        yield return new WaitForSeconds(0.25f);

        // All four hands are compacted in parallel. SortCards is not awaited, so IShow ends after
        // 0.3 s while its 0.2 s tween and the 0.2 s wait after it may still be running.
        for (int p = 0; p < 4; p++)
        {
            StartCoroutine(SortCards(p));
        }

        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// カードをまとめて破壊する AllRemove
    /// </summary>
    public IEnumerator CardDestroy()
    {
        // Destroys every card object and empties the lists but keeps the arrays, so a new IShow
        // can follow without calling Init again. Being an iterator, the body runs only when the
        // coroutine is started or enumerated.
        for (int p = 0; p < m_PlayerCards.Length; p++)
        {
            for (int i = 0; i < m_PlayerCards[p].Count; i++)
            {
                if (m_PlayerCards[p][i] == null) continue;
                Destroy(m_PlayerCards[p][i].gameObject);
            }
            m_PlayerCards[p].Clear();
        }
        yield break;
    }

    #endregion

    #region 設定

    /// <summary>
    /// 該当プレイヤーのカードをすべて表にする
    /// </summary>
    public IEnumerator IShowCard(int a_GloablID)
    {
        // Flips only cards still in hand that carry a real number. The flips run in parallel, and
        // the caller waits a fixed 0.3 s however many cards flip.
        for (int i = 0; i < m_PlayerCards[a_GloablID].Count; i++)
        {
            if (m_PlayerCards[a_GloablID][i].m_Card.Player == -1 || m_PlayerCards[a_GloablID][i].m_Card.Number == CardNumber.NotUse) continue;
            StartCoroutine(m_PlayerCards[a_GloablID][i].IShowCard(m_AlertMarkPrefab, IsNumBack()));
        }
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// 該当プレイヤーのカードをすべて裏にする
    /// </summary>
    public IEnumerator ICloseCard(int a_GloablID)
    {
        // Mirror of IShowCard: the same filter, parallel close animations and a fixed 0.3 s wait.
        for (int i = 0; i < m_PlayerCards[a_GloablID].Count; i++)
        {
            if (m_PlayerCards[a_GloablID][i].m_Card.Player == -1 || m_PlayerCards[a_GloablID][i].m_Card.Number == CardNumber.NotUse) continue;
            StartCoroutine(m_PlayerCards[a_GloablID][i].ICloseCard());
        }
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// カードの初期セットアップ
    /// </summary>
    CardBase AddCard(Solnelix.MiniGames.CardContents_Josn a_card)
    {
        // The prefab must carry a CardBase component, which is read below. Each new card is
        // parented to m_Field and parked at x = 1000, away from the centre, until IShow moves it;
        // the object name is the card's type followed by its number.
        GameObject obj = (GameObject)Instantiate(m_CardPrefab);

        Transform card = obj.transform;

        // 親を指定し
        card.parent = m_Field;
        card.localPosition = new Vector3(1000, 0, 0);
        card.localRotation = Quaternion.identity;
        card.localScale = Vector3.one;
        card.name = a_card.type.ToString() + a_card.number.ToString();

        //画像の設定
        CardBase l_Card_Base = obj.GetComponent<CardBase>();
        l_Card_Base.SetCardData(a_card, m_AlertMarkPrefab);

        return l_Card_Base;
    }

    #region カードの配置と名前決定
    /// <summary>
    /// プレイヤーとカードの番号から場所を決める
    /// </summary>
    Vector3 CalculateCardPosition(int player, int index)
    {
        // Row is index / COL_LIMIT and column is index % COL_LIMIT, offset from the seat anchor.
        // Example for local index 9: row 1, column 2, so x moves by -270 + 180 = -90 and y by
        // -(140 + 22) = -162. For an opponent the same index moves x by -60 + 40 = -20 and y by
        // -(54 + 22) = -76.
        Vector3 fp = GetDeskPosition(player);
        int p, pp, w;
        if (player == DaifugoSceneController.Instance.m_Define.MyGlobalId)
        {
            p = P_GRID_WIDTH;
            pp = P_GRID_HEIGHT;
            w = P_START_X;
            // 自分の行数
            fp.y -= (index / COL_LIMIT) * pp + 22;
        }
        else
        {
            p = OP_GRID_WIDTH;
            pp = OP_GRID_HEIGHT;
            w = OP_START_X;
            // 自分以外の行数
            fp.y -= (index / COL_LIMIT) * pp + 22;
        }
        fp.x += w + (index % COL_LIMIT) * p;
        return fp;
    }
    #endregion

    #region カードの整理

    /// <summary>
    /// カードの整理
    /// </summary>
    /// <param name="a_GlobalID"></param>
    /// <returns></returns>
    IEnumerator SortCards(int a_GlobalID)
    {
        // Packs the cards still in hand into consecutive slots so gaps left by played cards close.
        // l_Count counts placed cards, so a row wraps after every seventh remaining card, not at a
        // fixed list index. The two null checks end the coroutine without moving anything when the
        // scene controller is not ready.
        if (DaifugoSceneController.Instance == null) yield break;
        if (DaifugoSceneController.Instance.m_Define == null) yield break;
        int l_Count = 0;
        Vector3 wp = new Vector3(-270, 0, 0);
        if (a_GlobalID == DaifugoSceneController.Instance.m_Define.MyGlobalId)
        {
            wp = new Vector3(-270, 0, 0);
            for (int i = 0; i < m_PlayerCards[a_GlobalID].Count; i++)
            {
                if (m_PlayerCards[a_GlobalID][i].m_Card.Player == -1) continue;


                // Local rows: the first row gets depth 2 and lower rows depth 10, so a lower row
                // is drawn over the row above it. Rows start at y 0 and step 128 down from the
                // seat anchor. Example with 9 cards left: seven at x -270 to 270, then two at y
                // -128, x -270 and -180.
                if (wp.y < 0)
                {
                    m_PlayerCards[a_GlobalID][i].SetDepth(10);
                }
                else
                {
                    m_PlayerCards[a_GlobalID][i].SetDepth(2);
                }


                HOTween.To(m_PlayerCards[a_GlobalID][i].Transform, 0.2f, new TweenParms().Prop("localPosition", GetDeskPosition(a_GlobalID) + wp));
                if ((l_Count + 1) == COL_LIMIT)
                {
                    wp.x = P_START_X;
                    wp.y -= 128;
                }
                else
                {
                    wp.x += P_GRID_WIDTH;
                }

                l_Count++;
            }
        }
        else
        {
            wp = new Vector3(-60, -22, 0);
            for (int i = 0; i < m_PlayerCards[a_GlobalID].Count; i++)
            {
                if (m_PlayerCards[a_GlobalID][i].m_Card.Player == -1) continue;
                // Opponent cards get depth 10 + i by list index, so later cards overlap earlier
                // ones; rows start at y -22 and step down by OP_GRID_HEIGHT.
                m_PlayerCards[a_GlobalID][i].SetDepth(10 + i);
                HOTween.To(m_PlayerCards[a_GlobalID][i].Transform, 0.2f, new TweenParms().Prop("localPosition", GetDeskPosition(a_GlobalID) + wp));
                if ((l_Count + 1) == COL_LIMIT)
                {
                    wp.x = OP_START_X;
                    wp.y -= OP_GRID_HEIGHT;
                }
                else
                {
                    wp.x += OP_GRID_WIDTH;
                }

                l_Count++;
            }
        }

        // Waits out the 0.2 s tween, then calls SetPos on each remaining card once it has reached
        // its new slot.
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < m_PlayerCards[a_GlobalID].Count; i++)
        {
            if (m_PlayerCards[a_GlobalID][i].m_Card.Player == -1) continue;
            m_PlayerCards[a_GlobalID][i].SetPos();
        }
    }

    #endregion
    #endregion 

    #region 反則のタイミング
    public void AlertMarkSet()
    {
        // Refreshes three things from received data: the alert state on each local hand card, the
        // alert effect for the local player, and one mark object per player.
        Debug.Log("反則マーク更新" + this.IsNumBack());
        int l_GlobalId = DaifugoSceneController.Instance.m_Define.MyGlobalId;
        for (int i = 0; i < m_PlayerCards[l_GlobalId].Count; i++)
        {
            if (m_PlayerCards[l_GlobalId][i].m_Card.Player == -1 || m_PlayerCards[l_GlobalId][i].m_Card.Number == CardNumber.NotUse) continue;
            m_PlayerCards[l_GlobalId][i].SetAlertMark(m_AlertMarkPrefab, IsNumBack());
        }

        // The in effect plays only when the local player holds 7 or fewer cards and has a positive
        // foul count; in every other case the out effect is played.
        if (DaifugoSceneController.Instance.m_RecvData.PlayerCardCount[l_GlobalId] <= 7
            && DaifugoSceneController.Instance.m_RecvData.FoulCardCount[l_GlobalId] > 0)
        {
            StartCoroutine(m_EffectCtrl.AlertInEffect());
        }
        else
        {
            StartCoroutine(m_EffectCtrl.AlertOutEffect());
        }

        for (int i = 0; i < 4; i++)
        {
            // A negative foul count shows that player's mark. It is created once and kept while
            // the count stays negative, and destroyed as soon as the count is zero or more.
            if (DaifugoSceneController.Instance.m_RecvData.FoulCardCount[i] < 0)
            {
                if (m_AlertMarkObject[i] == null)
                {
                    m_AlertMarkObject[i] = (GameObject)Instantiate(m_AlertMarkPrefab);

                    if (i != l_GlobalId)
                    {
                        // The mark is set up under the seat anchor first so that localPosition
                        // zero puts it on the anchor, then moved under the opponent parent. Unity
                        // keeps the world transform on reparenting, so the mark stays over the
                        // seat at 4x scale and depth 50.
                        m_AlertMarkObject[i].transform.parent = m_PlayerDeskPositions[DaifugoSceneController.Instance.m_Define.GetLocalId(i)];
                        m_AlertMarkObject[i].transform.localPosition = new Vector3(0, 0, 0);
                        m_AlertMarkObject[i].GetComponent<UISprite>().depth = 50;
                        m_AlertMarkObject[i].transform.localScale = new Vector3(4f, 4f, 1f);
                        m_AlertMarkObject[i].transform.parent = m_OpponentCardParent[DaifugoSceneController.Instance.m_Define.GetLocalId(i) - 1];
                    }
                    else
                    {
                        // The local mark sits under the local seat anchor, 30 below it, at 8x
                        // scale.
                        m_AlertMarkObject[i].transform.parent = m_PlayerDeskPositions[CURRENT_P];
                        m_AlertMarkObject[i].transform.localPosition = new Vector3(0, -30, 0);
                        m_AlertMarkObject[i].GetComponent<UISprite>().depth = 50;
                        m_AlertMarkObject[i].transform.localScale = new Vector3(8f, 8f, 1f);
                    }
                }
            }
            else
            {
                if (m_AlertMarkObject[i] != null)
                {
                    Destroy(m_AlertMarkObject[i]);
                    m_AlertMarkObject[i] = null;
                }
            }
        }
    }

    public void AlertMarkClear()
    {
        // Plays the out effect and destroys every mark without reading received data.
        StartCoroutine(m_EffectCtrl.AlertOutEffect());

        for (int i = 0; i < 4; i++)
        {
            if (m_AlertMarkObject[i] != null)
            {
                Destroy(m_AlertMarkObject[i]);
                m_AlertMarkObject[i] = null;
            }
        }
    }
    #endregion
    #region カードを使う	

    /// <summary>
    /// プレイヤーがカードを使う
    /// </summary>
    /// <param name="a_index"></param>
    public IEnumerator PlayerUseCard(int AnswerGlobalId, int[] a_index)
    {
        // a_index holds card indices first, with -1 or 99 marking the end; l_Pair counts the
        // indices before the first marker, so {3, 5, -1, -1} gives 2. The sheaf update reads slots
        // up to that marker, at most four.
        int l_Pair = 0;
        for (int i = 0; i < a_index.Length; i++)
        {
            if (a_index[i] == -1 || a_index[i] == 99) break;
            l_Pair++;
        }

        //最後に出したカードを更新する
        HideOnDeskCards();

        //カードをまとめ盛り上げる
        UseSelectedCards(AnswerGlobalId, l_Pair, a_index);

        yield return new WaitForSeconds(0.025f);

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_card_on", 1f, false);
        }
        //カードをまとめる
        yield return StartCoroutine(SortCards(AnswerGlobalId));
        //特殊能力を出す
        yield return StartCoroutine(this.ISpecialEffect(AnswerGlobalId, l_Pair, a_index));
    }

    void HideOnDeskCards()
    {
        //最後に出したカードを更新する
        for (int i = 0; i < m_LastTurnCards.Pair; i++)
        {
            // Cards from two plays ago are hidden, the current play is unfocused and copied into
            // m_LastTurnCards, and OnDeskCards is reset. Once the next play is added, the field
            // shows the new play focused and the previous one unfocused. Each loop stops at the
            // first -1 or 99 id.
            if (m_LastTurnCards.CardID[i] == -1 || m_LastTurnCards.CardID[i] == 99) break;
            m_PlayerCards[m_LastTurnCards.GlobalID][m_LastTurnCards.CardID[i]].Hide();
        }
        m_LastTurnCards.Init();

        for (int i = 0; i < OnDeskCards.Pair; i++)
        {
            if (OnDeskCards.CardID[i] == -1 || OnDeskCards.CardID[i] == 99) break;
            m_PlayerCards[OnDeskCards.GlobalID][OnDeskCards.CardID[i]].UnFocus();
        }
        m_LastTurnCards.Setup(OnDeskCards);

        OnDeskCards.Init();
    }

    CardNumber Get_Number(int a_AnswerGlobalId, int i)
    {
        // Used only by the debug log below: any id outside the list range, such as -1, gives
        // NotUse instead of throwing.
        int l_CardID = OnDeskCards.CardID[i];
        if (l_CardID < 0 || l_CardID >= m_PlayerCards[a_AnswerGlobalId].Count)
        {
            return CardNumber.NotUse;
        }

        return m_PlayerCards[a_AnswerGlobalId][l_CardID].m_Card.Number;
    }

    void UseSelectedCards(int a_AnswerGlobalId, int a_Pair, int[] a_index)
    {
        // OnDeskCards was reset by HideOnDeskCards, so the new sheaf is built only from a_index
        // and the answering player's id.
        OnDeskCards = this.Update_CardSheaf(a_AnswerGlobalId, OnDeskCards, a_index);
        Debug.Log("--------------------------------");
        Debug.Log("★★★" + Get_Number(a_AnswerGlobalId, 0) + "," + Get_Number(a_AnswerGlobalId, 1) + "," + Get_Number(a_AnswerGlobalId, 2) + "," + Get_Number(a_AnswerGlobalId, 3)
            + "を\n" + OnDeskCards.Type + OnDeskCards.Number + "としてカードをだした★★");
        Debug.Log("--------------------------------");
        // Played cards are spread 90 apart and centred on zero. Integer division gives the start:
        // 1 card gives 0, 2 cards give -45, 3 cards give -90 followed by 0 and 90, and 4 cards
        // give -135. Each value is handed to UseCard.
        int l_Height = -90 * (a_Pair - 1) / 2;
        for (int i = 0; i < a_Pair; i++)
        {
            StartCoroutine(m_PlayerCards[a_AnswerGlobalId][OnDeskCards.CardID[i]].IShowCard(m_AlertMarkPrefab, IsNumBack()));
            // Opponent cards move from their opponent parent back under m_Field; local cards are
            // already there.
            m_PlayerCards[a_AnswerGlobalId][OnDeskCards.CardID[i]].Transform.parent = m_Field;
            m_PlayerCards[a_AnswerGlobalId][OnDeskCards.CardID[i]].UseCard(l_Height);
            l_Height += P_GRID_WIDTH;

            // Player = -1 marks the card as played. It stays in the list so every index stays
            // stable, and the layout, selection and hide loops skip it.
            m_PlayerCards[a_AnswerGlobalId][a_index[i]].m_Card.Player = -1;
        }
    }

    #endregion
    #region 特殊エフェクト
    //特殊エフェクト
    IEnumerator ISpecialEffect(int a_AnswerGlobalId, int a_Pair, int[] a_index)
    {
        // Effects chain in order. Four cards play the revolution effect first. If the received
        // 8-cut flag is set, its effect then plays and the coroutine ends, so no 11-back effect
        // follows. Otherwise one 11-back effect plays if any played card is CJ.
        if (a_Pair == 4)//革命
        {
            yield return StartCoroutine(m_EffectCtrl.PlayEvolutionEffect());
        }

        if (DaifugoSceneController.Instance.m_RecvData.Special_Cut8)//8切り
        {
            yield return StartCoroutine(m_EffectCtrl.Play8CutEffect());
            yield break;
        }


        for (int i = 0; i < a_Pair; i++)
        {
            if (m_PlayerCards[a_AnswerGlobalId][a_index[i]].m_Card.Number == CardNumber.CJ)
            {
                yield return StartCoroutine(m_EffectCtrl.Play11BackEffect());
                break;
            }
        }
    }
    #endregion
    #region カードを破棄演出呼び出し	

    /// <summary>
    /// 本番であれば　全プレイヤーのカードを隠した時間を返す
    /// </summary>
    public float HideAllCards()
    {
        // Starts the balloon sequence for every hand in parallel and returns the longest estimate,
        // based on each player's received card count n: n * 0.5 - (n - 1) * 0.3 = 0.2n + 0.3.
        // Example: 5 cards gives 2.5 - 1.2 = 1.3 s; an empty hand still gives 0.3 s.
        float l_TimeMax = 0f;
        for (int p = 0; p < m_PlayerCards.Length; p++)
        {
            int l_CardNum = DaifugoSceneController.Instance.m_RecvData.PlayerCardCount[p];
            float l_TimeTmp = l_CardNum * 0.5f - (l_CardNum - 1) * 0.3f;
            if (l_TimeTmp > l_TimeMax)
            {
                l_TimeMax = l_TimeTmp;
            }
            StartCoroutine(IHideAllPlayerCard(p));
        }

        return l_TimeMax;
    }
    IEnumerator IHideAllPlayerCard(int playerIndex)
    {
        // Turns each card still in hand into a balloon, 0.2 s apart, in list order.
        for (int i = 0; i < m_PlayerCards[playerIndex].Count; i++)
        {
            if (m_PlayerCards[playerIndex][i].m_Card.Player == -1 || m_PlayerCards[playerIndex][i].m_Card.Number == CardNumber.NotUse) continue;
            m_PlayerCards[playerIndex][i].TransformToBalloon();
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// 場のカードを全部隠す
    /// </summary>
    public IEnumerator ClearDesk(bool a_BonusEffect)
    {
        // Awaits the end-of-table effect, then hides the previous play normally. The current play
        // is hidden either normally before the bonus or with SpecialHide after it. The two
        // conditions below compare its owner with (AnswererIndex + 1) % 4 and are exact opposites,
        // so exactly one branch is taken. Example: AnswererIndex 3 gives 0, so a play by player 0
        // is hidden before the bonus.
        yield return StartCoroutine(m_EffectCtrl.EndTable());

        Debug.Log("デスク初期化" + m_LastTurnCards.Pair + "," + m_LastTurnCards.GlobalID + "," + m_LastTurnCards.CardID[0]);
        for (int i = 0; i < m_LastTurnCards.Pair; i++)
        {
            if (m_LastTurnCards.GlobalID == -1 || m_LastTurnCards.CardID[i] == -1 || m_LastTurnCards.CardID[i] == 99) break;
            m_PlayerCards[m_LastTurnCards.GlobalID][m_LastTurnCards.CardID[i]].Hide();
        }
        m_LastTurnCards.Init();

        if (OnDeskCards.GlobalID == ((DaifugoSceneController.Instance.m_RecvData.AnswererIndex + 1) % 4))
        {
            for (int i = 0; i < OnDeskCards.Pair; i++)
            {
                if (OnDeskCards.GlobalID == -1 || OnDeskCards.CardID[i] == -1 || OnDeskCards.CardID[i] == 99) break;
                m_PlayerCards[OnDeskCards.GlobalID][OnDeskCards.CardID[i]].Hide();
            }
        }
        ///革命の場合は特殊効果を挟んで消ええる
        if (a_BonusEffect)
        {
            // The bonus goes to the owner of the current play and is awaited, so the SpecialHide
            // branch starts only after it ends.
            yield return StartCoroutine(m_BonusCtrl.AddBonus(OnDeskCards.GlobalID));
        }
        Debug.Log("デスク初期化" + OnDeskCards.Pair + "," + OnDeskCards.GlobalID + "," + OnDeskCards.CardID[0]);

        if (OnDeskCards.GlobalID != (DaifugoSceneController.Instance.m_RecvData.AnswererIndex + 1) % 4)
        {
            for (int i = 0; i < OnDeskCards.Pair; i++)
            {
                if (OnDeskCards.GlobalID == -1 || OnDeskCards.CardID[i] == -1 || OnDeskCards.CardID[i] == 99) break;
                m_PlayerCards[OnDeskCards.GlobalID][OnDeskCards.CardID[i]].SpecialHide();
            }
            // SpecialHide gets 0.6 s before OnDeskCards is reset; the normal-hide branch has no
            // wait.
            yield return new WaitForSeconds(0.6f);
        }
        OnDeskCards.Init();
    }

    #endregion
    #region  選ぶ機能
    /// <summary>
    ///指定プレイヤーのカードを使えるかどうかをすべて 同時に設定
    /// </summary>
    public void AllSetActiveCard(int a_GlobalID, bool isActive)
    {
        // Returns without change when Init has not run, the array is not four long, or the id is
        // out of range. Played cards (Player == -1) are set too, since only null entries are
        // skipped.
        if (m_PlayerCards == null) return;

        if (m_PlayerCards.Length != 4) return;
        if (a_GlobalID < 0 || a_GlobalID >= m_PlayerCards.Length) return;
        if (m_PlayerCards[a_GlobalID] == null) return;

        for (int i = 0; i < m_PlayerCards[a_GlobalID].Count; i++)
        {
            if (m_PlayerCards[a_GlobalID][i] == null) continue;
            m_PlayerCards[a_GlobalID][i].SetUseableCard(isActive);
        }
    }
    #endregion

    #region  FentonルールのスートをWKSルールのスートにする判定を行う	
    Solnelix.MiniGames.CardSheaf Update_CardSheaf(int a_AnswerGlobalId, Solnelix.MiniGames.CardSheaf a_CardSheaf, int[] select)
    {
        // Builds a fresh sheaf. It copies a_CardSheaf, assigns the answering player, resets
        // number, type and pair, then fills them from select. The stairs path is taken only when
        // the stairs flag is set and a third card is selected; otherwise the card-by-card rule
        // below is used, so two cards are never read as stairs here.
        bool l_Num = this.IsNumBack();
        Solnelix.MiniGames.CardSheaf resultSheaf = new Solnelix.MiniGames.CardSheaf();
        resultSheaf.Setup(a_CardSheaf);
        resultSheaf.GlobalID = a_AnswerGlobalId;
        resultSheaf.Number = CardNumber.NotUse;
        resultSheaf.Type = CardType.NotUse;
        resultSheaf.Pair = 0;

        if (DaifugoSceneController.Instance.m_RecvData.Special_Stairs == true && select[2] != -1 && select[2] != 99)
        {
            resultSheaf = Update_CardSheaf_Stairs(a_AnswerGlobalId, resultSheaf, select);
        }
        else
        {
            resultSheaf = Update_CardSheaf_Normal(a_AnswerGlobalId, resultSheaf, select);
        }
        return resultSheaf;
    }

    Solnelix.MiniGames.CardSheaf Update_CardSheaf_Normal(int a_AnswerGlobalId, Solnelix.MiniGames.CardSheaf a_CardSheaf, int[] select)
    {
        bool l_Num = this.IsNumBack();
        for (int i = 0; i < 4; i++)
        {
            // Slots are read up to the first -1 or 99, at most four; a marker in slot 0 turns the
            // sheaf into a Pass with Pair 0.
            a_CardSheaf.CardID[i] = select[i];
            //０番目がパスの場合
            if (i == 0 && (a_CardSheaf.CardID[i] == -1 || a_CardSheaf.CardID[i] == 99))
            {
                a_CardSheaf.Number = CardNumber.Pass;
                a_CardSheaf.Type = CardType.NotUse;
                break;
            }
            if (a_CardSheaf.CardID[i] == -1 || a_CardSheaf.CardID[i] == 99) break;
            a_CardSheaf.Pair++;
            // A joker fills number and type only while they are still unset, so a real card later
            // in the selection can take over the representative value.
            if (m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[i]].m_Card.Type == CardType.Joker)
            {
                if (a_CardSheaf.Number == CardNumber.NotUse)
                {
                    a_CardSheaf.Number = CardNumber.Joker;
                }

                if (a_CardSheaf.Type == CardType.NotUse)
                {
                    a_CardSheaf.Type = CardType.Joker;
                }
                continue;
            }
            else if (l_Num)
            {
                // Reversed order (IsNumBack): the lowest real number among the selected cards
                // becomes the sheaf's number and type.
                if (m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[i]].m_Card.Number != CardNumber.NotUse)
                {
                    if (m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[i]].m_Card.Number < a_CardSheaf.Number || a_CardSheaf.Number == CardNumber.NotUse)
                    {
                        a_CardSheaf.Number = m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[i]].m_Card.Number;
                        a_CardSheaf.Type = m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[i]].m_Card.Type;
                    }
                }
            }
            else if (m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[i]].m_Card.Number != CardNumber.Joker)
            {
                // Normal order: a higher card, or any card while the sheaf still holds Joker,
                // replaces the value. Example [Joker, 5, 5]: the joker sets Joker/Joker, the first
                // 5 replaces it, and the second 5 is not higher, so the sheaf stays at that first
                // 5.
                if (m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[i]].m_Card.Number > a_CardSheaf.Number || a_CardSheaf.Number == CardNumber.Joker)
                {
                    a_CardSheaf.Number = m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[i]].m_Card.Number;
                    a_CardSheaf.Type = m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[i]].m_Card.Type;
                }
            }
        }

        return a_CardSheaf;
    }

    Solnelix.MiniGames.CardSheaf Update_CardSheaf_Stairs(int a_AnswerGlobalId, Solnelix.MiniGames.CardSheaf a_CardSheaf, int[] select)
    {
        bool l_Num = this.IsNumBack();
        bool l_BackRev = false;
        // Reads up to three slots; any CJ among them sets l_BackRev. The caller only comes here
        // with slot 2 filled, so every slot read below exists.
        for (int i = 0; i < 3; i++)
        {
            a_CardSheaf.CardID[i] = select[i];
            if (a_CardSheaf.CardID[i] == -1 || a_CardSheaf.CardID[i] == 99) break;
            a_CardSheaf.Pair++;
            if (m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[i]].m_Card.Number == CardNumber.CJ)
            {
                l_BackRev = true;
            }
        }
        // The representative card is slot 2 normally and slot 0 when a CJ is present.
        int ll_CardID = 2;
        if (l_BackRev)
        {
            ll_CardID = 0;
        }

        // When the representative is a joker, its value comes from k, the last slot that is not a
        // joker. It is k's number plus (index - k), or minus it when l_BackRev holds after being
        // flipped by IsNumBack. Example, normal order, no CJ, [4, 5, Joker]: index 2 and k = 1, so
        // the number is the value of 5's CardNumber + 1, with 5's type.
        if (m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[ll_CardID]].m_Card.Type == CardType.Joker)
        {
            int l_SetPlayeID = -1;
            for (int i = 0; i < 3; i++)
            {
                if (m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[i]].m_Card.Type == CardType.Joker)continue;
                l_SetPlayeID = i;
            }

            if (l_Num)
            {
                l_BackRev = !l_BackRev;
            }

            if (l_SetPlayeID != -1)
            {
                if (l_BackRev == false)
                {
                    a_CardSheaf.Number = (CardNumber)((int)m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[l_SetPlayeID]].m_Card.Number + (ll_CardID - l_SetPlayeID));
                }
                else
                {
                    a_CardSheaf.Number = (CardNumber)((int)m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[l_SetPlayeID]].m_Card.Number - (ll_CardID - l_SetPlayeID));
                }
                a_CardSheaf.Type = m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[l_SetPlayeID]].m_Card.Type;
            }
            else
            {
                // With three jokers no real card exists, so the joker's own number and type are
                // used.
                a_CardSheaf.Number = m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[ll_CardID]].m_Card.Number;
                a_CardSheaf.Type = m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[ll_CardID]].m_Card.Type;
            }


        }
        else
        {
            a_CardSheaf.Number = m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[ll_CardID]].m_Card.Number;
            a_CardSheaf.Type = m_PlayerCards[a_CardSheaf.GlobalID][a_CardSheaf.CardID[ll_CardID]].m_Card.Type;
        }

        return a_CardSheaf;
    }


    int[] ForCardID(int l_start)
    {
        // Returns {start, step} for scanning a hand: {start, 1} normally. When IsNumBack, the step
        // is -1 and a start of 0 becomes the last index of m_PlayerCards[0]. Callers loop while 0
        // <= j < Count, so reversed scans run from the end down to 0. Every caller passes 0.
        int[] l_int = new int[2]; l_int[0] = l_start; l_int[1] = 1;
        if (IsNumBack())
        {
            l_int[1] = -1;
            if (l_start == 0)
            {
                l_int[0] = m_PlayerCards[0].Count - 1;
            }
        }
        return l_int;
    }


    public bool IsNumBack()
    {
        // Revolution and 11-back each flip the order, so they cancel: both set gives false, and
        // exactly one set gives true.
        bool l_NumBack = false;
        //革命
        if (DaifugoSceneController.Instance.m_RecvData.Special_Evolution)
        {
            l_NumBack = !l_NumBack;
        }

        //１１バック
        if (DaifugoSceneController.Instance.m_RecvData.Special_Back11)
        {
            l_NumBack = !l_NumBack;
        }
        return l_NumBack;
    }
    #endregion

    #region 前と同じ長さの数字を出すことができるか		

    /// <summary>
    /// 縛りのスートに合うか(ジョーカーは常に合う)
    /// </summary>
    /// <param name="a_MyCard"></param>
    /// <returns></returns>
    bool IsUseType(CardContentData a_MyCard)
    {
        // Special_Type -1 means no suit lock; otherwise a card fits if it is a joker or its
        // CardType integer equals Special_Type.
        if (DaifugoSceneController.Instance.m_RecvData.Special_Type == -1)
        {
            return true;
        }
        if (a_MyCard.Type == CardType.Joker)
        {
            return true;
        }

        if (DaifugoSceneController.Instance.m_RecvData.Special_Type == (int)a_MyCard.Type)
        {
            return true;
        }


        return false;
    }

    /// <summary>
    /// 1枚だけ出すことができるかどうか
    /// </summary>
    /// <returns></returns>
    bool CanOneUseCard(int a_CardID)
    {
        // Checks a local card against the table in this order. An empty table (CardID[0] == -1)
        // accepts any card that fits the suit lock. A joker on the table blocks everything, and a
        // joker in hand passes anything else. Any other card must fit the suit lock and be
        // strictly higher, or strictly lower when IsNumBack. a_CardID indexes the local hand.
        CardContentData l_MyCard = m_PlayerCards[DaifugoSceneController.Instance.m_Define.MyGlobalId][a_CardID].m_Card;
        if (IsUseType(l_MyCard) && OnDeskCards.CardID[0] == -1)
        {
            return true;
        }


        if (OnDeskCards.Type == CardType.Joker)
        {
            return false;
        }

        if (l_MyCard.Type == CardType.Joker)
        {
            return true;
        }

        if (this.IsNumBack())
        {
            if (IsUseType(l_MyCard) && l_MyCard.Number < OnDeskCards.Number)
            {
                return true;
            }
        }
        else
        {
            if (IsUseType(l_MyCard) && l_MyCard.Number > OnDeskCards.Number)
            {
                return true;
            }
        }

        return false;
    }

    struct PairFlg
    {
        /// <summary>
        /// flg is the match result; UseOKJoker is the joker budget left afterwards. It is fed into
        /// the next call, so the jokers a player holds are counted only once across a scan.
        /// </summary>
        public bool flg;
        public int UseOKJoker;

        public PairFlg(int a_UseOKJoker)
        {
            this.flg = false;
            this.UseOKJoker = a_UseOKJoker;
        }
    }
    /// <summary>
    /// テーブルに出ているカードシートが選択したカードでペアにできるかどうか
    /// </summary>
    PairFlg IsPair(int a_CardID, CardContentData show, CardContentData selected, int a_UseOKJoker)
    {
        // Callers pass the hand card under test as show and the reference as selected. A joker
        // candidate matches while budget remains and uses one unit. Otherwise a candidate with the
        // same number that fits the suit lock matches. When the reference is a joker, the
        // candidate matches if it can be played alone, checked by CanOneUseCard(a_CardID).
        PairFlg l_Result = new PairFlg(a_UseOKJoker);
        //テーブルカードがジョーカーの時は自由に変更できるカードを使用している必要があるから Selected->Joker
        if (show.Type == CardType.Joker && l_Result.UseOKJoker > 0)
        {
            l_Result.UseOKJoker--;
            l_Result.flg = true;
        }
        //テーブルのカードと選んだカードが同じ数字であるなら OK
        else if (IsUseType(show) && show.Number == selected.Number)
        {
            l_Result.flg = true;
        }
        //選んだカードがジョーカーなら出せるかチェック
        else if (selected.Type == CardType.Joker)
        {
            if (this.CanOneUseCard(a_CardID))
            {
                l_Result.flg = true;
            }
        }

        return l_Result;
    }

    PairFlg IsPair(int a_CardID, CardContentData show, Solnelix.MiniGames.CardSheaf selected, int a_UseOKJoker)
    {
        // Same rule as the card overload, but the reference is the sheaf's representative number
        // and type; PairTrue uses it after Update_CardSheaf has set them.
        PairFlg l_Result = new PairFlg(a_UseOKJoker);
        //テーブルカードがジョーカーの時は自由に変更できるカードを使用している必要があるから Selected->Joker
        if (show.Type == CardType.Joker && l_Result.UseOKJoker > 0)
        {
            l_Result.UseOKJoker--;
            l_Result.flg = true;
        }
        //テーブルのカードと選んだカードが同じ数字であるなら OK
        else if (IsUseType(show) && show.Number == selected.Number)
        {
            l_Result.flg = true;
        }
        //選んだカードがジョーカーなら出せるかチェック
        else if (selected.Type == CardType.Joker)
        {
            if (this.CanOneUseCard(a_CardID))
            {
                l_Result.flg = true;
            }
        }

        return l_Result;
    }

    /// <summary>
    /// テーブルカードと調べたいタイプと数字が階段を作ることができるかどうか
    /// </summary>
    PairFlg IsStairs(CardContentData show, int a_SearchType, int a_SearchNumber, int a_UseOKJoker)
    {
        // A joker candidate matches while budget remains and returns at once, using one unit.
        // Otherwise the candidate must fit the suit lock, have type a_SearchType (or be a joker)
        // and number a_SearchNumber. With a budget of 0, a joker only matches by its number.
        PairFlg l_Result = new PairFlg(a_UseOKJoker);
        if (show.Type == CardType.Joker && l_Result.UseOKJoker > 0)
        {
            l_Result.flg = true;
            l_Result.UseOKJoker--;
            return l_Result;
        }

        if (IsUseType(show))
        {
            if (show.Type == CardType.Joker || (int)show.Type == a_SearchType)
            {
                if ((int)show.Number == a_SearchNumber)
                {
                    l_Result.flg = true;
                }
            }
        }



        return l_Result;
    }
    #endregion

    #region カードの状態を設定する
    /// <summary>
    /// テーブルのカードより使用することができる枚数に指定して
    /// </summary>
    /// <param name="a_playerID"></param>
    /// <param name="a_Pair"></param>
    bool UpdateIsUseCardPair(int a_playerID, int a_Pair)
    {
        bool l_Result = false;
        // A joker on the table allows no group. Each non-joker base card still in hand, not yet
        // marked IsUse and playable alone, counts itself plus every other card that matches it
        // through IsPair, with jokers drawn from the received JokerCardCount.
        if (OnDeskCards.Type == CardType.Joker) return l_Result;
        for (int i = 0; i < m_PlayerCards[a_playerID].Count; i++)
        {
            if (m_PlayerCards[a_playerID][i].m_Card.Player == -1) continue;
            if (m_PlayerCards[a_playerID][i].m_Card.IsUse) continue;
            if (m_PlayerCards[a_playerID][i].m_Card.Type == CardType.Joker) continue;
            if (!CanOneUseCard(i)) continue;

            int l_JokerUseOK = DaifugoSceneController.Instance.m_RecvData.JokerCardCount[a_playerID];
            int l_UseOK = 1;

            for (int j = 0; j < m_PlayerCards[a_playerID].Count; j++)
            {
                if (j == i) continue;
                if (m_PlayerCards[a_playerID][j].m_Card.Player == -1) continue;
                PairFlg l_Result2 = IsPair(j, m_PlayerCards[a_playerID][j].m_Card, m_PlayerCards[a_playerID][i].m_Card, l_JokerUseOK);
                l_JokerUseOK = l_Result2.UseOKJoker;
                if (l_Result2.flg)
                {
                    l_UseOK++;
                }
            }

            // A base whose group is smaller than the table play is skipped. Example: a table pair
            // of 7s, two 9s that beat 7 and one joker with budget 1. The first 9 counts 3, which
            // is at least 2, so both 9s and the joker get marked; the second 9 is then skipped
            // because IsUse is already set.
            if (l_UseOK < a_Pair) continue;

            // 使用できるカード
            l_Result = true;

            // The budget is restored before marking so the marking pass can draw on the same
            // jokers again. The base card matches itself here, so it is marked along with its
            // partners.
            l_JokerUseOK = DaifugoSceneController.Instance.m_RecvData.JokerCardCount[a_playerID];

            for (int j = 0; j < m_PlayerCards[a_playerID].Count; j++)
            {
                if (m_PlayerCards[a_playerID][j].m_Card.Player == -1) continue;
                PairFlg l_Result2 = IsPair(j, m_PlayerCards[a_playerID][j].m_Card, m_PlayerCards[a_playerID][i].m_Card, l_JokerUseOK);
                l_JokerUseOK = l_Result2.UseOKJoker;
                if (l_Result2.flg)
                {
                    m_PlayerCards[a_playerID][j].m_Card.IsUse = true;
                    m_PlayerCards[a_playerID][j].SetUseableCard(true);
                }
            }
        }

        return l_Result;
    }

    /// <summary>
    /// 選んだカードはテーブルカードより使用できるかどうか
    /// </summary>
    bool PairTrue(Solnelix.MiniGames.CardSheaf a_select)
    {
        // Recomputes the selection's representative number and type, then removes the jokers
        // already selected from the budget. Every hand card other than the first selected one that
        // matches through the sheaf overload of IsPair is marked usable and IsUse; the result is
        // true if any card was marked.
        a_select = this.Update_CardSheaf(a_select.GlobalID, a_select, a_select.CardID);

        bool l_Result = false;

        int l_MyGlobalId = DaifugoSceneController.Instance.m_Define.MyGlobalId;
        int l_JkUseOK = DaifugoSceneController.Instance.m_RecvData.JokerCardCount[l_MyGlobalId];

        for (int i = 0; i < a_select.Pair; i++)
        {
            if (m_PlayerCards[l_MyGlobalId][a_select.CardID[i]].m_Card.Type == CardType.Joker)
            {
                l_JkUseOK--;
            }
        }


        for (int i = 0; i < m_PlayerCards[l_MyGlobalId].Count; i++)
        {
            if (a_select.CardID[0] == i) continue;
            PairFlg l_Result2 = IsPair(i, m_PlayerCards[l_MyGlobalId][i].m_Card, a_select, l_JkUseOK);
            l_JkUseOK = l_Result2.UseOKJoker;

            if (l_Result2.flg)
            {
                m_PlayerCards[l_MyGlobalId][i].m_Card.IsUse = true;
                m_PlayerCards[l_MyGlobalId][i].SetUseableCard(true);
                l_Result = true;
            }
        }

        return l_Result;
    }


    bool UpdateIsCardStairs(int a_playerID, Solnelix.MiniGames.CardSheaf a_select)
    {
        Debug.Log("階段");
        bool l_Result = false;
        bool l_Num = this.IsNumBack();

        // Chooses a stairs search from the selection: a non-joker first card goes to the
        // fixed-start search, otherwise start ranks beyond the table are tried. A joker on the
        // table allows none.
        if (OnDeskCards.Type == CardType.Joker) return l_Result;

        //ジョーカー以外が選択されている場合はそこからどのような文字で階段が作ることができるか
        if (a_select.Pair > 0 && m_PlayerCards[a_playerID][a_select.CardID[0]].m_Card.Type != CardType.Joker)
        {
            if (this.UpdateIsCardStairsNumber(a_playerID, a_select))
            {
                l_Result = true;
            }


            return l_Result;
        }

        // The start rank is 0 in normal order and 12 when reversed; with cards on the table it is
        // one step past the table number in the play direction. Example: a table number value of 5
        // starts at 6 normally and at 4 reversed. The scans below run while the rank stays within
        // 0 to 12.
        int l_FoundNumberStart = 0;
        if (l_Num)
        {
            l_FoundNumberStart = 12;
        }

        if (OnDeskCards.Pair > 0)//最初右から探していって ２が最初じゃあないよ-。
        {
            l_FoundNumberStart = (int)OnDeskCards.Number;
            if (l_Num)
            {
                l_FoundNumberStart--;
            }
            else
            {
                l_FoundNumberStart++;
            }
        }

        int l_FoundSlide = 1;
        if (l_Num)
        {
            l_FoundSlide = -1;
        }

        Debug.Log("テーブルの番号" + OnDeskCards.Number + "スタート番号" + l_FoundNumberStart);

        //何枚以上なら終了するやつ
        if (a_select.Pair == 0)
        {
            // Nothing selected: each type integer from 1 to 4 and each reachable start rank is
            // tried with the fixed-type search. Each success marks its own start cards, so the
            // marked set is the union.
            for (int t = 1; t <= 4; t++)
            {
                for (int i = l_FoundNumberStart; i < 13 && i >= 0; i += l_FoundSlide)
                {
                    if (this.UpdateIsCardStairsNumber(a_playerID, a_select, t, i))
                    {
                        l_Result = true;
                    }
                }
            }
            return l_Result;
        }

        // A [Joker, non-joker] selection looks only for the card right after the second one.
        if (a_select.Pair == 2 && m_PlayerCards[a_playerID][a_select.CardID[1]].m_Card.Type != CardType.Joker)
        {
            Debug.Log("1枚目はジョーカーだったけど2枚目は" + m_PlayerCards[a_playerID][a_select.CardID[1]].m_Card.Number);
            if (this.UpdateIsCardStairsJoker(a_playerID, a_select))
            {
                l_Result = true;
            }
            return l_Result;
        }


        //何かしらのジョーカーを利用して階段ができるかどうか
        for (int t = 1; t <= 4; t++)
        {
            // The remaining selections start with a joker (one joker, or two jokers); every type
            // and start rank is tried with the joker-aware search.
            for (int i = l_FoundNumberStart; i < 13 && i >= 0; i += l_FoundSlide)
            {
                if (this.UpdateIsCardStairsJoker(a_playerID, a_select, t, i))
                {
                    l_Result = true;
                }
            }
        }

        return l_Result;
    }

    bool UpdateIsCardStairsNumber(int a_playerID, Solnelix.MiniGames.CardSheaf a_select)
    {
        bool l_Result = false;

        // The first selected card fixes the type and the start. The budget is the received joker
        // count minus the jokers already selected.
        if (a_select.Pair >= 3) return l_Result;
        if (m_PlayerCards[a_playerID][a_select.CardID[0]].m_Card.Type == CardType.Joker) return l_Result;
        //ジョーカーの利用予定枚数
        int l_UseOK = DaifugoSceneController.Instance.m_RecvData.JokerCardCount[a_playerID];
        for (int i = 0; i < a_select.Pair; i++)
        {
            if (m_PlayerCards[a_playerID][a_select.CardID[i]].m_Card.Type == CardType.Joker) l_UseOK--;
        }

        Debug.Log(" 階段 1枚目の番号が決まっている場合の2,3枚目の階段処理 ");
        int l_SelUseOK = l_UseOK;
        Debug.Log("使えるジョーカーの枚数" + l_SelUseOK);
        int[] l_int = ForCardID(0);

        int l_CardNum = a_select.Pair;
        Debug.Log("階段検索" + m_PlayerCards[a_playerID][a_select.CardID[0]].m_Card.Number + ",?,?" + "本来の残りJK枚数" + l_UseOK + ",使った場合の残りJK枚数" + l_SelUseOK);
        bool l_JokerFlg = false;
        // Walks up to four ranks from the start. Each step looks for the next rank in that type
        // without using jokers, then falls back to one joker from the budget, and stops when
        // neither is available.
        for (int i = l_CardNum; i <= 3; i++)
        {
            int l_Hit = -1;
            int l_SearchNum = (int)m_PlayerCards[a_playerID][a_select.CardID[0]].m_Card.Number + l_CardNum * l_int[1];
            for (int j = l_int[0]; j < m_PlayerCards[a_playerID].Count && j >= 0; j += l_int[1])
            {
                if (j == a_select.CardID[0]) continue;
                if (m_PlayerCards[a_playerID][j].m_Card.Player == -1) continue;
                PairFlg l_Result2 = IsStairs(m_PlayerCards[a_playerID][j].m_Card, (int)m_PlayerCards[a_playerID][a_select.CardID[0]].m_Card.Type, l_SearchNum, 0);
                if (l_Result2.flg)
                {
                    l_CardNum++;
                    l_Hit = j;
                }
            }


            if (l_Hit != -1)
            {
                l_CardNum = i + 1;
                Debug.Log("　　　　" + m_PlayerCards[a_playerID][a_select.CardID[0]].m_Card.Number + "開始階段に" + (CardNumber)l_SearchNum + "として" + m_PlayerCards[a_playerID][l_Hit].m_Card.Number + ",本来の残りJK枚数" + l_UseOK + ",使った場合の残りJK枚数" + l_SelUseOK);
            }
            else if (l_SelUseOK > 0)
            {
                l_SelUseOK--;
                l_CardNum = i + 1;
                l_JokerFlg = true;
                Debug.Log("　　　　" + m_PlayerCards[a_playerID][a_select.CardID[0]].m_Card.Number + "開始階段に" + (CardNumber)l_SearchNum + "としてJK" + ",本来の残りJK枚数" + l_UseOK + ",使った場合の残りJK枚数" + l_SelUseOK);
            }
            else
            {
                break;
            }
        }

        // Three or more ranks reached means stairs can be made. Example, normal order, a 5 of
        // hearts selected, the 6 of hearts in hand, one joker: 6 is found, 7 is covered by the
        // joker, and 8 fails, so 3 ranks are reached.
        if (l_CardNum < 3) return l_Result;
        Debug.Log("階段つくれるじゃない?" + m_PlayerCards[a_playerID][a_select.CardID[0]].m_Card.Number + "," + "本来の残りJK枚数" + l_UseOK + ",使った場合の残りJK枚数" + l_SelUseOK);
        l_Result = true;

        l_SelUseOK = l_UseOK;


        // Marks the cards for the next open rank, start plus Pair steps; jokers are included only
        // if one was needed above. In the example, the 6 of hearts and the joker are marked.
        int l_Use = (int)m_PlayerCards[a_playerID][a_select.CardID[0]].m_Card.Number + (a_select.Pair) * l_int[1];
        for (int j = l_int[0]; j < m_PlayerCards[a_playerID].Count && j >= 0; j += l_int[1])
        {
            if (m_PlayerCards[a_playerID][j].m_Card.Player == -1)
            {
                continue;
            }
            if (l_JokerFlg == false && m_PlayerCards[a_playerID][j].m_Card.Type == CardType.Joker)
            {
                continue;
            }

            PairFlg l_Result2 = IsStairs(m_PlayerCards[a_playerID][j].m_Card, (int)m_PlayerCards[a_playerID][a_select.CardID[0]].m_Card.Type, l_Use, l_SelUseOK);
            l_SelUseOK = l_Result2.UseOKJoker;
            if (l_Result2.flg)
            {
                m_PlayerCards[a_playerID][j].SetUseableCard(true);
                m_PlayerCards[a_playerID][j].m_Card.IsUse = true;
            }
        }

        return l_Result;
    }



    bool UpdateIsCardStairsNumber(int a_playerID, Solnelix.MiniGames.CardSheaf a_select, int a_Type, int a_Number)
    {
        Debug.Log("階段 1枚目の階段処理");
        bool l_Result = false;
        // Tries as a start each hand card that is still held, playable alone and matching type
        // a_Type and rank a_Number (or a joker within budget); the budget is reset for each start.
        // The following ranks are then walked as in the other overload.
        if (a_select.Pair >= 3) return l_Result;
        bool l_Num = this.IsNumBack();
        int[] l_int = ForCardID(0);

        //ジョーカーの利用予定枚数
        int l_UseOK = DaifugoSceneController.Instance.m_RecvData.JokerCardCount[a_playerID];
        for (int i = 0; i < a_select.Pair; i++)
        {
            if (m_PlayerCards[a_playerID][a_select.CardID[i]].m_Card.Type == CardType.Joker) l_UseOK--;
        }


        Debug.Log("使えるジョーカーの枚数" + l_UseOK);
        for (int i = l_int[0]; i < m_PlayerCards[a_playerID].Count && i >= 0; i += l_int[1])
        {
            int l_SelUseOK = l_UseOK;
            if (m_PlayerCards[a_playerID][i].m_Card.Player == -1)
            {
                continue;
            }

            if (!CanOneUseCard(i))
            {
                continue;
            }

            PairFlg l_Result1 = IsStairs(m_PlayerCards[a_playerID][i].m_Card, a_Type, a_Number, l_SelUseOK);
            l_SelUseOK = l_Result1.UseOKJoker;
            if (!l_Result1.flg)
            {
                continue;
            }

            int l_CardNum = 1;
            Debug.Log("階段検索" + m_PlayerCards[a_playerID][i].m_Card.Number + ",?,?" + "本来の残りJK枚数" + l_UseOK + ",使った場合の残りJK枚数" + l_SelUseOK);
            bool l_JokerFlg = false;
            for (int t = l_CardNum; t <= 3; t++)
            {
                int l_Hit = -1;
                int l_SearchNum = a_Number + l_CardNum * l_int[1];
                for (int j = l_int[0]; j < m_PlayerCards[a_playerID].Count && j >= 0; j += l_int[1])
                {
                    if (j == i) continue;
                    if (m_PlayerCards[a_playerID][j].m_Card.Player == -1) continue;
                    PairFlg l_Result2 = IsStairs(m_PlayerCards[a_playerID][j].m_Card, a_Type, l_SearchNum, 0);
                    if (l_Result2.flg)
                    {
                        l_CardNum++;
                        l_Hit = j;
                    }
                }


                if (l_Hit != -1)
                {
                    l_CardNum = t + 1;
                    Debug.Log("　　　　" + m_PlayerCards[a_playerID][i].m_Card.Number + "開始階段に" + (CardNumber)l_SearchNum + "として" + m_PlayerCards[a_playerID][l_Hit].m_Card.Number + ",本来の残りJK枚数" + l_UseOK + ",使った場合の残りJK枚数" + l_SelUseOK);
                }
                else if (l_SelUseOK > 0)
                {
                    l_SelUseOK--;
                    l_CardNum = t + 1;
                    l_JokerFlg = true;
                    Debug.Log("　　　　" + m_PlayerCards[a_playerID][i].m_Card.Number + "開始階段に" + (CardNumber)l_SearchNum + "としてJK" + ",本来の残りJK枚数" + l_UseOK + ",使った場合の残りJK枚数" + l_SelUseOK);
                }
                else
                {
                    break;
                }
            }

            // For each start that reaches three ranks, the cards at rank a_Number plus Pair steps
            // are marked; with nothing selected that is a_Number, the start rank itself. Example:
            // type integer 2, a_Number 3, normal order, holding that type's 3 and 4 and one joker:
            // 4 is found, 5 is covered by the joker and 6 fails, so the 3 and the joker are
            // marked.
            if (l_CardNum < 3) continue;
            Debug.Log("階段つくれるじゃない?" + m_PlayerCards[a_playerID][i].m_Card.Number + ",本来の残りJK枚数" + l_UseOK + ",使った場合の残りJK枚数" + l_SelUseOK);
            l_Result = true;

            //各カードの階段を作ることができるかどうか

            int LL_Number = a_Number + a_select.Pair * l_int[1];
            l_SelUseOK = l_UseOK;
            for (int j = l_int[0]; j < m_PlayerCards[a_playerID].Count && j >= 0; j += l_int[1])
            {
                if (m_PlayerCards[a_playerID][j].m_Card.Player == -1)
                {
                    continue;
                }
                if (l_JokerFlg == false && m_PlayerCards[a_playerID][j].m_Card.Type == CardType.Joker)
                {
                    continue;
                }

                PairFlg l_Result2 = IsStairs(m_PlayerCards[a_playerID][j].m_Card, a_Type, LL_Number, l_SelUseOK);
                l_SelUseOK = l_Result2.UseOKJoker;
                if (l_Result2.flg)
                {
                    m_PlayerCards[a_playerID][j].SetUseableCard(true);
                    m_PlayerCards[a_playerID][j].m_Card.IsUse = true;
                }
            }
        }

        return l_Result;
    }

    bool UpdateIsCardStairsJoker(int a_playerID, Solnelix.MiniGames.CardSheaf a_select, int a_Type, int a_Number)
    {
        bool l_Result = false;
        // Used after a leading joker is selected. The budget excludes the selected jokers.
        if (a_select.Pair >= 3) return l_Result;
        bool l_Num = this.IsNumBack();
        int[] l_int = ForCardID(0);

        //ジョーカーの利用予定枚数
        int l_UseOK = DaifugoSceneController.Instance.m_RecvData.JokerCardCount[a_playerID];
        for (int i = 0; i < a_select.Pair; i++)
        {
            if (m_PlayerCards[a_playerID][a_select.CardID[i]].m_Card.Type == CardType.Joker) l_UseOK--;
        }

        //ジョーカーが入った場合残りの数がどのようになるかチェック
        int l_SelUseOK = l_UseOK;

        int l_CardNum = a_select.Pair;
        // A single pass over the unselected hand cards, in ForCardID order, counts a hit whenever
        // a card (or a joker within budget) matches the next rank, a_Number plus or minus the
        // count, and stops at three. The target moves only on a hit, so cards are counted in scan
        // order.
        for (int j = l_int[0]; j < m_PlayerCards[a_playerID].Count && j >= 0; j += l_int[1])
        {
            if (m_PlayerCards[a_playerID][j].m_Card.Player == -1) continue;

            bool l_Hit = false;
            for (int i = 0; i < a_select.Pair; i++)
            {
                if (j == a_select.CardID[i]) l_Hit = true;
            }
            if (l_Hit) continue;


            int l_SearchNum = a_Number + l_CardNum;
            if (l_Num)
            {
                l_SearchNum = a_Number - (l_CardNum);
            }
            PairFlg l_Result2 = IsStairs(m_PlayerCards[a_playerID][j].m_Card, a_Type, l_SearchNum, l_SelUseOK);
            l_SelUseOK = l_Result2.UseOKJoker;
            if (l_Result2.flg)
            {
                l_CardNum++;
            }
            if (l_CardNum >= 3) break;
        }

        // On success, the cards for rank a_Number plus or minus (Pair - 1) are marked. Example:
        // one joker selected, a_Number 6, normal order: a 7 and then an 8 of type a_Type reach 3,
        // and the rank-6 cards of that type, plus jokers within budget, are marked.
        if (l_CardNum < 3) return l_Result;
        l_Result = true;

        int l_Use = a_Number + (a_select.Pair - 1);
        if (this.IsNumBack())
        {
            l_Use = a_Number - (a_select.Pair - 1);
        }
        l_SelUseOK = l_UseOK;
        for (int j = l_int[0]; j < m_PlayerCards[a_playerID].Count && j >= 0; j += l_int[1])
        {
            if (m_PlayerCards[a_playerID][j].m_Card.Player == -1)
            {
                continue;
            }
            PairFlg l_Result2 = IsStairs(m_PlayerCards[a_playerID][j].m_Card, a_Type, l_Use, l_SelUseOK);
            l_SelUseOK = l_Result2.UseOKJoker;
            if (l_Result2.flg)
            {
                m_PlayerCards[a_playerID][j].m_Card.IsUse = true;
                m_PlayerCards[a_playerID][j].SetUseableCard(true);
            }
        }

        return l_Result;
    }

    bool UpdateIsCardStairsJoker(int a_playerID, Solnelix.MiniGames.CardSheaf a_select)
    {
        // For [Joker, X]: one joker is counted as already used, and the target is the value of X's
        // number plus one, or minus one when IsNumBack. Every unselected hand card of X's type at
        // that rank, or a joker within the remaining budget, is marked.
        bool l_Result = false;
        bool l_Num = this.IsNumBack();
        int[] l_int = ForCardID(0);

        //ジョーカーの利用予定枚数
        int l_UseOK = DaifugoSceneController.Instance.m_RecvData.JokerCardCount[a_playerID] - 1;

        int l_Number = (int)m_PlayerCards[a_playerID][a_select.CardID[1]].m_Card.Number;

        if (l_Num)
        {
            l_Number--;
        }
        else
        {
            l_Number++;
        }

        Debug.Log("" + l_Num + "だから" + (CardNumber)l_Number + "を探すよ!");

        for (int i = l_int[0]; i < m_PlayerCards[a_playerID].Count && i >= 0; i += l_int[1])
        {
            bool l_Hit = false;
            for (int j = 0; j < a_select.Pair; j++)
            {
                if (i == a_select.CardID[j]) l_Hit = true;
            }
            if (l_Hit) continue;
            if (m_PlayerCards[a_playerID][i].m_Card.Player == -1) continue;

            PairFlg l_Result2 = IsStairs(m_PlayerCards[a_playerID][i].m_Card, (int)m_PlayerCards[a_playerID][a_select.CardID[1]].m_Card.Type, l_Number, l_UseOK);
            l_UseOK = l_Result2.UseOKJoker;
            if (l_Result2.flg)
            {
                m_PlayerCards[a_playerID][i].m_Card.IsUse = true;
                m_PlayerCards[a_playerID][i].SetUseableCard(true);
                l_Result = true;
            }
        }

        return l_Result;
    }

    /// <summary>
    /// 与えられた選択時点が選んだカードが これって何？を判定する
    /// </summary>
    /// <param name="a_select"></param>
    /// <returns></returns>
    public SelectState SelectStairs(Solnelix.MiniGames.CardSheaf a_select)
    {
        // Classifies the local selection: fewer than two cards is undecided (WHAT), and four cards
        // is PAIR.
        if (a_select.Pair <= 1)
        {
            return SelectState.WHAT;
        }

        if (a_select.Pair > 3)
        {
            return SelectState.PAIR;
        }

        int l_MyPlayer = DaifugoSceneController.Instance.m_Define.MyGlobalId;
        //ペアか階段か決めかねるもの
        if (a_select.Pair == 2)
        {
            // Two cards are WHAT when either one is a joker, PAIR when the numbers match, and
            // STAIRS otherwise.
            if (m_PlayerCards[l_MyPlayer][a_select.CardID[0]].m_Card.Type == CardType.Joker
                || m_PlayerCards[l_MyPlayer][a_select.CardID[1]].m_Card.Type == CardType.Joker)
            {
                Debug.Log("SelectStairs どっち？");
                return SelectState.WHAT;
            }

            if (m_PlayerCards[l_MyPlayer][a_select.CardID[0]].m_Card.Number == m_PlayerCards[l_MyPlayer][a_select.CardID[1]].m_Card.Number)
            {
                Debug.Log("SelectStairs 間違いなくペア");
                return SelectState.PAIR;
            }
            Debug.Log("SelectStairs 間違いなく階段");
            return SelectState.STAIRS;
        }
        if (a_select.Pair == 3)
        {
            // Three cards are WHAT with two or more jokers, STAIRS if any two non-jokers differ,
            // and PAIR otherwise. Example: [5, 5, Joker] is PAIR and [5, 6, Joker] is STAIRS.
            int l_Joker = 0;
            for (int i = 0; i < a_select.Pair; i++)
            {
                if (m_PlayerCards[l_MyPlayer][a_select.CardID[i]].m_Card.Type == CardType.Joker)
                {
                    l_Joker++;
                }
            }

            if (l_Joker >= 2)
            {
                return SelectState.WHAT;
            }


            for (int i = 0; i < a_select.Pair; i++)
            {
                if (m_PlayerCards[l_MyPlayer][a_select.CardID[i]].m_Card.Type == CardType.Joker) continue;
                for (int j = 0; j < a_select.Pair; j++)
                {
                    if (i == j) continue;
                    if (m_PlayerCards[l_MyPlayer][a_select.CardID[j]].m_Card.Type == CardType.Joker) continue;
                    if (m_PlayerCards[l_MyPlayer][a_select.CardID[i]].m_Card.Number != m_PlayerCards[l_MyPlayer][a_select.CardID[j]].m_Card.Number)
                    {
                        return SelectState.STAIRS;
                    }
                }
            }
            return SelectState.PAIR;
        }

        return SelectState.PAIR;
    }

    #endregion

    #region 出すことができるカードを探す

    /// <summary>
    /// 与えられた選択時点が使えるカードを探す
    /// </summary>
    public bool SearchCanUseCard(Solnelix.MiniGames.CardSheaf a_select)
    {
        // Entry point after each tap: clears every local usable flag, re-marks the selected cards,
        // then marks the cards that may join them. The result is true whenever something is
        // selected, or when a search marks at least one card.
        bool l_Result = false;

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_card_tap", 1f, false);
        }

        int l_MyPlayer = DaifugoSceneController.Instance.m_Define.MyGlobalId;

        SelectState l_SelectState = SelectStairs(a_select);

        AllSetActiveCard(DaifugoSceneController.Instance.m_Define.MyGlobalId, false);

        for (int i = 0; i < a_select.Pair; i++)
        {
            m_PlayerCards[l_MyPlayer][a_select.CardID[i]].SetUseableCard(true);
            l_Result = true;
        }
        //きたカードから出すことができるか
        if (OnDeskCards.Pair == 0)
        {
            //ジョーカー以外が出せるものをマークしていく
            if (a_select.Pair == 0)
            {
                for (int i = 0; i < m_PlayerCards[l_MyPlayer].Count; i++)
                {
                    if (m_PlayerCards[l_MyPlayer][i].m_Card.Player == -1)
                    {
                        continue;
                    }
                    if (CanOneUseCard(i))
                    {
                        m_PlayerCards[l_MyPlayer][i].SetUseableCard(true);
                        l_Result = true;
                    }
                }
            }
            else if (l_SelectState == SelectState.STAIRS)
            {
                // Empty table: a stairs selection of fewer than three cards is extended; a
                // complete three-card stairs gets no extra marks.
                if (a_select.Pair < 3)
                {
                    if (this.UpdateIsCardStairs(l_MyPlayer, a_select))
                    {
                        l_Result = true;
                    }
                }
            }
            else if (l_SelectState == SelectState.PAIR)
            {
                if (this.PairTrue(a_select))
                {
                    l_Result = true;
                }
            }
            else
            {
                // An undecided selection on an empty table tries both the pair and the stairs
                // search and marks the union.
                if (this.PairTrue(a_select))
                {
                    l_Result = true;
                }
                if (this.UpdateIsCardStairs(l_MyPlayer, a_select))
                {
                    l_Result = true;
                }
            }
            return l_Result;
        }
        // One card on the table: singles are marked only while nothing is selected; any selection
        // leaves just the selected cards active.
        if (OnDeskCards.Pair == 1)
        {
            //ジョーカー以外が出せるものをマークしていく
            if (a_select.Pair == 0)
            {
                for (int i = 0; i < m_PlayerCards[l_MyPlayer].Count; i++)
                {
                    if (m_PlayerCards[l_MyPlayer][i].m_Card.Player == -1)
                    {
                        continue;
                    }
                    if (CanOneUseCard(i))
                    {
                        m_PlayerCards[l_MyPlayer][i].SetUseableCard(true);
                        l_Result = true;
                    }
                }
            }
        }
        else if (DaifugoSceneController.Instance.m_RecvData.Special_Stairs)
        {
            // Two or more table cards with the stairs flag set: only stairs searches run, and only
            // while fewer than three cards are selected.
            if (a_select.Pair < 3)
            {
                if (this.UpdateIsCardStairs(l_MyPlayer, a_select))
                {
                    l_Result = true;
                }
            }
        }
        else if (OnDeskCards.Pair > 1)
        {
            // Pairs: once the selection is as large as the table play, nothing more is marked.
            // Otherwise, with nothing selected, groups of the table size are searched; with a
            // selection, the cards matching it are marked.
            if (a_select.Pair >= OnDeskCards.Pair) return l_Result;

            if (a_select.Pair == 0)
            {
                if (this.UpdateIsUseCardPair(l_MyPlayer, OnDeskCards.Pair))
                {
                    l_Result = true;
                }
            }
            else
            {
                if (this.PairTrue(a_select))
                {
                    l_Result = true;
                }
            }
        }

        return l_Result;
    }
    #endregion
}
