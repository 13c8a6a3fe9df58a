using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// プールされる通常の妖怪ブロック。
    /// 出現（MOVE：PoolBlockDtoがゴミ箱の落下点まで運ぶ）→ 落下して積もる（PLAY：Rigidbody2D が落とす）→ 消去でプールへ戻る。
    /// </summary>
    public class NormalBlockController : BaseBlockController
    {
        public enum State
        {
            IDLE,
            MOVE,
            PLAY
        }

        private StateMachine<State> _stateMachine = new StateMachine<State>();

        /// <summary>プールのID</summary>
        [HideInInspector]
        public int poolId;

        /// <summary>落下点の手前でアバターが押し出したか</summary>
        [HideInInspector]
        public bool AttackFlag;

        void Awake()
        {
            _stateMachine.Add(State.IDLE, null);
            _stateMachine.Add(State.MOVE, InitializeMove);
            _stateMachine.Add(State.PLAY, InitializePlay);
            _stateMachine.SetState(State.IDLE);
        }

        void Update()
        {
            _stateMachine.Update();
        }

        /// <summary>出現：出現率で種類を決め、出現位置から運ばれ始める</summary>
        public void OnChangeMove()
        {
            _stateMachine.SetState(State.MOVE);
        }

        private void InitializeMove()
        {
            PopBlockDto popBlockDto = MainGameController.Instance.GetPopBlockDto();
            foreach (var pair in MainGameController.Instance.FixedBlockSpriteList)
            {
                if (pair.Value == popBlockDto)
                {
                    SetBlock(pair.Key, popBlockDto);
                    break;
                }
            }
            AttackFlag = false;
            GetComponent<Rigidbody2D>().isKinematic = true;
            transform.localPosition = PopBlockController.Instance.BlockMoveStartPoint.transform.localPosition;
        }

        private void InitializePlay()
        {
            GetComponent<Rigidbody2D>().isKinematic = false;
        }

        /// <summary>落下点に着いた：ゴミ箱へ落ちてなぞれるようになる</summary>
        public void OnChangePlay()
        {
            _stateMachine.SetState(State.PLAY);
        }

        public State GetStateKey()
        {
            return _stateMachine.GetStateKey();
        }

        protected override void Death()
        {
            PlayerController.Instance.ExplosionPlay(_explosionType, transform.position);
            _stateMachine.SetState(State.IDLE);
            PopBlockController.Instance.PoolBlockDestroy(poolId);
        }
    }
}
