/*
 * Drives the round from start to finish through one state machine and three events. Initialize
 * must run once before anything else: it wires ReadyGoController into the ready event, the
 * spawner, main game, drag, player and dead-zone controllers into the main-game event, and their
 * stop handlers plus GameOverController.Play into the game-over event, then registers the states
 * and enters IDLE. Play moves to READY, ReadyGoController reports back through OnChangeGame to
 * reach GAME, and OnChangeGameOver or OnChangeTimeUp ends the round. Update advances the state
 * machine every frame.
 */
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    public class GameRootController : SingletonMonoBehaviourFast<GameRootController>
    {
        public enum State
        {
            IDLE,
            GAME,
            READY,
            GAMEOVER,
            TIMEUP
        }

        /// <summary>
        /// ステートマシーン
        /// </summary>
        private StateMachine<State> _stateMachine = new StateMachine<State>();

        /// <summary>
        /// Readyゲームが起動したときのイベント
        /// </summary>
        private GameRootUnityEvent _readyGoUnityEvent = new GameRootUnityEvent();

        /// <summary>
        /// メインゲームが起動したときのイベント
        /// </summary>
        private GameRootUnityEvent _mainGameUnityEvent = new GameRootUnityEvent();

        /// <summary>
        /// ゲームオーバーが起動したときのイベント
        /// </summary>
        private GameRootUnityEvent _gameOverUnityEvent = new GameRootUnityEvent();

        [SerializeField] 
        private YokaiSweeperController _yokaiSweeperController;

        /// <summary>
        /// Starts at 1; GetBlockUniqueNumber hands out 1, 2, 3 and so on, never repeating within
        /// this instance.
        /// </summary>
        private int _blockUniqueNumber = 1;

        protected override void Awake()
        {
            base.Awake();
        }

        void Start()
        {
        }

        /// <summary>
        /// The listener targets are singleton instances read at this point, so those controllers
        /// must already exist when this runs.
        /// </summary>
        public void Initialize()
        {

            // メインゲームが起動したときのイベントへ起動処理を追加
            _readyGoUnityEvent.AddListener(ReadyGoController.Instance.Play);
            _mainGameUnityEvent.AddListener(PopBlockController.Instance.Play);
            _mainGameUnityEvent.AddListener(MainGameController.Instance.Play);
            _mainGameUnityEvent.AddListener(BlockDragController.Instance.Play);
            _mainGameUnityEvent.AddListener(PlayerController.Instance.Play);
            _mainGameUnityEvent.AddListener(DeadZoneController.Instance.Play);

            _gameOverUnityEvent.AddListener(PopBlockController.Instance.Stop);
            _gameOverUnityEvent.AddListener(MainGameController.Instance.Stop);
            _gameOverUnityEvent.AddListener(BlockDragController.Instance.Stop);
            _gameOverUnityEvent.AddListener(PlayerController.Instance.Stop);
            _gameOverUnityEvent.AddListener(DeadZoneController.Instance.Stop);
            _gameOverUnityEvent.AddListener(GameOverController.Instance.Play);

            // ステートを追加
            _stateMachine.Add(State.IDLE, InitializeIdle);
            // GAME has no per-frame callback; ResultGame is passed as its fourth argument.
            _stateMachine.Add(State.GAME, InitializeGame, null, ResultGame);
            _stateMachine.Add(State.READY, InitializeReady);
            _stateMachine.Add(State.GAMEOVER, InitializeGameOver);
            _stateMachine.Add(State.TIMEUP, InitializeTimeUp);

            // 開始時のステートを設定
            _stateMachine.SetState(State.IDLE);

        }

        void Update()
        {
            // ステートを更新
            _stateMachine.Update();
        }

        /// <summary>
        /// IDLE状態の初期化処理
        /// </summary>
        private void InitializeIdle()
        {

        }

        /// <summary>
        /// GAME状態の初期化処理
        /// </summary>
        private void InitializeGame()
        {

            // Starts every main-game subsystem with a fresh GameRootEventDto whose fields are left
            // unset.
            _mainGameUnityEvent.Invoke(new GameRootEventDto());
        }
        /// <summary>
        /// Ready状態の初期化処理
        /// </summary>
        private void InitializeReady()
        {
            // The mini-game HUD is shown before the ready-go animation starts.
            _yokaiSweeperController.MiniGameHudShow();
            _readyGoUnityEvent.Invoke(new GameRootEventDto());
        }
        /// <summary>
        /// Stops spawning, clears the line-drawing model, records the maximum combo and plays the
        /// time-over sound through PlaySERetain.
        /// </summary>
        private void ResultGame()
        {
            PopBlockController.Instance.Stop(new GameRootEventDto());
            BaseModel<DrawLineModel>.Instance.ClearLogic();
            ComboController.Instance.SetMaxCombo();
            SoundManager.Instance.PlaySERetain("Sound/SE/se_timeOver", 1.0f, false);
        }

        private void InitializeGameOver()
        {
            PopBlockController.Instance.Stop(new GameRootEventDto());

            // A true gameOverFlag makes GameOverController show the game-over animation;
            // InitializeTimeUp sends false for the time-up one, and both paths then notify the
            // sweeper controller through OnChangeResult.
            GameRootEventDto gameRootEventDto = new GameRootEventDto();
            gameRootEventDto.gameOverFlag = true;
            _gameOverUnityEvent.Invoke(gameRootEventDto);

            _yokaiSweeperController.OnChangeResult();
        }
        private void InitializeTimeUp()
        {
            PopBlockController.Instance.Stop(new GameRootEventDto());

            GameRootEventDto gameRootEventDto = new GameRootEventDto();
            gameRootEventDto.gameOverFlag = false;
            _gameOverUnityEvent.Invoke(gameRootEventDto);

            _yokaiSweeperController.OnChangeResult();
        }



        /// <summary>
        /// ゲームスタート
        /// </summary>
        public void Play(GameRootEventDto gameRootEventDto)
        {
            // レディー状態にセットする
            _stateMachine.SetState(State.READY);
        }

        /// <summary>
        /// ゲーム開始
        /// </summary>
        public void OnChangeGame()
        {
            // Called by ReadyGoController once the ready-go animation finishes; entering GAME
            // fires the main-game event.
            _stateMachine.SetState(State.GAME);
        }

        /// <summary>
        /// ゲームオーバー
        /// </summary>
        public void OnChangeGameOver()
        {
            _stateMachine.SetState(State.GAMEOVER);
        }

        /// <summary>
        /// ゲームタイムアップ
        /// </summary>
        public void OnChangeTimeUp()
        {
            _stateMachine.SetState(State.TIMEUP);
        }

        public void OnChangeResult()
        {
        }

        /// <summary>
        /// ブロックユニークNoの取得
        /// </summary>
        /// <returns></returns>
        public int GetBlockUniqueNumber()
        {
            // Post-increment returns the current value and then advances it, so the first call
            // returns 1.
            return _blockUniqueNumber++;
        }

        /// <summary>
        /// 現在のステートキーを取得
        /// </summary>
        /// <returns></returns>
        public State GetActiveStateKey()
        {
            return _stateMachine.GetStateKey();
        }
    }
}
