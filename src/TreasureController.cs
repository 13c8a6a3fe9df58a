/*
 * Animates a treasure pickup flying to the player's treasure end point. The object starts in
 * APPEARANCE, whose entry does nothing; AnimationComplete switches to PLAY, whose entry plays a
 * sound and launches three iTween animations at once: a path move, a shrink and an alpha fade.
 * When the path move completes, the object destroys itself.
 */
using UnityEngine;
using System;

namespace Com.Soft.Samurai.Oosouji
{
    public class TreasureController : MonoBehaviour
    {

        /// <summary>
        /// キーを扱うステート
        /// </summary>
        private enum State : int
        {
            IDLE,

            APPEARANCE,

            PLAY
        }

        /// <summary>
        /// ステートマシーン
        /// </summary>
        private StateMachine<State> _stateMachine = new StateMachine<State>();
        [SerializeField]
        private ParticleSystem _ptc;

        [SerializeField]
        private UISprite _sprite;


        void Start()
        {
            // ステートを追加
            _stateMachine.Add(State.IDLE, InitializeIdle);
            _stateMachine.Add(State.APPEARANCE, InitializeAppearance);
            _stateMachine.Add(State.PLAY, InitializePlay, UpdatePlay);

            // 開始時のステートを設定
            _stateMachine.SetState(State.APPEARANCE);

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
        /// 登場状態の初期化処理
        /// </summary>
        private void InitializeAppearance()
        {
        }

        /// <summary>
        /// プレイ状態の初期化処理
        /// </summary>
        private void InitializePlay()
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_treasureGet", 1.0f, false);

            // A three-point path: the current position, then a midpoint at the end point's x and z
            // and this object's own y, with x and y each shifted by a random amount between -0.5
            // and 0.5, then the end point itself.
            Vector3[] arr = new Vector3[3];
            arr[0] = this.transform.position;
            arr[1] = new Vector3(
                PlayerController.Instance.TreasureEndPoint.transform.position.x + UnityEngine.Random.Range(-0.5f, 0.5f),
                this.transform.position.y + UnityEngine.Random.Range(-0.5f, 0.5f),
                PlayerController.Instance.TreasureEndPoint.transform.position.z
            );
            arr[2] = PlayerController.Instance.TreasureEndPoint.transform.position;

            // Path speed is 15 units per second, so the duration follows path length: a 7.5-unit
            // path takes 0.5 seconds.
            iTween.MoveTo(gameObject, iTween.Hash(
                "path", arr,
                "speed", 15f,
                "easetype", iTween.EaseType.easeInOutQuad,
                "oncomplete", "EndAnimationCompleteHandler",
                // これを書かないとデフォルトでMonoBehaviorを参照して探しに行くので、EndAnimationCompleteHandler()が見つからなくなる。
                "oncompletetarget", gameObject
            ));

            // Scales x and y toward 0.5 and leaves z as it is.
            iTween.ScaleTo(gameObject, iTween.Hash(
                "x", 0.5f,
                "y", 0.5f,
                "speed", 1.0f,
                "easetype", iTween.EaseType.easeInOutQuad
            ));

            // The fade runs a fixed 1.5 seconds, independent of the path duration, and passes each
            // value to SetAlpha by name.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 1.0f,
                "to", 0.0f,
                "time", 1.5f,
                "easetype", iTween.EaseType.easeInOutQuad,
                "onupdate", "SetAlpha"
            ));


        }

        void SetAlpha(float value)
        {
            _sprite.alpha = value;
        }

        void EndAnimationCompleteHandler()
        {
            //コライダーが残るため
            Destroy(this.gameObject);
        }

        /// <summary>
        /// プレイ状態の更新処理
        /// </summary>
        private void UpdatePlay()
        {
        }


        /// <summary>
        /// パーティクルスタート
        /// </summary>
        private void ParticleStart()
        {
            _ptc.Play();
        }


        /// <summary>
        /// アニメーション終了時
        /// </summary>
        private void AnimationComplete()
        {
            // Entering PLAY here is what starts the sound, the flight and the fade.
            _stateMachine.SetState(State.PLAY);
        }
    }
}
