/*
 * Shows one selectable number block, built on the base BingoBlockController's m_MainSprite and
 * m_Number. Init stores the index and preloads two digit sprites, and SetPosition records a home
 * position that Prepare later restores. Prepare hides the block at 3x scale; Show picks a sprite
 * for the number's range and tweens the block to full size and opacity. SelectAnim, UnselectAnim
 * and HideAnim are the exit animations. m_Trans is assigned only in SetPosition, so SetPosition
 * must run before Prepare, Show or any animation.
 */
using UnityEngine;
using Holoville.HOTween;

namespace Bingo
{
    public class BingoSelectionItemController : BingoBlockController
    {
        private Vector3 m_PositionBackup;
        private Transform m_Trans;

        public void Init(int a_SelectId, BingoSelectionController control)
        {
            Set_SelectId(a_SelectId);
            // Two digit sprites are created, and the loop below raises both to depth 63 so they
            // draw over lower-depth widgets.
            m_Number.Preload(2);
            m_MainSprite.MakePixelPerfect();
            for ( int i = 0; i < 2; i++ )
            {
                m_Number.Numbers[i].depth = 63;
            }
        }

        public void SetPosition(Vector3 position)
        {
            // Kept so that Prepare can undo SelectAnim's move to the origin.
            m_PositionBackup = position;
            m_Trans = transform;
            m_Trans.localPosition = position;
        }

        public void Prepare()
        {
            gameObject.SetActive(false);
            // 3x is the starting size that Show tweens back to 1x.
            m_Trans.localScale = Vector3.one * 3.0f;
            m_Trans.localPosition = m_PositionBackup;
            m_MainSprite.alpha = 1.0f;
            for ( int i = 0; i < m_Number.Numbers.Count; i++ )
            {
                m_Number.Numbers[i].alpha = 1.0f;
            }
        }

        public void Show(int value)
        {
            // Integer division gives the row of the value, which selects sprite a to e. For
            // example, if BINGO_COLUM is 15, value 20 gives 19 / 15 = 1, so circleblock_b. Because
            // C# truncates toward zero, value 0 gives -1 / 15 = 0, so circleblock_a. Rows above 4
            // keep the previous sprite.
            switch ((value - 1) / BingoQuizSceneController.Instance.m_RecvData.BINGO_COLUM)
            {
                case 0:
                    m_MainSprite.spriteName = "circleblock_a";
                    break;
                case 1:
                    m_MainSprite.spriteName = "circleblock_b";
                    break;
                case 2:
                    m_MainSprite.spriteName = "circleblock_c";
                    break;
                case 3:
                    m_MainSprite.spriteName = "circleblock_d";
                    break;
                case 4:
                    m_MainSprite.spriteName = "circleblock_e";
                    break;
                default:
                    break;
            }

            // Activated before tweening, because Prepare left it inactive.
            gameObject.SetActive(true);
            SetNumber(value);
            HOTween.To(m_Trans, 0.3f,
                new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
            HOTween.To(m_MainSprite, 0.3f,
                new TweenParms().Prop("alpha", 1));
            for ( int i = 0; i < m_Number.Numbers.Count; i++ )
            {
                HOTween.To(m_Number.Numbers[i], 0.3f,
                    new TweenParms().Prop("alpha", 1));
            }
        }

        public void SelectAnim()
        {
            // Moves the block to its parent's origin and, when the move finishes, plays the shine
            // clip; this needs an Animation component holding that clip.
            HOTween.To(m_Trans, 0.3f,
                new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutBack).OnComplete(ShowShine));
        }

        private void ShowShine()
        {
            gameObject.GetComponent<Animation>().Play("SelectionItemShine");
        }

        /// <summary>
        /// Empty overrides suppress the base class's button on/off animations for this block.
        /// </summary>
        protected override void ButtonOnAnime()
        {
        }

        protected override void ButtonOFFAnime()
        {
        }

        public void UnselectAnim()
        {
            HOTween.To(m_Trans, 0.3f,
                new TweenParms().Prop("localScale", Vector3.one * 2.0f));
            HOTween.To(m_MainSprite, 0.3f,
                new TweenParms().Prop("alpha", 0));
            for ( int i = 0; i < m_Number.Numbers.Count; i++ )
            {
                HOTween.To(m_Number.Numbers[i], 0.3f,
                    new TweenParms().Prop("alpha", 0));
            }
        }

        public void HideAnim()
        {
            // Deactivation waits for the main sprite's fade; the digit fades use the same 0.2 s,
            // so they end together.
            HOTween.To(m_MainSprite, 0.2f,
                new TweenParms().Prop("alpha", 0).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                }));
            var l_itemNumberSpriteList = m_Number.Numbers;
            foreach ( var itemNumberSprite in l_itemNumberSpriteList )
            {
                HOTween.To(itemNumberSprite, 0.2f,
                    new TweenParms().Prop("alpha", 0));
            }
        }
    }
}
