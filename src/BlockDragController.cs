using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// ブロックをなぞる操作：押したブロックから線を引き、離したときに MIN_CHAIN 個以上繋がっていれば消す。
    /// 消すと得点・コンボ・消した数を更新し、運で宝箱が出る。
    /// </summary>
    public class BlockDragController : SingletonMonoBehaviourFast<BlockDragController>
    {
        /// <summary>消せる最小の数</summary>
        public const int MIN_CHAIN = 2;

        /// <summary>チェインとして数える数</summary>
        public const int CHAIN_COUNT = 3;

        private enum State
        {
            IDLE,
            PLAY,
            PAUSE
        }

        private StateMachine<State> _stateMachine = new StateMachine<State>();
        private bool _dragging;

        protected override void Awake()
        {
            base.Awake();
            _stateMachine.Add(State.IDLE, EndLine);
            _stateMachine.Add(State.PLAY, null);
            _stateMachine.Add(State.PAUSE, EndLine);
            _stateMachine.SetState(State.IDLE);
        }

        void Update()
        {
            _stateMachine.Update();
        }

        public void Play(GameRootEventDto _gameRootEventDto)
        {
            _stateMachine.SetState(State.PLAY);
        }

        public void Pause(GameRootEventDto _gameRootEventDto)
        {
            _stateMachine.SetState(State.PAUSE);
        }

        public void Stop(GameRootEventDto _gameRootEventDto)
        {
            _stateMachine.SetState(State.IDLE);
        }

        private bool CanDrag(BaseBlockController block)
        {
            if (_stateMachine.GetStateKey() != State.PLAY || PlayerController.Instance.IsUseSkillEffect())
            {
                return false;
            }
            var normal = block as NormalBlockController;
            return normal == null || normal.GetStateKey() == NormalBlockController.State.PLAY;
        }

        /// <summary>ブロックを押した：線を引き始める</summary>
        public void BeginDrag(BaseBlockController block)
        {
            if (!CanDrag(block))
            {
                return;
            }
            BaseModel<DrawLineModel>.Instance.ClearLogic();
            _dragging = BaseModel<DrawLineModel>.Instance.Add(block.gameObject);
        }

        /// <summary>なぞってブロックに入った：線に加える</summary>
        public void Enter(BaseBlockController block)
        {
            if (_dragging && CanDrag(block))
            {
                BaseModel<DrawLineModel>.Instance.Add(block.gameObject);
            }
        }

        /// <summary>指を離した：繋がっていれば消す</summary>
        public void EndDrag()
        {
            if (!_dragging)
            {
                return;
            }
            _dragging = false;
            List<BaseBlockController> blocks = BaseModel<DrawLineModel>.Instance.Blocks.Select(b => b.BlockController).ToList();
            BaseModel<DrawLineModel>.Instance.ClearLogic();
            if (blocks.Count < MIN_CHAIN || _stateMachine.GetStateKey() != State.PLAY)
            {
                return;
            }
            DeleteBlocks(blocks);
        }

        private void DeleteBlocks(List<BaseBlockController> blocks)
        {
            var main = MainGameController.Instance;
            for (int i = 0; i < blocks.Count; i++)
            {
                blocks[i].DeleteBlockDeath(blocks[i].BlockId == BaseBlockController.RAINBOW_BLOCK_ID ? 2 : 1, i * 0.05f);
            }
            main.TotalBlockClearNumber += blocks.Count;
            main.SetMaxChainCount(blocks.Count);

            var outParam = YokaiSweeperController.Instance.yokaiSweeperOutParam;
            outParam.deleteYokaiCount += blocks.Count;
            outParam.AddDeleteBlocks(blocks, blocks.Count >= CHAIN_COUNT);

            ComboController.Instance.AddCombo();
            ScoreModel.AdditionalDeadLineScore(blocks, 1f);
            SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");

            // 運が良いほど、多く繋げるほど宝箱が出やすい
            float treasureRate = main.BaseLuck / 100f * 0.1f * (blocks.Count - 1);
            if (UnityEngine.Random.value < treasureRate)
            {
                Transform last = blocks[blocks.Count - 1].transform;
                PlayerController.Instance.PopTreasure(last.position, last);
                main.TreasureBoxCount++;
            }
        }

        private void EndLine()
        {
            _dragging = false;
            BaseModel<DrawLineModel>.Instance.ClearLogic();
        }
    }
}
