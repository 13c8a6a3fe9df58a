/*
 * Shows the game-over or time-up presentation. Start registers three states and enters IDLE, which
 * hides both animation objects; Play stops block spawning and picks GAMEOVER or TIMEUP from the
 * event's gameOverFlag, and each state's entry stops spawning again and activates its animation.
 * When the animation reports completion, AnimationComplete hands control to
 * GameRootController.OnChangeResult. Play relies on Start having already registered the states.
 */
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    /**
    * ゲームオーバーコントローラー
    */
    public class GameOverController : SingletonMonoBehaviourFast<GameOverController>
    {
        /// <summary>
        /// キーを扱うステート
        /// </summary>
        private enum State : int
        {
            IDLE,
            GAMEOVER,
            TIMEUP
        }

        /// <summary>
        /// ステートマシーン
        /// </summary>
        private StateMachine<State> _stateMachine = new StateMachine<State>();

        [SerializeField]
        private GameObject _gameOverAnimationGameObject;

        [SerializeField]
        private GameObject _timeUpAnimationGameObject;

        [SerializeField]
        private GameObject _gomibakoAnimationGameObject;

        private Animator _gomibakoAnimation;


        void Start()
        {
            // ステートを追加
            _stateMachine.Add(State.IDLE, InitializeIdle);
            _stateMachine.Add(State.GAMEOVER, InitializeGameOver);
            _stateMachine.Add(State.TIMEUP, InitializeTimeUp);
            // 開始時のステートを設定
            _stateMachine.SetState(State.IDLE);

            // Cached after entering IDLE, which does not use it; the GAMEOVER entry needs it to
            // fire the trigger.
            _gomibakoAnimation = _gomibakoAnimationGameObject.GetComponent<Animator>();
        }

        void Update()
        {
        }

        /// <summary>
        /// アニメーション終了時
        /// </summary>
        public void AnimationComplete()
        {
            GameRootController.Instance.OnChangeResult();
        }
        /// <summary>
        /// IDLE状態の初期化処理
        /// </summary>
        private void InitializeIdle()
        {
            _gameOverAnimationGameObject.SetActive(false);
            _timeUpAnimationGameObject.SetActive(false);
        }
        /// <summary>
        /// GAMEOVER状態の初期化処理
        /// </summary>
        private void InitializeGameOver()
        {
            PopBlockController.Instance.Stop(new GameRootEventDto());

            _gameOverAnimationGameObject.SetActive(true);
            // Fires the IsPlay trigger on the gomibako object's Animator together with the
            // game-over animation; the TIMEUP entry does not.
            _gomibakoAnimation.SetTrigger("IsPlay");
        }

        /// <summary>
        /// TIMEUP状態の初期化処理
        /// </summary>
        private void InitializeTimeUp()
        {
            PopBlockController.Instance.Stop(new GameRootEventDto());

            _timeUpAnimationGameObject.SetActive(true);
        }

        /// <summary>
        /// ゲームオーバー開始
        /// </summary>
        public void Play(GameRootEventDto _gameRootEventDto)
        {
            //念の為、ブロック生成を止める
            PopBlockController.Instance.Stop(new GameRootEventDto());

            // GameRootController sets this flag true when entering its GAMEOVER state and false
            // when entering TIMEUP.
            if (_gameRootEventDto.gameOverFlag)
            {
                _stateMachine.SetState(State.GAMEOVER);
            }
            else
            {
                _stateMachine.SetState(State.TIMEUP);
            }
        }
    }
}
