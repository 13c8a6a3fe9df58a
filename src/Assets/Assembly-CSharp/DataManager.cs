/*
 * Keeps a first-run flag in the PlayerPrefs key "new" that Init seeds, IsFirstRun consumes and
 * Reset rearms.
 */
using UnityEngine;

public class DataManager
{
    public enum STATE
    {
        FIRST,
        NOT_FIRST,
        MAX
    }

    public static void Init()
    {
        if (PlayerPrefs.GetInt("new", -1) <= 0)
        {
            PlayerPrefs.SetInt("new", 0);
        }
    }

    public static bool IsFirstRun()
    {
        int getKey = PlayerPrefs.GetInt("new", -1);
        // Written before returning, so only one call after Init or Reset sees 0.
        PlayerPrefs.SetInt("new", 1);
        return (getKey == 0);
    }


    public static void Reset()
    {
        PlayerPrefs.SetInt("new", 0);
    }
}
