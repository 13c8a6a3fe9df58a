using UnityEngine;

namespace Com.Soft.Samurai.Oosouji
{
    /// <summary>
    /// コンボ：前に消してから ComboModel の間隔内に消すと続き、間隔を過ぎると切れる
    /// </summary>
    public class ComboController : SingletonMonoBehaviourFast<ComboController>
    {
        [SerializeField]
        private UILabel _comboLabel;

        private float _elapsed;

        void Update()
        {
            var main = MainGameController.Instance;
            if (main.Combo == 0)
            {
                return;
            }
            _elapsed += Time.deltaTime;
            if (_elapsed > ComboModel.GetActiveMaxInterVal(main.Combo))
            {
                SetMaxCombo();
                main.Combo = 0;
                _comboLabel.text = string.Empty;
            }
        }

        /// <summary>消した：間隔内ならコンボを続け、そうでなければ1から</summary>
        public void AddCombo()
        {
            var main = MainGameController.Instance;
            if (main.Combo > 0 && _elapsed <= ComboModel.GetActiveMaxInterVal(main.Combo))
            {
                main.Combo++;
            }
            else
            {
                main.Combo = 1;
            }
            _elapsed = 0f;
            SetMaxCombo();
            _comboLabel.text = main.Combo > 1 ? main.Combo + " COMBO" : string.Empty;
        }

        /// <summary>最大コンボを更新する</summary>
        public void SetMaxCombo()
        {
            var main = MainGameController.Instance;
            if (main.Combo > main.MaxCombo)
            {
                main.MaxCombo = main.Combo;
            }
        }
    }
}
