/*
 * Holds the animator state names used for character animations as string constants, so callers can
 * refer to a state by constant instead of repeating the literal. Each value is meant to match a
 * state name exactly, so changing a string here changes which state the code asks for.
 */
using UnityEngine;


/// <summary>
/// Most constants end in "Anime", and the rest add a numeric suffix such as "02" or a word such as
/// "Wait". Code that selects an animation by name has to pass these exact strings.
/// </summary>
public class CharaAnimeName
{
    public const string CHARA_ANIME_STAND = "StandAnime";
    public const string CHARA_ANIME_WALK = "WalkAnime";
    public const string CHARA_ANIME_SAD = "SadAnime";
    public const string CHARA_ANIME_ANGRY = "AngryAnime";
    public const string CHARA_ANIME_DANCE = "DanceAnime";
    public const string CHARA_ANIME_HAPPY = "HappyAnime";
    public const string CHARA_ANIME_JUMP = "JumpAnime";
    public const string CHARA_ANIME_LOVE = "LoveAnime";
    public const string CHARA_ANIME_TIRED = "TiredAnime";
    public const string CHARA_ANIME_KICKIN = "KickInAnime";
    public const string CHARA_ANIME_SLEEP = "SleepAnime";
    public const string CHARA_ANIME_SNEEZE = "SneezeAnime";
    public const string CHARA_ANIME_HAND_SWING = "BothHandSwingAnime";
    /// <summary>
    /// The constant name leaves out the ANIME part, but its value follows the same "…Anime" pattern
    /// as the others.
    /// </summary>
    public const string CHARA_JUMP_TO_MACHINE = "JumpToMachineAnime";
    public const string CHARA_ANIME_RUN = "RunAnime";
    public const string CHARA_ANIME_RESET = "ResetAnime";
    public const string CHARA_ANIME_JUMP_SELECT = "JumpSelectAnime";
    /// <summary>
    /// This holds the same string as CHARA_ANIME_JUMP_SELECT, so both constants currently select
    /// the same animation state.
    /// </summary>
    public const string CHARA_ANIME_JUMP_SELECT_2 = "JumpSelectAnime";//仮
    public const string CHARA_ANIME_NO_TIME = "NoTimeAnime";

    public const string CHARA_ANIME_SHOCK = "ShockAnime";
    public const string CHARA_ANIME_USING_SKILL = "UsingSkillAnime";
    public const string CHARA_ANIME_SLOT_FALLING = "SlotFallingAnime";
    public const string CHARA_ANIME_SLOT_LAND = "SlotLandAnime";
    public const string CHARA_ANIME_ANGRY2 = "AngryAnime02";
    public const string CHARA_ANIME_BOW = "BowAnime";
    public const string CHARA_ANIME_CONFUSE = "ConfuseAnime";
    public const string CHARA_ANIME_CROUCH = "CrouchAnime";
    public const string CHARA_ANIME_DROOP = "DroopAnime";
    public const string CHARA_ANIME_EHEHE = "EheheAnime";
    public const string CHARA_ANIME_GOODLUCK = "GoodluckAnime";
    public const string CHARA_ANIME_HELLO = "HelloAnime";
    public const string CHARA_ANIME_KISS = "KissAnime";
    public const string CHARA_ANIME_NEVERGIVEUP = "NeverGiveUpAnime";
    public const string CHARA_ANIME_NICE = "NiceAnime";
    public const string CHARA_ANIME_PRESENT = "PresentAnime";
    public const string CHARA_ANIME_SURE = "SureAnime";
    public const string CHARA_ANIME_SWAG = "SwaggeringAnime";
    public const string CHARA_ANIME_UMMM = "UmmmAnime";
    public const string CHARA_ANIME_WAIWAI = "WaiwaiAnime";
    public const string CHARA_ANIME_SITDOWN = "SitDownAnime";
    /// <summary>
    /// The "Wait" suffix comes after "Anime" here, unlike the other names, so it must be written
    /// exactly as given.
    /// </summary>
    public const string CHARA_ANIME_SITDOWN_WAIT = "SitDownAnimeWait";
    public const string CHARA_ANIME_SNEEZE02 = "SneezeAnime02";
}
