/*
 * Drives the player avatar and the active skills during a round. Start wires a skill-boot event
 * that pauses block popping, block dragging and the MainGameController timer, plus a skill-stop
 * event that resumes them. It then registers IDLE, PLAY and SKILL_EFFECT states. UseActiveSkill or
 * BootSkill stores the skill id and converted value and enters SKILL_EFFECT, which shows the
 * skill's overlay and effect prefab. SkillPopBlock, ColorChange and DeleteBlock act on the stored
 * value, and SkillStop hides the overlay and returns to PLAY. The remaining methods play avatar
 * animations and spawn explosions and treasure through MainGameController.InstanceAsync.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solnelix.Models;

namespace Com.Soft.Samurai.Oosouji
{
    public class PlayerController : SingletonMonoBehaviourFast<PlayerController>
    {
        /// <summary>
        /// Public so that other code can compare the result of GetActiveStateKey against it.
        /// </summary>
        public enum State
        {
            IDLE,
            PLAY,
            SKILL_EFFECT,
        }

        private StateMachine<State> _stateMachine = new StateMachine<State> ();
        /// <summary>
        /// Boot listeners pause and stop listeners resume; both lists are filled in Start.
        /// </summary>
        private GameRootUnityEvent _bootSkillUnityEvent = new GameRootUnityEvent ();
        private GameRootUnityEvent _skillStopUnityEvent = new GameRootUnityEvent ();

        private GameObject _skillEffectGameObject;

        [SerializeField] private ParticleSystem _attackParticle;
        [SerializeField] private GameObject _attackAnm;
        [SerializeField] private Animator _avaterAnimation;
        [SerializeField] private CharacterAnimeController m_Avatar;
                
        /// <summary>
        /// Set by BootSkill and read by every skill method until the next BootSkill. The value is
        /// the game-side result of ScoreModel's conversion, not the raw parameter.
        /// </summary>
        private SkillEffectType _targetSkillId;
        private float _targetSkillValue;

        [SerializeField] private GameObject _treasureEndPoint;
        public GameObject TreasureEndPoint{
            get{
                return _treasureEndPoint;
            }
        }

        [SerializeField] private GameObject _skillRainbow;
        [SerializeField] private GameObject _skillBigBlock;
        [SerializeField] private GameObject _skillDleteCircle;
        [SerializeField] private GameObject _skillColorChange;

        [SerializeField] private GameObject _skillBg;

        /// <summary>
        /// True from BootSkill until SkillStop, or until InitializeSkillEffect finds no skill;
        /// IsUseSkillEffect exposes it so block drags can be refused.
        /// </summary>
        private bool _isPlayFlag;
    
        /// <summary>
        /// 初期化
        /// </summary>
        void Start ()
        {
            // The three singletons must already exist when Start runs, because their methods are
            // bound here.
            _bootSkillUnityEvent.AddListener (SingletonMonoBehaviourFast<PopBlockController>.Instance.Pause);
            _bootSkillUnityEvent.AddListener (SingletonMonoBehaviourFast<MainGameController>.Instance.TimeStop);
            _bootSkillUnityEvent.AddListener (SingletonMonoBehaviourFast<BlockDragController>.Instance.Pause);

            _skillStopUnityEvent.AddListener (SingletonMonoBehaviourFast<PopBlockController>.Instance.Play);
            _skillStopUnityEvent.AddListener (SingletonMonoBehaviourFast<BlockDragController>.Instance.Play);
            _skillStopUnityEvent.AddListener (SingletonMonoBehaviourFast<MainGameController>.Instance.TimeStart);

            _stateMachine.Add (State.IDLE, InitializeIdle, null, null);
            _stateMachine.Add (State.PLAY, InitializePlay, null, null);
            // EndSkillEffect is registered as SKILL_EFFECT's fourth handler; it fires the stop
            // event, which undoes the pauses made when the skill starts.
            _stateMachine.Add (State.SKILL_EFFECT, InitializeSkillEffect, null, EndSkillEffect);

            _stateMachine.SetState (State.IDLE);
            // The skill background starts hidden; only skill entry shows it, and SkillStop hides
            // it.
            _skillBg.SetActive (false);
        }

        /// <summary>
        /// 毎フレーム
        /// </summary>
        void Update ()
        {
            _stateMachine.Update ();
        }

        #region 待機
        void InitializeIdle ()
        {
            // Runs on every entry into IDLE, including after Stop, so each entry creates one more
            // copy of each of the five explosions.
            PreLoadExplosion ();
        }
        #endregion

        #region 開始
        void InitializePlay ()
        {

        }
        #endregion

        #region スキル発動
        void InitializeSkillEffect ()
        {

            // With no skill, the boot event is not fired and nothing is paused. The drag-block
            // flag is cleared, but the state stays SKILL_EFFECT.
            if (_targetSkillId == SkillEffectType.None) {
                _isPlayFlag = false;
                return;
            }

            // Pauses popping, the timer and dragging before the overlay appears, and records the
            // skill use in the out-params.
            _bootSkillUnityEvent.Invoke (new GameRootEventDto ());
            YokaiSweeperController.Instance.yokaiSweeperOutParam.UseSkillAdd (_targetSkillId);
            var instanceSkillEffectResourcePath = string.Empty;
            _skillBg.SetActive (true);

            switch (_targetSkillId) {
            case SkillEffectType.YOKAI_RAINBOW:
                _skillRainbow.SetActive (true);
                instanceSkillEffectResourcePath = "Prefabs/MainGame/SkillEffect/SkillRainbow";
                break;
            case SkillEffectType.YOKAI_COLOR_CHANGE:
                _skillColorChange.SetActive (true);
                instanceSkillEffectResourcePath = "Prefabs/MainGame/SkillEffect/SkillColorChange";
                break;
            case SkillEffectType.YOKAI_CIRCLE_DELETE:
                _skillDleteCircle.SetActive (true);
                instanceSkillEffectResourcePath = "Prefabs/MainGame/SkillEffect/SkillDelete";
                break;
            case SkillEffectType.YOKAI_BIG_BLOCK:
                _skillBigBlock.SetActive (true);
                instanceSkillEffectResourcePath = "Prefabs/MainGame/SkillEffect/SkillBigBlock";
                break;
            // Any other skill type returns here after the pause and background have been applied,
            // with no overlay or effect prefab.
            default:
                return;
            }

            // The effect is created at the origin and parented with worldPositionStays false, so
            // (0,0,0) becomes its local position under this object.
            _skillEffectGameObject = (GameObject)Instantiate (SingletonMonoBehaviourFast<GameResourceManager>.Instance.GetResourcePrefab (instanceSkillEffectResourcePath), new Vector3 (0, 0, 0), Quaternion.identity);
            _skillEffectGameObject.transform.SetParent (this.transform, false);
        }

        private void InstanceSkillEffectCallback (GameObject _skillEffectGameObject)
        {
            _skillEffectGameObject.transform.SetParent (this.transform, false);
        }

        void EndSkillEffect ()
        {
            _skillStopUnityEvent.Invoke (new GameRootEventDto ());            
        }
        #endregion

        /// <summary>
        /// プレイ開始
        /// </summary>
        public void Play (GameRootEventDto _gameRootEventDto)
        {
            _stateMachine.SetState (State.PLAY);
        }

        /// <summary>
        /// プレイ終了
        /// </summary>
        public void Stop (GameRootEventDto _gameRootEventDto)
        {
            _stateMachine.SetState (State.IDLE);
        }

        #region スキル停止
        /// <summary>
        /// スキル停止（Animationのイベントで呼び出してスキル終了を実装する部分）
        /// </summary>
        public void SkillStop ()
        {
            // Hides only the current skill's overlay; an unrecognised id hides all four.
            switch (_targetSkillId) {
            case SkillEffectType.YOKAI_RAINBOW:
                _skillRainbow.SetActive (false);
                break;
            case SkillEffectType.YOKAI_COLOR_CHANGE:
                _skillColorChange.SetActive (false);
                break;
            case SkillEffectType.YOKAI_CIRCLE_DELETE:
                _skillDleteCircle.SetActive (false);
                break;
            case SkillEffectType.YOKAI_BIG_BLOCK:
                _skillBigBlock.SetActive (false);
                break;
            default:
                _skillRainbow.SetActive (false);
                _skillBigBlock.SetActive (false);
                _skillDleteCircle.SetActive (false);
                _skillColorChange.SetActive (false);
                break;
            }
                
            _skillBg.SetActive (false);

            // Only the reference is dropped; this method does not destroy the effect object.
            _skillEffectGameObject = null;
            // Switching to PLAY leaves SKILL_EFFECT, whose fourth handler fires the stop event.
            // ReCheckSkill runs last, after the drag-block flag has been cleared.
            _stateMachine.SetState (State.PLAY);
            _isPlayFlag = false;
            Debug.Log ("スキル発動-----------------------------" + _targetSkillId);
            YokaiSweeperController.Instance.m_Define.ReCheckSkill ();
        }
        #endregion

        #region スキル発動時にブロック出現
        /// <summary>
        /// スキル時にブロック出現
        /// </summary>
        public void SkillPopBlock ()
        {
            // Rainbow and big-block skills spawn (int)_targetSkillValue blocks under
            // PopBlockController's transform, so a value of 3.7 gives 3 blocks. Other skills spawn
            // none.
            switch (_targetSkillId) {
            case SkillEffectType.YOKAI_RAINBOW:
                for (int i = 0; i < (int)_targetSkillValue; i++) {
                    GameObject popBlockGameObj = (GameObject)Instantiate (SingletonMonoBehaviourFast<GameResourceManager>.Instance.GetResourcePrefab ("Prefabs/MainGame/Block/RainbowBlock"), new Vector3 (0, 0, 0), Quaternion.identity);
                    popBlockGameObj.transform.SetParent (SingletonMonoBehaviourFast<PopBlockController>.Instance.gameObject.transform, false);
                }
                break;
            case SkillEffectType.YOKAI_BIG_BLOCK:
                for (int i = 0; i < (int)_targetSkillValue; i++) {
                    GameObject popBlockGameObj = (GameObject)Instantiate (SingletonMonoBehaviourFast<GameResourceManager>.Instance.GetResourcePrefab ("Prefabs/MainGame/Block/BigBlock"), new Vector3 (0, 0, 0), Quaternion.identity);
                    popBlockGameObj.transform.SetParent (SingletonMonoBehaviourFast<PopBlockController>.Instance.gameObject.transform, false);
                }
                break;
            default:
                break;
            }
        }
        #endregion

        /// <summary>
        /// 色変えスキルで呼び出す。
        /// </summary>
        public void ColorChange (GameObject targetPoint)
        {
            SoundManager.Instance.PlaySE ("Sound/SE/se_slot_cancel");

            // The radius is half the skill value, so a value of 4 covers a 2-unit circle around
            // targetPoint. Every hit tagged OosoujiBlock must carry a BaseBlockController.
            Collider2D[] hits = Physics2D.OverlapCircleAll (targetPoint.transform.position, _targetSkillValue * 0.5f);
            Debug.Log ("同色スキル範囲( " + _targetSkillValue + " * " + 0.5f + " )");

            foreach (Collider2D hit in hits) {
                if (hit.gameObject.tag != "OosoujiBlock") {
                    continue;
                }
                hit.gameObject.GetComponent<BaseBlockController> ().ColorChange ();
            }
        }

        /// <summary>
        /// 削除スキルで呼び出す。
        /// </summary>
        public void DeleteBlock (GameObject targetPoint)
        {
            SoundManager.Instance.PlaySE ("Sound/SE/se_btn_tap2");

            // Uses the same half-value radius as ColorChange.
            Collider2D[] hits = Physics2D.OverlapCircleAll (targetPoint.transform.position, _targetSkillValue * 0.5f);
            Debug.Log ("削除スキル範囲( " + _targetSkillValue + " * " + 0.5f + " )");

            List<BaseBlockController> blockList = new List<BaseBlockController> ();

            foreach (Collider2D hit in hits) {
                if (hit.gameObject.tag != "OosoujiBlock") {
                    continue;
                }
                var blockController = hit.gameObject.GetComponent<BaseBlockController> ();

                // Each tagged block is removed through DeleteBlockDeath and kept in blockList,
                // whose size feeds both counters and the score below.
                blockController.DeleteBlockDeath (1, 0f);

                blockList.Add (blockController);
            }

            // Both counters grow by the number of deleted blocks, so 5 hits add 5 to each.
            SingletonMonoBehaviourFast<MainGameController>.Instance.TotalBlockClearNumber += blockList.Count;

            YokaiSweeperController.Instance.yokaiSweeperOutParam.deleteYokaiCount += blockList.Count;

            // スコア計算
            ScoreModel.AdditionalDeadLineScore (blockList, _targetSkillValue);
        }

        /// <summary>
        /// ステート取得
        /// </summary>
        public State GetActiveStateKey ()
        {
            return _stateMachine.GetStateKey ();
        }

        /// <summary>
        /// GameRootControllerから呼び出すスキル発動
        /// </summary>
        public void BootSkill (SkillEffectType platformSkillId, int platformSkillValue)
        {
            // Drawn lines are cleared first. The skill fields and the drag-block flag are set
            // before SetState, so InitializeSkillEffect reads the new skill.
            Debug.Log ("スキル発動-----------------------------" + platformSkillId );
            BaseModel<DrawLineModel>.Instance.ClearLogic ();
            _isPlayFlag = true;
            _targetSkillId = platformSkillId;
            _targetSkillValue = ScoreModel.PlatfomrSkillValueToGameSkillValue (platformSkillId, platformSkillValue);
            _stateMachine.SetState (PlayerController.State.SKILL_EFFECT);
        }

        /// <summary>
        /// スキル使用中はブロックのドラッグ不許可
        /// </summary>
        public bool IsUseSkillEffect ()
        {
            return _isPlayFlag;
        }

        #region ゲームオブジェクト非同期
        /// <summary>
        /// プレイヤーアニメ再生
        /// </summary>
        public void AvaterPush ()
        {
            // The jump animation, push trigger and sound start together. The coroutine then shows
            // the attack animation for 0.4 s and returns the avatar to its stand animation.
            m_Avatar.PlayAnime ("JumpAnime");

            _avaterAnimation.SetTrigger ("IsPush");
            SoundManager.Instance.PlaySE ("Sound/SE/se_gacha_05");



            StartCoroutine (AttackAnmStart ());
        }

        private IEnumerator AttackAnmStart ()
        {
            _attackAnm.SetActive (true);

            yield return new WaitForSeconds (0.4f);

            m_Avatar.PlayAnime ("StandAnime");
            _attackAnm.SetActive (false);

        }

        /// <summary>
        /// 爆発パーティクル再生
        /// </summary>
        public void ExplosionPlay (int explosionType, Vector3 vec)
        {
            var resourcePath = string.Empty;
            // Type 1 is normal, 2 rainbow, 3 big, 4 delete-block and 5 color-change; any other
            // type leaves the path empty.
            switch (explosionType) {
            case 1:
                resourcePath = "Prefabs/MainGame/Explosion/ExpNormal";
                break;
            case 3:
                resourcePath = "Prefabs/MainGame/Explosion/ExpBig";
                break;
            case 2:
                resourcePath = "Prefabs/MainGame/Explosion/ExpRainbow";
                break;
            case 4:
                resourcePath = "Prefabs/MainGame/Explosion/ExpDeleteBlock";
                break;
            case 5:
                resourcePath = "Prefabs/MainGame/Explosion/ExpColorChange";
                break;
            }

            // The callback parents the explosion with worldPositionStays false, so vec becomes its
            // local position under this object rather than its world position.
            MainGameController.InstanceAsync (SingletonMonoBehaviourFast<GameResourceManager>.Instance.GetResourcePrefab (resourcePath), vec, Quaternion.identity, InstanceCallback);
        }

        private void PreLoadExplosion ()
        {
            // The far-off position keeps these copies out of view; after parenting it remains
            // their local offset from this object.
            var vec = new Vector3 (100000, 100000, 0);
            MainGameController.InstanceAsync (SingletonMonoBehaviourFast<GameResourceManager>.Instance.GetResourcePrefab ("Prefabs/MainGame/Explosion/ExpNormal"), vec, Quaternion.identity, InstanceCallback);
            MainGameController.InstanceAsync (SingletonMonoBehaviourFast<GameResourceManager>.Instance.GetResourcePrefab ("Prefabs/MainGame/Explosion/ExpBig"), vec, Quaternion.identity, InstanceCallback);
            MainGameController.InstanceAsync (SingletonMonoBehaviourFast<GameResourceManager>.Instance.GetResourcePrefab ("Prefabs/MainGame/Explosion/ExpRainbow"), vec, Quaternion.identity, InstanceCallback);
            MainGameController.InstanceAsync (SingletonMonoBehaviourFast<GameResourceManager>.Instance.GetResourcePrefab ("Prefabs/MainGame/Explosion/ExpDeleteBlock"), vec, Quaternion.identity, InstanceCallback);
            MainGameController.InstanceAsync (SingletonMonoBehaviourFast<GameResourceManager>.Instance.GetResourcePrefab ("Prefabs/MainGame/Explosion/ExpColorChange"), vec, Quaternion.identity, InstanceCallback);
        }

        private void InstanceCallback (GameObject exp)
        {
            exp.transform.SetParent (this.transform, false);
        }
        #endregion

        #region スキルボタン
        /// <summary>
        /// スロット選定したスキルを発動
        /// </summary>
        /// <param name="a_SkillBottonIndex">Skill button index.</param>
        public void UseActiveSkill (int a_SkillBottonIndex)
        {
            // The slot's skill data is read twice, once for the type and once for the parameter.
            // The raw parameter goes to BootSkill, which converts it.
            var skillId = YokaiSweeperController.Instance.m_Define.m_PlayerStatusData.Get_BottonSetSkillDataBase (a_SkillBottonIndex).EffectType;
            var skillValue = YokaiSweeperController.Instance.m_Define.m_PlayerStatusData.Get_BottonSetSkillDataBase (a_SkillBottonIndex).Parameter;
            BootSkill (skillId, skillValue);
        }

        /// <summary>
        /// 宝箱の出現
        /// </summary>
        /// <param name="vec">Vec.</param>
        /// <param name="tra">Tra.</param>
        public void PopTreasure (Vector3 vec, Transform tra)
        {
            // The treasure is parented in the same way as the explosions, so vec becomes its local
            // position under this object.
            MainGameController.InstanceAsync (SingletonMonoBehaviourFast<GameResourceManager>.Instance.GetResourcePrefab ("Prefabs/MainGame/Treasure"), vec, Quaternion.identity, InstanceTresureCallback);
        }

        private void InstanceTresureCallback (GameObject treasure)
        {
            treasure.transform.SetParent (this.transform, false);
        }
        #endregion
    }
}
