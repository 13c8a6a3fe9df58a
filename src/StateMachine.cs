using System;
using System.Collections.Generic;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// キーごとに 初期化・更新・終了 の処理を持つステートマシーン
    /// </summary>
    public class StateMachine<TKey>
    {
        private class State
        {
            public Action init;
            public Action update;
            public Action end;
        }

        private Dictionary<TKey, State> _states = new Dictionary<TKey, State>();

        private State _state;

        private TKey _stateKey;

        public void Add(TKey key, Action init, Action update = null, Action end = null)
        {
            _states[key] = new State { init = init, update = update, end = end };
        }

        /// <summary>
        /// 前のステートを終了し、新しいステートを初期化する
        /// </summary>
        public void SetState(TKey key)
        {
            if (_state != null && _state.end != null)
            {
                _state.end();
            }
            _stateKey = key;
            _state = _states[key];
            if (_state.init != null)
            {
                _state.init();
            }
        }

        public void Update()
        {
            if (_state != null && _state.update != null)
            {
                _state.update();
            }
        }

        public TKey GetStateKey()
        {
            return _stateKey;
        }
    }
}
