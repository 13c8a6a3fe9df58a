/*
 * Plays the ready-go animation before the main game. States are registered in Awake, so they exist
 * before any Start runs; Play enters PLAY, which shows the animation object, and AnimationComplete
 * returns to IDLE, hiding it, before telling GameRootController to enter its GAME state.
 */
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    /**
    * レディーゴーのコントローラー
    */
    public class ReadyGoController : SingletonMonoBehaviourFast<ReadyGoController>
    {

        /// <summary>
        /// キーを扱うステート
        /// </summary>
        private enum State : int
        {
            IDLE,
            PLAY
        }

        /// <summary>
        /// ステートマシーン
        /// </summary>
        private StateMachine<State> _stateMachine = new StateMachine<State>();

        [SerializeField]
        private GameObject _readyGoAnimationGameObject;

        protected override void Awake()
        {
            base.Awake();

            // ステートを追加
            _stateMachine.Add(State.IDLE, InitializeIdle);
            _stateMachine.Add(State.PLAY, InitializePlay);

            // 開始時のステートを設定
            _stateMachine.SetState(State.IDLE);
        }

        void Update()
        {
        }

        /// <summary>
        /// アニメーション終了時
        /// </summary>
        public void AnimationComplete()
        {
            // Returning to IDLE first hides the animation object before the main game starts and
            // leaves this controller ready for the next Play.
            _stateMachine.SetState(State.IDLE);
            GameRootController.Instance.OnChangeGame();
        }

        /// <summary>
        /// IDLE状態の初期化処理
        /// </summary>
        private void InitializeIdle()
        {
            _readyGoAnimationGameObject.SetActive(false);
        }

        /// <summary>
        /// PLAY状態の初期化処理
        /// </summary>
        private void InitializePlay()
        {
            _readyGoAnimationGameObject.SetActive(true);
        }

        /// <summary>
        /// レディーゴー開始
        /// </summary>
        public void Play(GameRootEventDto _gameRootEventDto)
        {
            // プレイ状態にセットする
            _stateMachine.SetState(State.PLAY);
        }
    }
}
