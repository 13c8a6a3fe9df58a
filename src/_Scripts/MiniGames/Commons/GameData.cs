/*
 * Holds the client-side state of a quiz mini-game and the JSON payloads that update it. Payloads
 * are read with Json.NET in opt-in mode and pushed into a GameData through ApplyToDataContext.
 * GameStartData writes the own index, then hands the same GameData to its info and state objects;
 * CommonQuizSelectionResultData writes the chosen quiz, answerer and quiz-type index. GameData
 * derives the answerer, the current player and the correctness rates from indices and counters
 * stored on it, so those must be set before the derived properties are read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Solnelix.Net.Services;
using UnityEngine;

namespace Solnelix.MiniGames
{
    public abstract class GameData
    {
        private MiniGame _game;
        private List<GamePlayer> _players;

        /// <summary>
        /// Starts the answer collections empty rather than null, so code can enumerate them before
        /// any answer or result has arrived.
        /// </summary>
        public GameData()
        {
            SelectedAnswers = new List<int>();
            LastCorrectAnswerIndices = new int[0];
        }

        /// <summary>
        /// Built lazily on first read, so it is never null. Every call returns the same list
        /// instance, and players are added to it in place.
        /// </summary>
        public IList<GamePlayer> Players
        {
            get
            {
                if (_players == null)
                {
                    _players = new List<GamePlayer>();
                }

                return _players;
            }
        }

        /// <summary>
        /// Jagged array of cards, in the same shape as the deck field in QuizSelectionData.
        /// </summary>
        public CardContents_Josn[][] deck { get; set; }

        public int TurnCount { get; set; }

        public TimeSpan TimeLimit { get; set; }

        public TimeSpan PhaseTimeLimit { get; set; }

        public TimeSpan ElapsedTime { get; set; }

        public TimeSpan Countdown { get; set; }

        public virtual TimeSpan PhaseCountdown { get; set; }

        public QuizData Quiz { get; set; }

        public QuizTypeData[] AvailableQuizTypes { get; set; }

        public int AnswererIndex { get; set; }

        /// <summary>
        /// Indexes Players with AnswererIndex. This throws ArgumentOutOfRangeException when the
        /// list is shorter than the index, for example before any players are added.
        /// </summary>
        public GamePlayer Answerer
        {
            get
            {
                return Players[AnswererIndex];
            }
        }

        /// <summary>
        /// True when the answering player is this client's own player, e.g. AnswererIndex 2 and
        /// CurrentPlayerIndex 2.
        /// </summary>
        public bool IsCurrentPlayersTurn
        {
            get
            {
                return AnswererIndex == CurrentPlayerIndex;
            }
        }

        public AnsweringResult LastAnswerResult { get; set; }

        public string LastAnswerComment { get; set; }

        public List<int> SelectedAnswers { get; set; }

        public int SelectedQuizTypeIndex { get; set; }

        public int Coin { get; set; }

        public int TreasureBox { get; set; }

        public DropItemData[] LastDropItems { get; set; }

        public int TeamCombo { get; set; }

        public int SelfCorrect { get; set; }

        public int SelfTotalQuestion { get; set; }

        public int TeamCorrect { get; set; }

        public int TeamTotalQuestion { get; set; }

        /// <summary>
        /// The numerator is cast to float, so a zero total does not throw. It gives NaN for 0/0 and
        /// Infinity for n/0. Example: 3 correct of 4 gives 0.75.
        /// </summary>
        public float SelfCorrectnessRate
        {
            get
            {
                return (float) SelfCorrect / SelfTotalQuestion;
            }
        }

        /// <summary>
        /// Computed the same way as the self rate, and follows the same zero-total behaviour.
        /// </summary>
        public float TeamCorrectnessRate
        {
            get
            {
                return (float) TeamCorrect / TeamTotalQuestion;
            }
        }


        /// <summary>
        /// Uses CurrentPlayerIndex, which GameStartData.ApplyToDataContext sets from the server's
        /// own_index, so reading this earlier uses index 0.
        /// </summary>
        public GamePlayer CurrentPlayer
        {
            get
            {
                return Players[CurrentPlayerIndex];
            }
        }

        /// <summary>
        /// 自身（現在操作中のプレイヤー）の配列上のインデックス
        /// </summary>
        public int CurrentPlayerIndex { get; set; }

        /// <summary>
        /// Starts as an empty array from the constructor, not null.
        /// </summary>
        public int[] LastCorrectAnswerIndices { get; set; }
    }

    /// <summary>
    /// Adds no members. It only ties a data context to a MiniGame subtype through the TGame
    /// constraint.
    /// </summary>
    public class GameData<TGame> : GameData where TGame : MiniGame
    {
        public GameData()
        {
        }
    }



    #region 一般的なJSONデータ
    /// <summary>
    /// With OptIn, only members carrying JsonProperty are read or written. Json.NET fills the
    /// private setters during deserialization.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class GamePlayerData
    {
        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("hp")]
        public int HP { get; private set; }

        /// <summary>
        /// アバター情報
        /// </summary>
        [JsonProperty("character")]
        public PlayerAvatarData Character { get; private set; }

        /// <summary>
        /// スキル情報（補助呪文）
        /// </summary>
        [JsonProperty("skills")]
        public PlayerSkillData[] Skills { get; private set; }
    }



    /// <summary>
    /// The constraints make the info and state payloads apply to the same TData, so one GameData
    /// receives all three parts.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class GameStartData<TData, TGameInfo, TGameState>
            where TData : GameData
            where TGameInfo : CommonGameInfoData<TData>
            where TGameState : CommonStateData<TData>
    {

        [JsonProperty("game_info")]
        public TGameInfo GameInfo { get; private set; }

        [JsonProperty("game_state")]
        public TGameState GameState { get; private set; }

        /// <summary>
        /// サーバー側から指定された自身のインデックス
        /// </summary>
        [JsonProperty("own_index")]
        public int OwnIndex { get; private set; }

        /// <summary>
        /// Writes the own index first, so the info and state Apply calls already see
        /// CurrentPlayerIndex set. If game_info or game_state was absent from the JSON, the
        /// matching property is null and this throws.
        /// </summary>
        public virtual void ApplyToDataContext(TData data)
        {
            data.CurrentPlayerIndex = OwnIndex;
            GameInfo.ApplyToDataContext(data);
            GameState.ApplyToDataContext(data);
        }
    }



    /// <summary>
    /// Base for payloads that copy their fields into a GameData. Subclasses decide which fields
    /// they overwrite.
    /// </summary>
    public abstract class MiniGameJsonData<TData>
        where TData : GameData
    {

        public abstract void ApplyToDataContext(TData data);
    }


    [JsonObject(MemberSerialization.OptIn)]
    public class PlayerAvatarData
    {
        [JsonProperty("hair")]
        public int Hair { get; private set; }

        [JsonProperty("face")]
        public int Face { get; private set; }

        [JsonProperty("head_item")]
        public int HeadItem { get; private set; }

        [JsonProperty("body_item")]
        public int BodyItem { get; private set; }

        [JsonProperty("foot_item")]
        public int FootItem { get; private set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class PlayerSkillData
    {
        internal const int SkillRecoveryIndex = -1;

        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("usage")]
        public int Usage { get; private set; }

        [JsonProperty("effect_type")]
        public Solnelix.Models.SkillEffectType EffectType { get; private set; }

        [JsonProperty("effect_param_a")]
        public int EffectParamA { get; private set; }

        /// <summary>
        /// Overwrites the id, effect type and parameter without JSON. Usage keeps whatever value it
        /// already had.
        /// </summary>
        public void SetFromSkillData(int id, Solnelix.Models.SkillEffectType type, int param)
        {
            Id = id;
            EffectType = type;
            EffectParamA = param;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class PlayerStateData
    {
        [JsonProperty("avatar_status")]
        public int AvatarStatus { get; private set; }

        [JsonProperty("max_hp")]
        public int MaxHP { get; private set; }

        [JsonProperty("current_hp")]
        public int CurrentHP { get; private set; }

        /// <summary>
        /// Holds one remaining count per skill, read from remain_skill_counts.
        /// </summary>
        [JsonProperty("remain_skill_counts")]
        public int[] SkillCounts { get; private set; }

        /// <summary>
        /// スキル使用状態
        /// 0:使用可、1:使用済（使用不可）
        /// </summary>
        [JsonProperty("skill_state")]
        public int[] SkillState { get; private set; }
    }


    [JsonObject(MemberSerialization.OptIn)]
    public class QuizData
    {
        public const int SubmitAnswer = -1;
        public const int DeleteLastAnswer = -2;

        public const int CancelAnswer = 99;

        /// <summary>
        /// 回答保留（特殊選択子格納用）
        /// </summary>
        public const int Indeterminated = 98;

        /// <summary>
        /// クイズ本文
        /// </summary>
        [JsonProperty("text")]
        public string Content { get; private set; }

        /// <summary>
        /// クイズタイプ情報
        /// </summary>
        [JsonProperty("attribute")]
        public QuizTypeData QuizType { get; private set; }

        /// <summary>
        /// 選択肢本文
        /// </summary>
        [JsonProperty("options")]
        private string[][] _options;

        [JsonProperty("comments")]
        public string[] Comments { get; private set; }

        [JsonProperty("correct_rate")]
        public string CorrectRateText { get; private set; }

        /// <summary>
        /// Returns only the first option set, and throws if _options is null or empty.
        /// MultipleOptions exposes every set.
        /// </summary>
        public string[] Options
        {
            get
            {
                return _options[0];
            }
        }

        /// <summary>
        /// Returns the stored array itself, so changes made by a caller alter this quiz.
        /// </summary>
        public string[][] MultipleOptions
        {
            get
            {
                return _options;
            }
        }

        /// <summary>
        /// 多問式の場合の問題数
        /// </summary>
        [JsonProperty("answer_box")]
        public string AnswerBox { get; private set; }
    }


    [JsonObject(MemberSerialization.OptIn)]
    public class QuizSelectionData
    {
        /// <summary>
        /// 選ぶことのできるクイズの選択肢
        /// </summary>
        [JsonProperty("quiz_attributes")]
        public QuizTypeData[] Attributes { get; private set; }

        /// <summary>
        /// 選択すべきプレイヤーインデックス（配列上のインデックス）
        /// </summary>
        [JsonProperty("turn_user_index")]
        public int TurnUserIndex { get; private set; }

        /// <summary>
        /// Unlike the other keys, this one is camelCase and has a public setter, so code may also
        /// assign it after deserialization.
        /// </summary>
        [JsonProperty("turnCount")]
        public int TurnCount { get; set; }

        [JsonProperty("deck")]
        public CardContents_Josn[][] deck { get; private set; }
    }

    /// <summary>
    /// Public fields are serialized here because each carries JsonProperty under opt-in mode.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CardContents_Josn
    {
        [JsonProperty("player")]
        public int player;
        [JsonProperty("type")]
        public int type;
        [JsonProperty("isUse")]
        public bool isUse;
        [JsonProperty("number")]
        public int number;
        [JsonProperty("index")]
        public int index;
    }

    /// <summary>
    /// Its quiz and turn index are applied together, so Answerer and Quiz change in the same call.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CommonQuizSelectionResultData<TData> : MiniGameJsonData<TData>
        where TData : GameData
    {
        /// <summary>
        /// 選択されたクイズの情報
        /// </summary>
        [JsonProperty("quiz")]
        public QuizData Quiz { get; private set; }

        /// <summary>
        /// 回答するプレイヤーのインデックス（配列上のインデックス）
        /// </summary>
        [JsonProperty("turn_user_index")]
        public int TurnUserIndex { get; private set; }

        /// <summary>
        /// 抽出されたクイズ種別の中で選ばれたもののインデックス
        /// </summary>
        [JsonProperty("quiz_index")]
        public int QuizIndex { get; private set; }


        /// <summary>
        /// Overwrites only the quiz, answerer and selected quiz-type index. Counters, answers and
        /// results are left untouched.
        /// </summary>
        public override void ApplyToDataContext(TData data)
        {
            data.Quiz = Quiz;
            data.AnswererIndex = TurnUserIndex;
            data.SelectedQuizTypeIndex = QuizIndex;
        }
    }

    /// <summary>
    /// Describes one quiz category that can be offered. Instances appear in
    /// QuizSelectionData.Attributes, GameData.AvailableQuizTypes and QuizData.QuizType.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class QuizTypeData
    {
        /// <summary>
        /// クイズのジャンルID
        /// </summary>
        [JsonProperty("genre_type")]
        public int GenreId { get; private set; }

        /// <summary>
        /// クイズのジャンル名（表示用文言）
        /// </summary>
        [JsonProperty("genre_name")]
        public string GenreName { get; private set; }

        /// <summary>
        /// 正答時の報酬数
        /// </summary>
        [JsonProperty("reward_count")]
        public int RewardCount { get; private set; }

        /// <summary>
        /// クイズの難易度（数値は高い方が易しい）
        /// </summary>
        [JsonProperty("level")]
        public int Difficulty { get; private set; }

        /// <summary>
        /// クイズの形態
        /// </summary>
        [JsonProperty("quiz_form")]
        public QuizType QuizType { get; private set; }

        /// <summary>
        /// クイズの形態名（表示用文言）
        /// </summary>
        [JsonProperty("quiz_info")]
        public string QuizTypeName { get; private set; }
    }
    #endregion
}
