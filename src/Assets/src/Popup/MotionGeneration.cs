/*
 * Chooses character animation names. Rand draws a weighted animation set, Anime maps an index to a
 * single name, and AnimeSet maps a set index to an array of names, where some sets repeat one name
 * several times.
 */
using System.Linq;
using UnityEngine;

public class MotionGeneration
{
	public static string[] Rand()
	{
		// Integer Range excludes the upper bound, so rand runs from 1 to 100. Set 0 gets 5 values,
		// set 1 gets 20, and sets 2 to 6 get 15 each; e.g. rand 30 picks set 2.
		int rand = Random.Range(1, 101);
		if(rand < 6) {
			return AnimeSet(0);
		} else if(rand < 26) {
			return AnimeSet(1);
		} else if(rand < 41) {
			return AnimeSet(2);
		} else if(rand < 56) {
			return AnimeSet(3);
		} else if(rand < 71) {
			return AnimeSet(4);
		} else if(rand < 86) {
			return AnimeSet(5);
		} else if(rand < 101) {
			return AnimeSet(6);
		}
		return null;
	}

	public static string Anime(int index)
	{
		string[] animes = {
			"StandAnime",
			"WalkAnime",
			"SadAnime",
			"AngryAnime",
			"DanceAnime",
			"HappyAnime",
			"JumpAnime",
			"LoveAnime",
			"TiredAnime",
			"KickInAnime",
			"SleepAnime",
			"SneezeAnime",
			"BothHandSwingAnime",
			"JumpToMachineAnime",
			"RunAnime",
			"ResetAnime",
			"JumpSelectAnime",
			"JumpSelectAnime",
			"NoTimeAnime",
			"ShockAnime",
			"UsingSkillAnime",
			"SlotFallingAnime",
			"SlotLandAnime",
		};
		// Any index of 23 or more falls back to StandAnime.
		if(index < animes.Length) {
			return animes[index];
		}
		return "StandAnime";
	}

	public static string[] AnimeSet(int index)
	{
		switch(index) {
		case 0: Debug.Log("AnimeSet : CHARA_ANIME_HAPPY"); return new string[]{"HappyAnime"};
		case 1: Debug.Log("AnimeSet : CHARA_ANIME_HAND_SWING"); return new string[]{"BothHandSwingAnime"};
		case 2: Debug.Log("AnimeSet : CHARA_ANIME_SLEEP"); return Enumerable.Repeat("SleepAnime", 5).ToArray();
		case 3: Debug.Log("AnimeSet : CHARA_ANIME_SNEEZE"); return new string[]{"SneezeAnime"};
		case 4: Debug.Log("AnimeSet : CHARA_ANIME_KICKIN"); return new string[]{"KickInAnime"};
		case 5: Debug.Log("AnimeSet : CHARA_ANIME_DANCE"); return Enumerable.Repeat("DanceAnime", 3).ToArray();
		case 6: Debug.Log("AnimeSet : CHARA_ANIME_ANGRY"); return new string[]{"AngryAnime"};
		}
		// Any index outside 0 to 6 returns a single StandAnime.
		Debug.Log("AnimeSet : CHARA_ANIME_STAND"); return new string[]{"StandAnime"};
	}
}
