/*
 * Game Center counterpart of achievement reporting. Initialize authenticates and stores the result
 * in is_login. ReportProgress, when logged in, turns on the completion banner and loads the
 * achievement descriptions, and ProcessLoadedAchievements reports full progress for each
 * description whose matching Archive entry is cleared.
 */
using archive;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenter
{
    public static bool is_login = false;

    public static void Initialize()
    {
        Social.localUser.Authenticate(
            (bool success) => {
            is_login = success;
        });
    }

    public static void ReportProgress()
    {
        if (!is_login)
            return;

        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);

        Social.LoadAchievementDescriptions(ProcessLoadedAchievements);
    }

    static void ProcessLoadedAchievements(IAchievementDescription[] achievements)
    {
        if (achievements.Length == 0)
            Debug.Log("Error: no achievements found");
        else
            Debug.Log("Got " + achievements.Length + " achievements");

        for (int i = 0; i < achievements.Length; i++ )
        {
            //達成済みの実績を取得する
            ArchiveContents content =
                Archive.list.Find(
                    (ArchiveContents a) => { return a.id == i + 1; });

            if (content == null)
                continue;

            if (content.is_clear == 0)
                continue;

            Social.ReportProgress(achievements[i].id, 100,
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
