/*
 * Runs a three-choice number panel for the bingo minigame. Init spawns three item controllers from
 * the prefab, seeds them from BingoRuleController.Instance.Selections and hides them. The public
 * methods then animate one selection turn: IShowNewSelection resets the items and fades in the
 * background and turn display, ButtonEnable(true) reveals the numbers and enables buttons,
 * SelectNum waits for a choice, OnSelectItem animates the chosen item, and HideSelection resets
 * the panel. Turn ownership comes from BingoQuizSceneController.Instance.m_RecvData and the chosen
 * index from BingoRuleController.Instance.SelectId. Init must run before the other methods,
 * because it creates m_Items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Solnelix.MiniGames;
using System;

namespace Bingo
{
    public class BingoSelectionController : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_ItemPrefab;
        [SerializeField]
        private CurrentTurnDisplayController m_TurnDisplay;
        [SerializeField]
        private UISprite m_Background;
        [SerializeField]
        private UISprite m_OpponentCurtain;
        [SerializeField]
        private UISprite m_Curtain;
        [SerializeField]
        private BingoCharacterController m_CharaCtrl;

        private BingoSelectionItemController[] m_Items;

        /// <summary>
        /// Two slots indexed by VARSION (OLD, NOW); Init sets both to SATART.
        /// </summary>
        public ACTION[] m_Action { get; private set; }
        public enum ACTION
        {
            SATART,
            SETUP,          //自分の番が来た処理（問題数字表示）
            WAIT,           //相手を待つ状態の処理
            SELECT_WAIT,    //自分の番の選択状態
            SELECT,         //選択後の状態
        }

        /// <summary>
        /// Its values are used only as indices into m_Action.
        /// </summary>
        public enum VARSION
        {
            OLD,            //古い通知
            NOW,            //新しい　（省略可能）
        }


        public void Init()
        {
            m_Action = new ACTION[2];

            m_Action[(int)VARSION.OLD] = ACTION.SATART;
            m_Action[(int)VARSION.NOW] = ACTION.SATART;

            // The loop assumes Selections holds at least three entries. The x offset starts at
            // -150 and grows by 150, so the items sit at -150, 0 and 150 with y = -10.
            m_Items = new BingoSelectionItemController[3];
            m_Curtain.gameObject.SetActive(false);
            float p_dist = -150.0f;
            for ( int i = 0; i < 3; i++ )
            {
                GameObject obj = NGUITools.AddChild(this.gameObject, m_ItemPrefab);
                m_Items[i] = obj.GetComponent<BingoSelectionItemController>();
                m_Items[i].Init(i, this);
                m_Items[i].SetNumber(BingoRuleController.Instance.Selections[i]);
                m_Items[i].SetPosition(new Vector3(p_dist, -10, 0));
                p_dist += 150.0f;
                // Items start inactive; Prepare keeps them inactive and Show in ButtonEnable(true)
                // switches them on.
                m_Items[i].gameObject.SetActive(false);
            }
            // Background and opponent curtain start fully transparent so that BackgroundSetup and
            // IShowNewSelection can fade them in.
            m_Background.alpha = 0;
            m_OpponentCurtain.alpha = 0;
            m_TurnDisplay.Hide(true);
        }

        /* 背景の表示を行う */
        private void BackgroundSetup(UISprite a_obj)
        {
            // The sprite is squashed to half height and then tweened back to full scale with an
            // overshoot, while its alpha fades to 1. Both tweens run together for 0.2 s.
            Transform l_trans = a_obj.transform;
            l_trans.localScale = new Vector3(1.0f, 0.5f, 1.0f);
            HOTween.To(l_trans, 0.2f,
                new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
            HOTween.To(a_obj, 0.2f,
                new TweenParms().Prop("alpha", 1));
        }

        /* 10秒カウントダウンを更新 */
        public void UpdateSeconds(int a_seconds)
        {
            m_TurnDisplay.UpdateCountDownFromServer(a_seconds);
        }


        /* 問題表示 */
        public IEnumerator IShowNewSelection()
        {
            yield return new WaitForSeconds(0.1f);
            for ( int i = 0; i < 3; i++ )
            {
                // Prepare deactivates each item and sets its scale to 3x, so the later Show call
                // tweens it down to 1x.
                m_Items[i].Prepare();
            }
            BackgroundSetup(m_Background);

            m_TurnDisplay.SetTurn(BingoQuizSceneController.Instance.m_RecvData, Solnelix.SR.MinigameSelfSelect_BINGO);
            m_TurnDisplay.Show(true, false);
            // When it is not the local player's turn, the opponent curtain also pops in, but only
            // to half alpha, which dims the panel.
            if (!BingoQuizSceneController.Instance.m_RecvData.IsCurrentPlayersTurn)
            {
                Transform l_bg = m_OpponentCurtain.transform;
                l_bg.localScale = new Vector3(1, 0.5f, 1);
                HOTween.To(l_bg, 0.2f,
                    new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
                HOTween.To(m_OpponentCurtain, 0.2f,
                    new TweenParms().Prop("alpha", 0.5f));
            }
            // Waits out the 0.2 s tweens, so a caller yielding on this coroutine resumes after
            // they finish.
            yield return new WaitForSeconds(0.2f);
        }

        /* 自分の番となり、選択 */
        public IEnumerator SelectNum(BingoEventHandle a_EventHandle)
        {
            System.DateTime l_time = System.DateTime.Now;
            int l_TurnGlobalId = BingoRuleController.Instance.CurrentTurn;
            // Polls once per second and ends only when SelectId leaves -1, the value meaning no
            // choice yet; the loop has no timeout.
            while (true)
            {
                yield return new WaitForSeconds(1.0f);
                if ( BingoRuleController.Instance.SelectId != -1 )
                {
                    yield break;
                }
            }
        }

        /* 数字選択中 */
        public IEnumerator OnSelectItem()
        {
            // The curtain is reactivated here because HideSelection deactivates it.
            m_Curtain.gameObject.SetActive(true);
            HOTween.To(m_Curtain, 0.2f,
                new TweenParms().Prop("alpha", 0.5f));
            // The opponent curtain fades out whichever player's turn it was.
            HOTween.To(m_OpponentCurtain, 0.2f,
                new TweenParms().Prop("alpha", 0f));
            m_TurnDisplay.Hide(false);
            HOTween.To(m_Background, 0.2f,
                new TweenParms().Prop("alpha", 0));
            for ( int i = 0; i < 3; i++ )
            {
                // SelectId must be 0..2 here; any other value hides all three items, and the index
                // at the end of this method then throws.
                if (i != BingoRuleController.Instance.SelectId)
                m_Items[i].HideAnim();
            }
            // 0.3 s lets the 0.2 s hide tweens finish before the chosen item starts moving.
            yield return new WaitForSeconds(0.3f);
            m_Items[BingoRuleController.Instance.SelectId].SelectAnim();
        }

        /* 数字選択の完了 */
        public void HideSelection()
        {
            // Resets the same values Init set, but instantly with no tween.
            m_Background.alpha = 0;
            m_OpponentCurtain.alpha = 0;
            m_TurnDisplay.Hide(true);

            m_Curtain.alpha = 0;
            m_Curtain.gameObject.SetActive(false);
            // The chosen item grows to 2x and fades out.
            m_Items[BingoRuleController.Instance.SelectId].UnselectAnim();
        }

        /* ボタンはもう押しません */
        public IEnumerator ButtonEnable(bool l_flg)
        {
            // True reveals the numbers and, after 0.1 s, enables the buttons only on the current
            // player's turn. False disables all buttons, and the null check lets this branch run
            // before Init.
            if (l_flg == true)
            {
                for (int i = 0; i < 3; i++ )
                {
                    // Show reads Selections again, so numbers changed since Init are displayed
                    // here.
                    m_Items[i].Show(BingoRuleController.Instance.Selections[i]);
                }
                yield return new WaitForSeconds(0.1f);
                if (!BingoQuizSceneController.Instance.m_RecvData.IsCurrentPlayersTurn)
                {
                    for ( int i = 0; i < m_Items.Length; i++ )
                    {
                        m_Items[i].ButtonEnable(false);
                    }
                }
                else
                {
                    for ( int i = 0; i < m_Items.Length; i++ )
                    {
                        m_Items[i].ButtonEnable(true);
                    }
                }
            }
            else if (m_Items != null)
            {
                for ( int i = 0; i < m_Items.Length; i++ )
                {
                    m_Items[i].ButtonEnable(false);
                }
            }
        }
    }
}
