/*
 * Drives one cell of a bingo board. Init sets its sprite, depth and number visibility.
 * Set_SelectId then decides whether the cell can be tapped, and plays a pulsing mark animation
 * while it is selectable. A tap reaches OnClick through the collider, which sends the stored
 * select id for the local player to the scene controller and turns off scene input. ShowMarkAnim
 * is a coroutine that plays two clips back to back. ShowWhenBegin, Close and BingoMark each start
 * a single clip on the shared Animation component.
 */
namespace Bingo
{
    using Holoville.HOTween;
    using Holoville.HOTween.Core;
    using System;
    using System.Collections;
    using UnityEngine;

    public class BingoBlockController:  MonoBehaviour
    {
        [SerializeField]
        protected UISprite m_MainSprite;
        [SerializeField]
        protected NumberDisplayController m_Number;
        [SerializeField]
		protected BoxCollider m_BoxCollider;
        /// <summary>
        /// m_SelectId is -1 after Init and negative whenever the cell cannot be chosen; m_LocalId
        /// only decides whether the number starts visible.
        /// </summary>
        private int m_SelectId, m_LocalId;
        [SerializeField]
        protected UISprite m_Mark;

        public BlockType Type { get; protected set; }

        public int Num()
        {
            return this.m_Number.CurrentValue;
        }

        public void ShowNumber(bool a_flg)
        {
            this.m_Number.gameObject.SetActive(a_flg);
        }

		public void ButtonEnable(bool isEnable)
		{
			if (m_BoxCollider != null) {
				m_BoxCollider.enabled = isEnable;
			}
		}

        public void SetNumber(int number)
        {
            this.m_Number.StaticSet(number);
        }

        public void Set_SelectId(int a_SelectId)
        {
            // A non-negative id makes the cell selectable; the collider is switched on only during
            // the local player's turn, but the mark animation plays for every player.
            if (a_SelectId >= 0)
            {
                if (BingoQuizSceneController.Instance.m_RecvData.IsCurrentPlayersTurn)
                {
                    ButtonEnable(true);
                }
                ButtonOnAnime();
            }
            else
            {
            	ButtonEnable(false);
                // m_SelectId still holds the previous id here, so the stop animation plays only
                // when leaving a selectable id; going from -1 to -1 skips it.
                if (m_SelectId != -1)
                {
                    ButtonOFFAnime();
                }
            }


            m_SelectId = a_SelectId;
        }
		
		protected virtual void ButtonOnAnime()
		{
            GetComponent<Animation>().Play("BlockNumberMark");
		}
		
		protected virtual void ButtonOFFAnime()
		{
            GetComponent<Animation>().Stop();
            GetComponent<Animation>().Play("BlockNumberMarkStop");
		}

        public void Init(int a_LocalId, BlockType type, int depth)
		{
            // Starting at -1 means a first negative Set_SelectId on a fresh cell does not trigger
            // ButtonOFFAnime.
            m_SelectId = -1;
            m_LocalId = a_LocalId;

			
			m_MainSprite.depth = depth;

            switch (type)
            {
                case BlockType.A:
                    this.m_MainSprite.spriteName = "block_a";
                    break;

                case BlockType.B:
                    this.m_MainSprite.spriteName = "block_b";
                    break;

                case BlockType.C:
                    this.m_MainSprite.spriteName = "block_c";
                    break;

                case BlockType.D:
                    this.m_MainSprite.spriteName = "block_d";
                    break;

                case BlockType.E:
                    this.m_MainSprite.spriteName = "block_e";
                    break;
            };
			// Only the cell with local id 0 starts with its number shown; every other cell hides
			// it.
			if(m_LocalId != 0)
			{
				this.ShowNumber(false);
			}
			else
			{
				this.ShowNumber(true);
			}
			m_Number.Preload(2);
			
			m_MainSprite.MakePixelPerfect();

            // Cells start untappable until Set_SelectId enables them on the local player's turn.
            this.ButtonEnable (false);



        }

        public void ShowWhenBegin()
        {
           GetComponent<Animation>().Play("BlockIn");
        }

        public void Close()
        {
           GetComponent<Animation>().Play("BlockReset");
        }

        public void BingoMark()
        {
           GetComponent<Animation>().Play("BingoBlock");
        }

        public IEnumerator ShowMarkAnim()
        {
            if(SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_bingo_card_on");
            }

            // Picks the soldier icon from the turn index plus one, formatted to two digits: turn 0
            // gives icon_soldier_01 and turn 3 gives icon_soldier_04.
            m_Mark.spriteName = "icon_soldier_" + (BingoRuleController.Instance.CurrentTurn + 1).ToString("00");

            GetComponent<Animation>().Play("SelectionBlockShine");
            // Polls once per frame so the mark clip starts only after the shine clip has finished.
            while(GetComponent<Animation>().IsPlaying("SelectionBlockShine")) { yield return 0; }
            
            GetComponent<Animation>().Play("MyBoardMarkAnim");
            while(GetComponent<Animation>().IsPlaying("MyBoardMarkAnim")) { yield return 0; }
        }

        protected void OnPress(bool isPress)
        {
            // Darkens the sprite to grey while held and tweens back to white on release, over 0.2
            // seconds either way.
            Color c = isPress ? Color.grey : Color.white; 
            HOTween.To(m_MainSprite, 0.2f, new TweenParms().Prop("color", c));
        }

        protected void OnClick()
        {
            // The tap is ignored when the cell is not selectable or a network exchange is already
            // in progress.
            if(m_SelectId < 0) return;
            if(BingoQuizSceneController.Instance.m_Define.Get_NowCommunication()) return;
            BingoQuizSceneController.Instance.Send_NetSelectNum(BingoQuizSceneController.Instance.m_Define.MyGlobalId, this.m_SelectId);
            // Scene-wide input is turned off right after sending, so no further selection can be
            // tapped until something re-enables it.
            BingoQuizSceneController.Instance.ButtonEnable(false);
            if(SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySE("Sound/SE/se_bingo_ball_ok");
            }
        }
    }
}
