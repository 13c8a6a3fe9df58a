/*
 * Spawns blocks from a reusable pool and moves them while in its PLAY state. Entering PLAY resets
 * the spawn timer and instantiates a batch of pooled blocks; each UpdatePlay then moves every
 * pooled block and, when the elapsed time reaches the current interval, activates an unused block
 * or grows the pool by one. The interval comes from BlockModel.GetRespownData and is refreshed
 * whenever MainGameController's total cleared-block count changes between spawns. PAUSE and IDLE
 * have no update, so movement and spawning halt while blocks keep their positions, and
 * PoolBlockDestroy hands a block back by pool id.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Com.Soft.Samurai.Oosouji
{
    public class PopBlockController : SingletonMonoBehaviourFast<PopBlockController>
    {
        /// <summary>
        /// キーを扱うステート
        /// </summary>
        private enum State : int
        {
            IDLE,
            PLAY,
            PAUSE
        }

        /// <summary>
        /// ステートマシーン
        /// </summary>
        private StateMachine<State> _stateMachine = new StateMachine<State>();

        private bool _initFlag;
        /// <summary>
        /// Seconds since the last spawn, compared against _maxValue, the current spawn interval in
        /// seconds.
        /// </summary>
        private float _interValue;
        private float _maxValue;

        [SerializeField]
        private GameObject _normalBlock;

        [SerializeField]
        private GameObject _blockMoveStartPoint;

        [SerializeField]
        private GameObject _blockFallPoint;

        /// <summary>
        /// Cleared-block count seen at the previous spawn; it is not reset when PLAY is entered
        /// again.
        /// </summary>
        private int _beforeTotalBlockNumber;


        /// <summary>
        /// ブロックのユニークNO.
        /// </summary>
        private int _popBlockUniqueNumber = 1;

        /// <summary>
        /// 初期生成数のブロック
        /// </summary>
        private int _initPoolBlockCount = 10;

        /// <summary>
        /// 予備プールブロックリスト
        /// </summary>
        private List<PoolBlockDto> _poolBlockDtoList = new List<PoolBlockDto>();

        void Start()
        {
            // ステートを追加
            _stateMachine.Add(State.IDLE, InitializeIdle);
            _stateMachine.Add(State.PLAY, InitializePlay, UpdatePlay);
            _stateMachine.Add(State.PAUSE, InitializePause);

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
        /// 開始状態の初期化処理
        /// </summary>
        private void InitializePlay()
        {
            _interValue = 0f;
            // With _maxValue at 0 the first UpdatePlay spawns right away and then loads the real
            // interval.
            _maxValue = 0f;
            _initFlag = false;
            // Each entry into PLAY adds another _initPoolBlockCount blocks to the list; slots from
            // earlier entries stay in it.
            InitPoolBlock();
        }

        /// <summary>
        /// ポーズ状態の初期化処理
        /// </summary>
        private void InitializePause()
        {
        }


        public GameObject NormalBlock
        {
            get{return _normalBlock;}
        }

        public GameObject BlockMoveStartPoint
        {
            get { return _blockMoveStartPoint; }
        }

        /// <summary>
        /// ブロックを移動する
        /// </summary>
        private void BlockMove()
        {
            foreach (PoolBlockDto poolBlockDto in _poolBlockDtoList)
            {
                poolBlockDto.Move();
            }

        }

        /// <summary>
        /// プレイ状態の更新処理
        /// </summary>
        private void UpdatePlay()
        {
            BlockMove();
            _interValue += Time.deltaTime;
            // Example: with an interval of 2 seconds a spawn happens on the first frame where the
            // accumulated time reaches 2; the timer then restarts at 0, so any overshoot is
            // dropped.
            if(_interValue >= _maxValue)
            {
                PopBlock();
                //初回起動時のみ実行
                if(!_initFlag)
                {
                    // Reads the interval for the current cleared count and difficulty; once the
                    // count is past every threshold, GetRespownData supplies the row with the
                    // shortest time for that difficulty.
                    var masterPopBlockDto = BlockModel.GetRespownData(MainGameController.Instance.TotalBlockClearNumber, MainGameController.Instance.DifficultyId);
                    float popBlockTime = masterPopBlockDto.popBlockTime;
                    _maxValue = popBlockTime;
                    _initFlag = true;
                }

                //ブロック削除数によってブロック生成間隔を変更する
                if(_beforeTotalBlockNumber != MainGameController.Instance.TotalBlockClearNumber)
                {
                    // The new interval applies from the next spawn, since the timer is reset just
                    // below.
                    var masterPopBlockDto = BlockModel.GetRespownData(MainGameController.Instance.TotalBlockClearNumber, MainGameController.Instance.DifficultyId);
                    float popBlockTime = masterPopBlockDto.popBlockTime;
                    _maxValue = popBlockTime;
                }
                _beforeTotalBlockNumber = MainGameController.Instance.TotalBlockClearNumber;
                _interValue = 0f;
            }

        }

        /// <summary>
        /// ブロックユニークNOを取得
        /// </summary>
        /// <returns></returns>
        public int GetPopBlockUniqueNumber()
        {
            return _popBlockUniqueNumber++;
        }

        /// <summary>
        /// ブロックのプールを作成
        /// </summary>
        private void InitPoolBlock()
        {
            for(var i = 0; i < _initPoolBlockCount; i++){
                GameObject go = (GameObject)Instantiate(
                    _normalBlock,
                    _blockMoveStartPoint.transform.localPosition,
                    Quaternion.identity
                );
                // With worldPositionStays false, the position passed to Instantiate becomes the
                // block's local position under this controller, matching the start point's local
                // coordinates.
                go.transform.SetParent(this.transform, false);
                PoolBlockDto pbDto = new PoolBlockDto();
                // Pool ids come from a counter starting at 1, so each slot gets a distinct id for
                // the life of this controller.
                pbDto.Initialize(go, GetPopBlockUniqueNumber());
                _poolBlockDtoList.Add(pbDto);
            }
        }

        /// <summary>
        /// ブロック生成
        /// </summary>
        private void PopBlock()
        {
            //使われていないブロックを返す
            foreach (PoolBlockDto poolBlockDto in _poolBlockDtoList)
            {
                // Reuses the first free slot in list order; the method returns as soon as one is
                // popped.
                if(!poolBlockDto.useFlag){
                    poolBlockDto.Pop();
                    return;
                }
            }

            //プールの数が足りない場合はプールを追加して生成する
            GameObject go = (GameObject)Instantiate(
                _normalBlock,
                _blockMoveStartPoint.transform.localPosition,
                Quaternion.identity
            );
            go.transform.SetParent(this.transform, false);

            PoolBlockDto pbDto = new PoolBlockDto();
            pbDto.Initialize(go, GetPopBlockUniqueNumber());
            _poolBlockDtoList.Add(pbDto);
            pbDto.Pop();

        }

        /// <summary>
        /// プールの中から削除対象のブロックを非アクティブにする
        /// </summary>
        /// <param name="poolId"></param>
        public void PoolBlockDestroy(int poolId)
        {
            foreach (PoolBlockDto poolBlockDto in _poolBlockDtoList)
            {
                // Only the first slot with that id is freed; an unknown id leaves the pool
                // unchanged.
                if(poolId == poolBlockDto.poolId)
                {
                    poolBlockDto.NotUseBlock();
                    return;
                }
            }
        }

        /// <summary>
        /// ブロックプレイ
        /// </summary>
        public void Play(GameRootEventDto _gameRootEventDto)
        {
            // プレイ状態にセットする
            _stateMachine.SetState(State.PLAY);
        }

        /// <summary>
        /// ブロックポーズ
        /// </summary>
        public void Pause(GameRootEventDto _gameRootEventDto)
        {
            // ポーズ状態にセットする
            _stateMachine.SetState(State.PAUSE);
        }

        /// <summary>
        /// ブロックストップ
        /// </summary>
        public void Stop(GameRootEventDto _gameRootEventDto)
        {
            // IDLE状態にセットする
            _stateMachine.SetState(State.IDLE);
        }

        /// <summary>
        /// Same as Play but callable without an event object.
        /// </summary>
        public void ChangePlay()
        {
            _stateMachine.SetState(State.PLAY);
        }


        /// <summary>
        /// World x of the fall point, which PoolBlockDto.Move compares with each block's world x.
        /// </summary>
        public float GetFallPointXposition()
        {
            return _blockFallPoint.transform.position.x;
        }
    }
}
