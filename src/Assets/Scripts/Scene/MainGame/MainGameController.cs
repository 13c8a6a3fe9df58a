/*
 * Runs one block-clearing round. On Start it reads the shared player status data to derive base
 * stats, the passive skill, the difficulty visuals and the time limit. It then registers IDLE and
 * PLAY states and waits in IDLE. Play and Stop switch between the two states. Entering PLAY
 * shuffles the master block list and turns its first entries into the weighted block pool that
 * GetPopBlockDto samples, and each PLAY frame counts the timer down until it calls time-up.
 * TimeStop and TimeStart share one pause flag, which freezes the timer and blocks Shake. Other
 * controllers read and write the score and counters through the public properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Solnelix.Models;

namespace Com.Soft.Samurai.Oosouji
{
    public class MainGameController : SingletonMonoBehaviourFast<MainGameController>
    {
        /// <summary>
        /// IDLE has only an enter handler; PLAY also has a per-frame handler, which runs the
        /// countdown.
        /// </summary>
        private enum State{
            IDLE,
            PLAY
        }


        private StateMachine<State> _stateMachine = new StateMachine<State>();

        /// <summary>
        /// Holds the round's block pool, keyed 0 to blockOccurrencesCount-1 by position in the
        /// shuffled master list; each entry's rate is its weight in GetPopBlockDto.
        /// </summary>
        private Dictionary<int, PopBlockDto> _fixedBlockSpriteList = new Dictionary<int, PopBlockDto> ();

        [SerializeField] private MiniGameTime m_Time;
        [SerializeField] private YokaiSweeperMenuStatus m_ScoreNum;

        private List<DragBlockDto> _blockData = new List<DragBlockDto> ();

        private SkillEffectType _passiveSkillId;
        private float _passiveSkillIdValue;
        private int _difficultyId;
        private float _timeLimit;
        private MasterDifficultyDto _selectMasterDifficultyDto;
        private int _combo;
        private int _maxCombo;
        private int _maxChainCount;
        private int _score;
        private float _baseScore;
        private int _totalBlockClearNumber;

        private float _basePower;
        private float _baseTechnic;
        private float _baseHp;
        private float _baseLuck;

        [SerializeField] private UILabel m_TreasureBoxLabel;
        private int _treasureBoxCount;

        /// <summary>
        /// Holds 999999 until InitializePlay replaces it with the id of the pool's first-enumerated
        /// entry, which is the same entry the YOKAI_BLOCK_POP_UP skill boosts.
        /// </summary>
        private int _tokuteiYokaiBlockId = 999999;

        [SerializeField] private GameObject _gomibako;
        [SerializeField] private ParticleSystem[] _smokeList;
        [SerializeField] private GameObject _effecter;

        /// <summary>
        /// Set by TimeStop and cleared by TimeStart; while it is set, the countdown and Shake do
        /// nothing.
        /// </summary>
        private bool _timePauseFlag;

        /// <summary>
        /// Cleared for the 0.8 seconds that one DoShake run lasts, so any Shake call made in that
        /// window is ignored.
        /// </summary>
        private bool _shakeFlag = true;

        public Dictionary<int, PopBlockDto> FixedBlockSpriteList{
            get {
                return _fixedBlockSpriteList;
            }
        }

        public List<DragBlockDto> BlockData
        {
            get
            {
                return _blockData;
            }
        }

        public SkillEffectType PassiveSkillId{
            get{
                return _passiveSkillId;
            }
        }

        public float PassivekillIdValue{
            get{
                return _passiveSkillIdValue;
            }
        }

        public int DifficultyId {
            get {
                return _difficultyId;
            }
        }

        public float TimeLimit{
            get {
                return _timeLimit;
            }
            set {
                _timeLimit = value;
            }
        }

        public MasterDifficultyDto SelectMasterDifficultyDto {
            get {
                return _selectMasterDifficultyDto;
            }
        }

        public int Combo {
            get {
                return _combo;
            }
            set {
                _combo = value;
            }
        }

        public int MaxCombo {
            get {
                return _maxCombo;
            }
            set {
                _maxCombo = value;
            }
        }

        public int MaxChainCount {
            get {
                return _maxChainCount;
            }
            set {
                _maxChainCount = value;
            }
        }

        public int Score {
            get {
                return _score;
            }
            set {
                // The display is updated before the field is stored, so every assignment refreshes
                // the label, including += from other controllers.
                m_ScoreNum.SetScore (value);
                _score = value;
            }
        }

        public float BaseScore {
            get {
                return _baseScore;
            }
        }

        public int TotalBlockClearNumber {
            get {
                return _totalBlockClearNumber;
            }
            set {
                _totalBlockClearNumber = value;
            }
        }

        public float BasePower {
            get {
                return _basePower;
            }
        }

        public float BaseTechnic {
            get {
                return _baseTechnic;
            }
        }

        public float BaseHp {
            get {
                return _baseHp;
            }
        }

        public float BaseLuck {
            get {
                return _baseLuck;
            }
        }

        public int TreasureBoxCount {
            get {
                return _treasureBoxCount;
            }
            set {
                _treasureBoxCount = value;
                // Formatted with "0", so the label shows the whole count; InitSetting also resets
                // the label to 0 through this setter.
                m_TreasureBoxLabel.text = _treasureBoxCount.ToString("0");
            }
        }

        public int TokuteiYokaiBlockId{
            get{
                return _tokuteiYokaiBlockId;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        void Start ()
        {
            // InitSetting runs before any state is entered, so the difficulty data and time limit
            // that InitializePlay and UpdatePlay read are already set when Play switches to PLAY.
            InitSetting ();

            _stateMachine.Add (State.IDLE, InitializeIdle, null, null);
            _stateMachine.Add (State.PLAY, InitializePlay, UpdatePlay, null);

            _stateMachine.SetState (State.IDLE);

        }

        public void InitSetting(){
            // A null skill data means no passive skill; skillData.Parameter is read below only
            // when the effect type is not None.
            var skillData = YokaiSweeperController.Instance.m_Define.m_PlayerStatusData.Get_PassiveSkill ();
            if (skillData != null) {
                _passiveSkillId = skillData.EffectType;
            } else {
                _passiveSkillId = SkillEffectType.None;
            }

            // With no passive skill, the value keeps its default of 0.
            if (_passiveSkillId != SkillEffectType.None) {
                _passiveSkillIdValue = ScoreModel.PlatfomrSkillValueToGameSkillValue (_passiveSkillId, skillData.Parameter);
            }

            // Offsets from the status data: HP is max HP minus 5 (minus 10, plus 5), power and
            // luck each get +5, and technique is used as is. For example, max HP 25 gives BaseHp
            // 20.
            _baseHp = YokaiSweeperController.Instance.m_Define.m_PlayerStatusData.Get_MaxHP () - 10f + 5f;
            _baseTechnic = YokaiSweeperController.Instance.m_Define.m_PlayerStatusData.Get_Technique () * 1;
            _basePower = YokaiSweeperController.Instance.m_Define.m_PlayerStatusData.Get_Power () * 1 + 5f;
            _baseLuck = YokaiSweeperController.Instance.m_Define.m_PlayerStatusData.Get_Luck () * 1 + 5f;

            // Order matters here. SetDifficultyData and the DTO lookup both read _difficultyId,
            // and _SetTimeLimit reads both the DTO and BaseHp, so those values must be set first.
            _difficultyId = YokaiSweeperController.Instance.m_Define.m_PlayerStatusData.Get_MissionDifficulty ();
            m_ScoreNum.InitScore ();
            TreasureBoxCount = 0;
            SetDifficultyData ();
            _selectMasterDifficultyDto = DifficultyModel.GetDifficultyDtoById (_difficultyId);
            _baseScore = 100;
            _SetTimeLimit ();
            // The display takes whole seconds and drops the fraction, so a limit of 70.9 shows as
            // 70.
            m_Time.SetGameTime (new TimeSpan (0, 0, (int)(TimeLimit)));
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

        }
        #endregion

        #region 開始
        void InitializePlay ()
        {
            // 順番をランダム化
            for (int i = 0; i < SingletonMonoBehaviourFast<MasterDataManager>.Instance.GetMasterMasterBlockList ().Count; i++) {
                MasterBlockDto blockData = SingletonMonoBehaviourFast<MasterDataManager>.Instance.GetMasterMasterBlockList () [i];
                int randomIndex = UnityEngine.Random.Range (0, SingletonMonoBehaviourFast<MasterDataManager>.Instance.GetMasterMasterBlockList ().Count);
                SingletonMonoBehaviourFast<MasterDataManager>.Instance.GetMasterMasterBlockList () [i] = SingletonMonoBehaviourFast<MasterDataManager>.Instance.GetMasterMasterBlockList () [randomIndex];
                SingletonMonoBehaviourFast<MasterDataManager>.Instance.GetMasterMasterBlockList () [randomIndex] = blockData;
            }

            //　固定幽霊を格納
            for (int i = 0; i < _selectMasterDifficultyDto.blockOccurrencesCount; i++) {
                MasterBlockDto blockData = SingletonMonoBehaviourFast<MasterDataManager>.Instance.GetMasterMasterBlockList () [i];
                PopBlockDto popBlockData = new PopBlockDto ();
                popBlockData.id = blockData.id;
                popBlockData.sprite = blockData.sprite;
                popBlockData.name = blockData.name;
                popBlockData.rate = 1;
                _fixedBlockSpriteList.Add (i, popBlockData);
            }

            // 特定の幽霊の出現率を上げる
            if (_passiveSkillId == SkillEffectType.YOKAI_BLOCK_POP_UP) {
                //　最初の要素の出現率をスキル値にする
                FixedBlockSpriteList.ElementAt (0).Value.rate = (int)PassivekillIdValue;
            }

            // Read from the same first-enumerated entry that the skill boosted, so both refer to
            // one block.
            _tokuteiYokaiBlockId = FixedBlockSpriteList.ElementAt (0).Value.id;

            //　ブロックの出現率を表示
            string popDebug = string.Empty;
            foreach (KeyValuePair<int, PopBlockDto> blockData in FixedBlockSpriteList) {
                popDebug += blockData.Value.rate + " : ";
            }

            Debug.Log (" 出現確率は・・・ " + popDebug);
        }

        /// <summary>
        /// ブロック出現確率ゲート
        /// </summary>
        public PopBlockDto GetPopBlockDto ()
        {
            // Weighted draw: sum the weights, pick an integer from 1 to the sum (Random.Range's
            // int maximum is exclusive, hence +1), then walk the entries adding weights until the
            // running total reaches the pick. With weights 5,1,1 the pick is 1..7: 1-5 return the
            // first entry, 6 the second, 7 the third.
            int sumRate = 0;
            foreach (KeyValuePair<int, PopBlockDto> data in FixedBlockSpriteList) {
                sumRate += data.Value.rate;
            }

            int randomRate = UnityEngine.Random.Range (1, sumRate + 1);
            int rate = 0;

            foreach (KeyValuePair<int, PopBlockDto> data in FixedBlockSpriteList) {
                rate += data.Value.rate;
                if (randomRate <= rate) {
                    return data.Value;
                }
            }           
            // Reached when the pool is empty or every weight is zero, because no running total can
            // then reach the pick.
            return null;
        }

        /// <summary>
        /// ブロック崩し　制限時間を計算
        /// </summary>
        private void _SetTimeLimit ()
        {
            // 難易度で決まるタイムリミット（スキルなしで計算）
            TimeLimit = SelectMasterDifficultyDto.timeLimit;
            // Total limit = difficulty limit + half of BaseHp + the skill value (added only for
            // YOKAI_TIME_LIMIT_UP). For example, 60 + 20*0.5 + 15 = 85 seconds.
            Debug.Log ("難易度でのタイムリミット：" + TimeLimit);
            // 体力で加算する
            TimeLimit += (BaseHp * 0.5f);
            Debug.Log ("HPでのタイムリミットでの加算：" + (BaseHp * 0.5f));

            if (_passiveSkillId == SkillEffectType.YOKAI_TIME_LIMIT_UP) {
                TimeLimit += _passiveSkillIdValue;
                Debug.Log ("スキルでのタイムリミットの加算：" + _passiveSkillIdValue);
            }

            Debug.Log ("合計のタイムリミット" + TimeLimit);
        }


        #endregion

        #region 更新
        void UpdatePlay ()
        {
            // Runs only while in PLAY, so the countdown stops once Stop returns to IDLE.
            _TimerLogic ();
        }

        #endregion

        /// <summary>
        /// プレイ開始
        /// </summary>
        public void Play (GameRootEventDto _gameRootEventDto)
        {
            // Takes an event argument that it does not read; only the state switch matters.
            _stateMachine.SetState (State.PLAY);
        }

        /// <summary>
        /// プレイ終了
        /// </summary>
        public void Stop (GameRootEventDto _gameRootEventDto)
        {
            _stateMachine.SetState (State.IDLE);
        }



        /// <summary>
        /// シェイク
        /// </summary>
        public void Shake ()
        {
            // Three guards are checked in order: a paused timer, a shake still cooling down, and
            // any state other than PLAY. Each makes the call a no-op before any sound or particles
            // start.
            if (_timePauseFlag) {
                return;
            }

            if (!_shakeFlag) {
                return;
            }

            if (_stateMachine.GetStateKey () != State.PLAY) {
                return;
            }

            SoundManager.Instance.PlaySE ("Sound/SE/se_stop_slot");

            foreach (ParticleSystem particle in _smokeList) {
                particle.Play (); 
            }
            // The smoke particles start at once; the coroutine handles the bin shake, the effect
            // object and the cooldown.
            StartCoroutine (DoShake ());
        }

        private IEnumerator DoShake ()
        {
            // _shakeFlag stays false until the coroutine's last line: 0.6 s with _effecter shown
            // plus 0.2 s more, 0.8 s in all. iTween shakes the bin by -0.3 on x and -0.2 on y.
            _shakeFlag = false;
            iTween.ShakePosition (_gomibako, iTween.Hash (
                "x", -0.3f,
                "y", -0.2f
            )
            );
            _effecter.SetActive (true);
            yield return new WaitForSeconds (0.6f);
            _effecter.SetActive (false);
            yield return new WaitForSeconds (0.2f);
            _shakeFlag = true;
        }

        /// <summary>
        /// タイマー制御
        /// </summary>
        private void _TimerLogic ()
        {
            if (_timePauseFlag) {
                return;
            }

            // Counts down by each frame's delta time. The display truncates toward zero, so -0.5
            // still shows 0.
            TimeLimit -= Time.deltaTime;
            m_Time.SetGameTime (new TimeSpan (0, 0, (int)(TimeLimit)));

            // OnChangeTimeUp is called on every unpaused PLAY frame while the limit is at or below
            // zero, until the state leaves PLAY.
            if (0 >= TimeLimit) {
                GameRootController.Instance.OnChangeTimeUp ();
            }
        }

        /// <summary>
        /// スキル時にタイマー停止
        /// </summary>
        public void TimeStop (GameRootEventDto _gameRootEventDto)
        {
            // Also blocks Shake. PlayerController registers this method on its skill-boot event
            // and TimeStart on its skill-stop event.
            _timePauseFlag = true;
        }

        /// <summary>
        /// タイマー再開
        /// </summary>
        public void TimeStart (GameRootEventDto _gameRootEventDto)
        {
            _timePauseFlag = false;
        }

        #region 難易度設定で変わる背景の設定
        [SerializeField] private Sprite _difficultyEasyBackGround;
        [SerializeField] private Sprite _difficultyNormalBackGround;
        [SerializeField] private Sprite _difficultyHardBackGround;
        [SerializeField] private Sprite _difficultyEasyGomibako;
        [SerializeField] private Sprite _difficultyNormalGomibako;
        [SerializeField] private Sprite _difficultyHardGomibako;
        [SerializeField] private Sprite _difficultyEasyCroud;
        [SerializeField] private Sprite _difficultyNormalCroud;
        [SerializeField] private Sprite _difficultyHardCroud;
        [SerializeField] private UI2DSprite _backGround;
        [SerializeField] private UI2DSprite _gomibakoImage;
        [SerializeField] private List<UI2DSprite> _croudImageList;

        /// <summary>
        /// 難易度で変わる物の設定
        /// </summary>
        public void SetDifficultyData ()
        {
            // Id 1 selects the easy set and 2 the normal set; any other id, including 0 or 3, gets
            // the hard set. Every crowd image in the list receives the same sprite.
            switch (DifficultyId) {
            case 1:
                _backGround.sprite2D = _difficultyEasyBackGround;
                _gomibakoImage.sprite2D = _difficultyEasyGomibako;
                foreach (UI2DSprite croudImage in _croudImageList) {
                    croudImage.sprite2D = _difficultyEasyCroud;
                }
                break;
            case 2:
                _backGround.sprite2D = _difficultyNormalBackGround;
                _gomibakoImage.sprite2D = _difficultyNormalGomibako;
                foreach (UI2DSprite croudImage in _croudImageList) {
                    croudImage.sprite2D = _difficultyNormalCroud;
                }
                break;
            default:
                _backGround.sprite2D = _difficultyHardBackGround;
                _gomibakoImage.sprite2D = _difficultyHardGomibako;
                foreach (UI2DSprite croudImage in _croudImageList) {
                    croudImage.sprite2D = _difficultyHardCroud;
                }
                break;
            }
        }
        #endregion

        #region 最大チェイン数設定
        /// <summary>
        /// 入力値で最大チェインの値を更新するかどうか
        /// </summary>
        public void SetMaxChainCount (int chainCount)
        {
            // Because the check is >=, an equal count also rewrites the value and logs, with no
            // change in effect.
            if (chainCount >= MaxChainCount) {
                MaxChainCount = chainCount;
                Debug.Log ("最大チェイン数更新：" + MaxChainCount);
            }
        }

        #endregion

        #region ゲームオブジェクトの非同期インスタンス
        /// <summary>
        /// Static entry point, so callers need no instance; it starts InstanceObjects on the
        /// singleton, which must exist.
        /// </summary>
        public static void InstanceAsync (GameObject go, Vector3 position, Quaternion quaternion, Action<GameObject> callback)
        {
            SingletonMonoBehaviourFast<MainGameController>.Instance.StartCoroutine (SingletonMonoBehaviourFast<MainGameController>.Instance.InstanceObjects (go, position, quaternion, callback));
        }
            
        public IEnumerator InstanceObjects (GameObject go, Vector3 position, Quaternion quaternion, Action<GameObject> callback)
        {
            // StartCoroutine runs a coroutine up to its first yield at once, so the object is
            // created and the callback runs before InstanceAsync returns. The yield only ends the
            // coroutine a frame later.
            GameObject resultGo = (GameObject)Instantiate (go, position, quaternion);
            callback (resultGo);

            yield return null;
        }
        #endregion

    }
}
