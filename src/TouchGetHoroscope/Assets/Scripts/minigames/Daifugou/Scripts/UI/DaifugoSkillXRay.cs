/*
 * Manages the X-Ray card-peeking skill effects for four seats. Init records the local player's id
 * and which players hold the anti-X-Ray skill. Popup_SkillEffect_Cheat reacts when the skill is
 * used on a player, Update_SkillEffect_Cheat reconciles the effects each turn from every player's
 * remaining skill turns, and StayRound and EndRound clear them. Two per-target counters carry
 * state between calls: My_XRay_Count is set when the local player used the skill on that target,
 * and Opponent_XRay_Count when someone else did; above zero means live. AnimIn creates effect
 * objects lazily, and AnimOut or AnimMiss destroys them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZendeTra;

//=======================================================================
// X-Rayエフェクト
//=======================================================================

public class DaifugoSkillXRay : MonoBehaviour
{
    /// <summary>
    /// Indexed by local seat from GetLocalID, so entry 0 is the local player's area; four entries
    /// are needed.
    /// </summary>
    [SerializeField]
    private GameObject[] m_CardArea;
    [SerializeField]
    private GameObject m_SkillEffectPrefab;
    /// <summary>
    /// Indexed by global id; null means that player has no effect object right now.
    /// </summary>
    private GameObject[] m_SkillEffect;

    // X-Rayカンニング無効スキルを保持しているかどうか
    private bool[] Skill_Anti_XRay;

    // 自分がX-Rayカンニングスキルを使った回数（表示中のターン数）
    private int[] My_XRay_Count; 
    // 相手がX-Rayカンニングスキルを使ったターン数（表示中のターン数）
    private int[] Opponent_XRay_Count;

    // 自分のGlobalID
    private int MyGlobalID;

    // 他プレイヤ表示位置IDを返す
    private int GetLocalID(int a_GlobalID)
    {
        // Rotates global ids so the local player is seat 0, for example MyGlobalID=2 and
        // a_GlobalID=1 give (4+1-2)%4=3; adding 4 keeps the value non-negative.
        return (4 + a_GlobalID - MyGlobalID) % 4;
    }

    // 初期化
    public void Init(int a_MyGlobalID, IList<Solnelix.MiniGames.GamePlayer> a_Players )
    {
        MyGlobalID = a_MyGlobalID;

        // The arrays are recreated, so Init fully resets all state; the loop below reads
        // a_Players[0..3], so at least four players are required.
        m_SkillEffect           = new GameObject[4];
        Skill_Anti_XRay         = new bool[4];
        My_XRay_Count           = new int[4];
        Opponent_XRay_Count     = new int[4];

        for (int i = 0; i < 4; i++)
        {
            Skill_Anti_XRay[i]      = false;
            My_XRay_Count[i]        = 0;
            Opponent_XRay_Count[i]  = 0;
            m_SkillEffect[i]        = null;

            // X-Rayカンニング無効スキルを持つプレイヤ検索
            for (int j = 0; j < a_Players[i].Avatar.Skills.Length; j++)
            {
                // Any matching skill sets the flag; further matches leave it true.
                if (a_Players[i].Avatar.Skills[j].EffectType == Solnelix.Models.SkillEffectType.DAIFUGO_ANTI_XRAY)
                {
                    Skill_Anti_XRay[i] = true;
                }
            }
        }
    }

    // X-Rayカンニングスキルで公開されているカードの更新
    public IEnumerator Popup_SkillEffect_Cheat( int a_GlobalId, int a_turn, int p )
    {
        // 敗退してたら エフェクト無し
        if (DaifugoSceneController.Instance.m_Define.IsGameOver(p))
        {
            // Players who are out get no effect.
            yield break;
        }

        // 今回表示したプレイヤと一致したのでデータ更新するまでもなく、表示中
        if (a_GlobalId == p)
        {
            // 何もしない
        }
        else
        {
            // まず、カードが捲れるアニメ
            yield return StartCoroutine(AnimIn(p));

            // For a target holding the anti skill, AnimMiss plays the miss clip and destroys the
            // effect that AnimIn just created; only the opponent counter is cleared.
            if (Skill_Anti_XRay[p])
            {
                // X-Rayカンニング無効スキル対策
                yield return StartCoroutine(AnimMiss(p));

                Opponent_XRay_Count[p] = 0;
            }
            else
            if (MyGlobalID == a_GlobalId)
            {
                // 自分が使ったX-Rayカンニングスキルの更新
                if (a_turn > My_XRay_Count[p])
                {
                    // Keeps the larger turn count, so 3 followed by 2 stays 3.
                    My_XRay_Count[p] = a_turn;
                }

                // The local player used the skill, so the target's cards are revealed on the desk
                // before the effect is removed.
                yield return StartCoroutine(DaifugoSceneController.Instance.m_Desk.IShowCard(p));

                // エフェクトを捲れないようにする
                yield return StartCoroutine(AnimOut(p));
            }
            else
            {
                // 相手が使ったX-Rayカンニングスキルの更新
                if (a_turn > Opponent_XRay_Count[p])
                {
                    // The same larger-value rule applies to an opponent's use.
                    Opponent_XRay_Count[p] = a_turn;
                }

                // If the local player already sees this target's cards, the overlay is removed at
                // once.
                if (My_XRay_Count[p] > 0)
                {
                    // 自分がX-Rayカンニングスキルを使用できるようその場でエフェクトを捲れないようにする
                    yield return StartCoroutine(AnimOut(p));
                }
            }
        }
    }

    //-------------------------------------------------------
    // X-Rayカンニングスキルで公開されているカードの表示状態を更新
    //-------------------------------------------------------
    public IEnumerator Update_SkillEffect_Cheat(IList<Solnelix.MiniGames.GamePlayer> a_Players , MinigameCommon.MiniGamePlayerStatus[] a_PlayerStatus)
    {
        //-------------------------------------------------------
        // 全てのプレイヤのX-Rayカンニングスキルのターン数確認（一時的に待ち時間を算出する）
        //-------------------------------------------------------

        // カンニング中のプレイヤがいるかどうかのチェック
        bool l_flg = false;
        // Skips all the work when no target has a live counter of either kind.
        for (int i = 0; i < 4; i++)
        {
            if ((My_XRay_Count[i] > 0) ||
                (Opponent_XRay_Count[i] > 0))
            {
                l_flg = true;
                break;
            }
        }
        // カンニング中のプレイヤがいないなら、エフェクト更新の必要はない
        if (!l_flg)
        {
            yield break;
        }

        //-------------------------------------------------------
        // 更新するが、更新するとめくれって戻らないエフェクトあるので、
        // エフェクトの更新を行う前に表示するかどうかのチェック
        //-------------------------------------------------------

        // 表示します！データ
        int[] l_My_NowShowNum = new int[4];
        // These arrays hold, per target, the longest remaining X-Ray turns among users of each
        // kind; 0 means the reveal ends this update.
        int[] l_Opponent_NowShowNum = new int[4];
        for (int i = 0; i < 4; i++)
        {
            l_My_NowShowNum[i] = 0;
            l_Opponent_NowShowNum[i] = 0;
        }


        for (int i = 0; i < 4; i++)
        {
            // Each player's X-Ray skill slots are scanned, and State.SkillState[j] is read as the
            // turns left on that slot.
            var l_Player = a_Players[i];

            for (int j = 0; j < l_Player.Avatar.Skills.Length; j++)
            {
                // 全員カンニングスキルのターン数を見て、表示用に必要なターン数取り出しておく
                if (l_Player.Avatar.Skills[j].EffectType == Solnelix.Models.SkillEffectType.DAIFUGO_XRAY)
                {
                    // プレイヤi が使った … iは表示しない(常に表示しているから)

                    if ( i == MyGlobalID ) // プレイヤiが自分だったら…
                    {
                        // プレイヤ k から見た場合を算出
                        // 自分は常に表示なので無視。相手の場合の残ターンを比較
                        for (int k = 0; k < 4; k++)
                        {
                            // 自分自身・表示中でない人は無視
                            if ( (i == k) ||
                                (My_XRay_Count[k] <= 0) )
                            {
                                // Only targets already live for the local player are considered,
                                // and a user never counts toward itself.
                                continue;
                            }

                            // 多い残ターンを表示用に記録しておく
                            if (l_My_NowShowNum[k] < l_Player.State.SkillState[j])
                            {
                                // Keeps the maximum, for example remaining turns of 2 and 1 record
                                // 2.
                                l_My_NowShowNum[k] = l_Player.State.SkillState[j];
                            }
                        }
                    }
                    else // プレイヤiが相手だったら…
                    {
                        // プレイヤ k から見た場合を算出
                        for (int k = 0; k < 4; k++)
                        {
                            // 自分自身・表示中でない人は無視
                            if ((i == k) ||  // 自分は常に表示なので無視
                                (Opponent_XRay_Count[k] <= 0))
                            {
                                // Same filter, but against the opponent counter.
                                continue;
                            }

                            // 多い残ターンを表示用に記録しておく
                            if (l_Opponent_NowShowNum[k] < l_Player.State.SkillState[j])
                            {
                                // For example, if opponents 1 and 3 have 2 and 1 turns left and
                                // target 0 is live, target 0 records 2.
                                l_Opponent_NowShowNum[k] = l_Player.State.SkillState[j];
                            }
                        }
                    }

                    // プレイヤステータスUIの下段にスキルアイコンを表示する（ターン数も）
                    if (l_Player.State.SkillState[j] > 0)
                    {
                        // スキルの表示データ更新
                        a_PlayerStatus[i].UpdateNum_SkillIcon(j, l_Player.State.SkillState[j]);
                    }
                    else
                    {
                        // スキルの表示データ更新
                        a_PlayerStatus[i].PopOut_SkillIcon(j);
                    }
                }
            }
        }


        //-------------------------------------------------------
        // 全てのプレイヤのX-Rayカンニングスキル エフェクトの更新を行う
        //-------------------------------------------------------
        float l_time = 0;
        for (int i = 0; i < 4; i++)
        {
            // Eliminated players get 0 and 0, which makes Stay_SkillEffect_Cheat clear them.
            if( DaifugoSceneController.Instance.m_Define.IsGameOver(i) )
            {
                // 敗退してたら、強制で消す
                float l_outTime = Stay_SkillEffect_Cheat(0, 0, i);
                // Effects for all players run in parallel, so the wait is the longest single time
                // rather than the sum.
                if (l_outTime > l_time)
                {
                    l_time = l_outTime;
                }
            }
            else
            {
                // 生きてたら、通常通り
                float l_outTime = Stay_SkillEffect_Cheat(l_My_NowShowNum[i], l_Opponent_NowShowNum[i], i);
                if (l_outTime > l_time)
                {
                    l_time = l_outTime;
                }
            }
        }

        // 更新した後の全エフェクトのエフェクト（アニメ）が完了するまで待つ
        if (l_time > 0f)
        {
            // Waits once for all started animations; no wait when nothing changed.
            yield return new WaitForSeconds(l_time);
        }

        yield break;
    }


    // X-Rayカンニングスキル処理：エフェクトを表示し続ける処理
    private float Stay_SkillEffect_Cheat( int a_MyTurn, int a_OppontntTurn, int m_GlobalId )
    {
        // 表示しているかどうかのチェック。
        // もし、待つ必要が無かったら 0 を返す。
        float l_time = 0;
        // Returns 0 at once when neither counter is live for this player.
        if (((My_XRay_Count[m_GlobalId] == 0) && (Opponent_XRay_Count[m_GlobalId] == 0)) )
        {
            return l_time;
        }

        // 敗退してたら、強制的にエフェクトを消す
        if (DaifugoSceneController.Instance.m_Define.IsGameOver(m_GlobalId))
        {
            // カード全体をひっくり返すエフェクトを消す
            StartCoroutine(AnimOut(m_GlobalId));
            // An eliminated player's effect is removed and 1 s is reported without touching the
            // counters.
            l_time = 1f;
            return l_time;
        }

        // 相手表示する必要があるか(戻る必要があるかどうか(表示中で、戻る必要がある))
        if ((My_XRay_Count[m_GlobalId] > 0) &&      // 表示中のターンがあって
            (a_MyTurn == 0))                        // 表示する必要がない
        {
            // The local reveal has ended, but an opponent is still peeking, so the overlay is
            // shown again.
            if ( a_OppontntTurn > 0 )
            {
                // 表示します。エフェクトは消える
                StartCoroutine(AnimIn(m_GlobalId));
                l_time = 1;
            }

            // めくれているカードを戻す
            // 自分のだったら、そのまま表示だから無視
            if (MyGlobalID != m_GlobalId)
            {
                // The local player's own cards stay face up, so only other players' cards are
                // closed; this adds 1 s, giving 2 s if AnimIn also ran.
                StartCoroutine(DaifugoSceneController.Instance.m_Desk.ICloseCard(m_GlobalId));
                l_time += 1;
            }
        }

        // 自分が表示する必要があるか(戻る必要があるかどうか(表示中で、戻る必要がある))
        if ((Opponent_XRay_Count[m_GlobalId] > 0) &&   // 表示中のターンがあって
            (a_OppontntTurn == 0))                      // 表示する必要がない
        {
            // もし相手が表示中で、自分が表示する必要がないエフェクトがあるなら
            StartCoroutine(AnimOut(m_GlobalId));
            // An opponent's peek has ended, so the overlay is removed; the wait is set to 1 s here
            // rather than added.
            l_time = 1;
        }

        // 更新
        My_XRay_Count[m_GlobalId] = a_MyTurn;
        Opponent_XRay_Count[m_GlobalId] = a_OppontntTurn;

        return l_time;
    }

    //----------------------------------------
    // 他人用のスキルエフェクトを作成する
    //  (a_GlobalID) 他人のGlobalID
    //  <返り値> 作成できたかどうか（既に作ってたらできない）
    //----------------------------------------
    private bool Create_SkillEffect(int a_GlobalID)
    {
        // 作成済みだったら作成しない
        if (m_SkillEffect[a_GlobalID] != null)
        {
            // The false return only reports that an object already exists; AnimIn ignores it.
            return false;
        }

        // 指定の場所に静止したままの X-Rayカンニング状態のエフェクト作成する
        m_SkillEffect[a_GlobalID] = NGUITools.AddChild(this.gameObject, m_SkillEffectPrefab);
        // The effect is added under this object, then reparented to the seat's card area and reset
        // to the area's origin at unit scale.
        m_SkillEffect[a_GlobalID].transform.parent = m_CardArea[ GetLocalID(a_GlobalID) ].transform;
        m_SkillEffect[a_GlobalID].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        m_SkillEffect[a_GlobalID].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        return true;
    }

    //----------------------------
    // ゲーム終了時はX-Rayカンニングスキルの効果を強制消去する
    //----------------------------
    public IEnumerator StayRound_SkillEffect_Cheat()
    {
        // エフェクトを消す or エフェクトを終了させる必要がある人がいるかどうか
        bool l_flg = false;

        // とにかく全員分のスキルエフェクトが無いかを確認する

        for (int i = 0; i < 4; i++)
        {
            // Eliminated players are skipped.
            if (DaifugoSceneController.Instance.m_Define.IsGameOver(i))
            {
                // 敗退してる
                continue;
            }

            // A local reveal takes priority: the cards are shown, and the opponent overlay check
            // is skipped for this player.
            if (My_XRay_Count[i] > 0)
            {
                // めくれているカードを戻す
                StartCoroutine(DaifugoSceneController.Instance.m_Desk.IShowCard(i));
                
                l_flg = true;
            }
            else
            if (Opponent_XRay_Count[i] > 0)
            {
                // エフェクトを止める
                StartCoroutine(AnimIn(i));

                l_flg = true;
            }
        }

        // The individual coroutines are not awaited; a flat 0.3 s wait covers them only when at
        // least one was started.
        if (l_flg)
        {
            // エフェクトが終わるまで待つ
            yield return new WaitForSeconds(0.3f);
        }
    }

    //----------------------------
    // ラウンド終了時のスキルエフェクトの片付け
    //----------------------------
    public void EndRound_SkillEffect_Cheat()
    {
        for (int i = 0; i < 4; i++)
        {
            if (DaifugoSceneController.Instance.m_Define.IsGameOver(i))
            {
                // 敗退してる
                continue;
            }

            // Players without an effect object return immediately from AnimOut because of its null
            // check.
            StartCoroutine(AnimOut(i));
        }
    }

    //-----------------------------
    // スキルを表示
    //-----------------------------
    private IEnumerator AnimIn(int a_GlobalID)
    {
        // エフェクトを作成
        if (m_SkillEffect[a_GlobalID] == null)
        {
            // Creates the effect on first use, so AnimIn can run before any other call.
            Create_SkillEffect(a_GlobalID);
        }

        // スキルを表示する
        m_SkillEffect[a_GlobalID].GetComponent<Animation>().Play("BingoSkillCheetIn");

        // Polls every 0.1 s until the clip stops, then adds a 0.5 s hold; the object stays alive
        // afterwards.
        while (m_SkillEffect[a_GlobalID].GetComponent<Animation>().IsPlaying("BingoSkillCheetIn"))
        {
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.5f);
    }

    //-----------------------------
    // スキルを削除
    //-----------------------------
    private IEnumerator AnimOut(int a_GlobalID)
    {
        if (m_SkillEffect[a_GlobalID] == null)
        {
            yield break;
        }

        // スキルを消す
        m_SkillEffect[a_GlobalID].GetComponent<Animation>().Play("BingoSkillCheetOut");

        while (m_SkillEffect[a_GlobalID].GetComponent<Animation>().IsPlaying("BingoSkillCheetOut"))
        {
            yield return new WaitForSeconds(0.1f);
        }

        // After the clip plus 0.1 s, the object is destroyed and the slot is nulled, so the next
        // AnimIn builds a fresh one.
        yield return new WaitForSeconds(0.1f);

        // 破棄する
        Destroy(m_SkillEffect[a_GlobalID]);
        m_SkillEffect[a_GlobalID] = null;
    }


    //-----------------------------
    // スキルを表示->消去（使用回数が無くなった、一位で上がったけど、X-Rayに引っかからなかった時用）
    //-----------------------------
    private IEnumerator AnimMiss(int a_GlobalID)
    {
        // With no effect object there is nothing to play.
        if (m_SkillEffect[a_GlobalID] == null)
        {
            yield break;
        }

        // スキルを表示して、消す演出
        m_SkillEffect[a_GlobalID].GetComponent<Animation>().Play("BingoSkillCheetMiss");

        while (m_SkillEffect[a_GlobalID].GetComponent<Animation>().IsPlaying("BingoSkillCheetMiss"))
        {
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.1f);

        // 破棄する
        Destroy(m_SkillEffect[a_GlobalID]);
        // Nulling the slot lets a later AnimIn create a new effect for this player.
        m_SkillEffect[a_GlobalID] = null;
    }
    

}
