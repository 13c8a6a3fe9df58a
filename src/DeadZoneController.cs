using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// デッドライン：積もったブロックがラインを越えたまま LIMIT_TIME 秒たつとゲームオーバー
    /// </summary>
    public class DeadZoneController : SingletonMonoBehaviourFast<DeadZoneController>
    {
        private const float LIMIT_TIME = 3f;

        private enum State
        {
            IDLE,
            PLAY
        }

        [SerializeField]
        private GameObject _deadLine;

        [SerializeField]
        private GameObject _warning;

        private StateMachine<State> _stateMachine = new StateMachine<State>();
        private float _overTime;

        protected override void Awake()
        {
            base.Awake();
            _stateMachine.Add(State.IDLE, InitializeIdle);
            _stateMachine.Add(State.PLAY, InitializeIdle, UpdatePlay);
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

        public void Stop(GameRootEventDto _gameRootEventDto)
        {
            _stateMachine.SetState(State.IDLE);
        }

        private void InitializeIdle()
        {
            _overTime = 0f;
            _warning.SetActive(false);
        }

        private void UpdatePlay()
        {
            if (!IsOverLine())
            {
                InitializeIdle();
                return;
            }
            _warning.SetActive(true);
            _overTime += Time.deltaTime;
            if (_overTime >= LIMIT_TIME)
            {
                _stateMachine.SetState(State.IDLE);
                GameRootController.Instance.OnChangeGameOver();
            }
        }

        /// <summary>積もったブロックがラインを越えているか</summary>
        public bool IsOverLine()
        {
            float lineY = _deadLine.transform.position.y;
            foreach (var block in PopBlockController.Instance.GetComponentsInChildren<NormalBlockController>())
            {
                if (!block.IsDead && block.GetStateKey() == NormalBlockController.State.PLAY && block.GetComponent<Rigidbody2D>().IsSleeping() && block.transform.position.y > lineY)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
