/*
 * Static wrapper over Google Play Games through Unity's Social API. Initialize activates the
 * platform, SignIn and SignOut record the result in is_login, and is_done marks when a sign-in or
 * sign-out attempt has finished so callers can poll it. ReportProgress posts full progress for
 * each cleared entry of Archive.list when signed in.
 */
using archive;
using UnityEngine;

public class GPG
{
    public static bool is_login = false;

    public static bool is_done = false;

    //Archives
    static string[] ArchiveIDs =
    {
        "ACHIEVEMENT_ID_1",
        "ACHIEVEMENT_ID_2",
        "ACHIEVEMENT_ID_3",
        "ACHIEVEMENT_ID_4",
        "ACHIEVEMENT_ID_5",
        "ACHIEVEMENT_ID_6",
        "ACHIEVEMENT_ID_7",
        "ACHIEVEMENT_ID_8"
    };

    public static void Initialize()
    {
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    public static bool isSignIn()
    {
        Debug.Log("Social.localUser.authenticated : " + Social.localUser.authenticated);

        // Checking also refreshes is_login, which ChangeSignState relies on to choose sign-in or
        // sign-out.
        is_login = Social.localUser.authenticated;

        return Social.localUser.authenticated;
    }

    public static void ChangeSignState()
    {
        // Cleared before toggling; SignIn sets it again in its asynchronous callback, SignOut sets
        // it at once.
        is_done = false;

        if (!is_login)
            SignIn();
        else
            SignOut();
    }

    public static void SignIn()
    {
        Social.localUser.Authenticate(

            (bool success) => 
            {
                is_login = success;
                is_done = true;
            }
        );
    }

    public static void SignOut()
    {
        ((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
        is_login = false;
        is_done = true;
    }

    public static void ShowLeaderBoard()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI
            ("LEADERBOARD_ID");
    }

    public static void ReportProgress()
    {
        if (!is_login)
            return;

        for (int i = 0; i < Archive.list.Count; i++)
        {
            if (Archive.list[i] == null)
                continue;

            if (Archive.list[i].is_clear == 0)
                continue;

            // Entry id 1 maps to index 0; the table has eight IDs, so ids must lie in 1..8.
            Social.ReportProgress(ArchiveIDs[Archive.list[i].id - 1], 100,
                (bool result) => {
                    if (result)
                        Debug.Log("Successfully reported achievement progress");
                    else
                        Debug.Log("Failed to report achievement");
                }
            );
        }
    }
}
