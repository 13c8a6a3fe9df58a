/*
 * Runs a level-selection page: on Start it loads the available classes, sorts them by mini-game
 * type, gives them to the page controller with a click handler, and starts a coroutine that
 * fetches the player's own rank for each class, one request at a time. Update watches a phase
 * counter. Once the ranks are loaded and no navigation is running, it opens a tutorial popup, and
 * the tutorial callback sets the phase to 0. Clicks do nothing until the ranks are loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Beltelio;
using Solnelix.Models;

public class GameLevelSceneController : global::ZendeTra.TorlaNorPage
{
#pragma warning disable 0169
    [SerializeField]
    GameLevelPageController m_GameLevel;
    List<ClassData> m_data;

#pragma warning restore 0169
    /// <summary>
    /// Maps each class's high-score ranking type to the player's rank, or to -1 when the player is
    /// not on the page or the request returned an error. RequestMyRank fills it and onClick reads
    /// it.
    /// </summary>
    Dictionary<RANKING_TYPE, int> m_Rank;
    List<string> m_ThumbName;


    bool m_IsReady;

    /// <summary>
    /// 1 means waiting to show the tutorial, 2 means the tutorial is showing, and 0 means idle
    /// after it closes. Update ignores every value other than 1.
    /// </summary>
    int m_Phase;

    List<FriendData> ThanksList;

    protected override void Initialize() {
        MissionModel.Instance.RefreshAsync();
    }

    List<ClassData> GetClassData() {
        return MissionModel.Instance.GetAvailableClasses().ToList();
    }

    protected override void OnNavigatedTo(global::Beltelio.UI.NavigationEventArgs e) {

    }

    protected override void OnNavigatingFrom(global::Beltelio.UI.NavigationCancelEventArgs e) {
        if (m_ThumbName != null && m_ThumbName.Count > 0) {
            LiveThumbTexture.Instance.Cancel(m_ThumbName);
        }
    }

    void Start() {
        GlobalUIController.Instance.SetTitle(this);
        GlobalUIController.Instance.HideRightGroupButBackBtn();
        GlobalUIController.Instance.Show(true);

        m_data = GetClassData();
        // The index that the page passes to onClick is read against m_data, so the list must be
        // sorted before SetData gets it.
        m_data.Sort((e1, e2)=> {
            int dif=e1.MiniGameType.CompareTo(e2.MiniGameType);
            return dif;
        });
        m_GameLevel.SetData(m_data, onClick);

        // This must exist before the coroutine starts, because the coroutine's callbacks write
        // into it.
        m_Rank = new Dictionary<RANKING_TYPE, int>();
        StartCoroutine("RequestMyRank");
        m_Phase = 1;
    }

    void Update() {
        switch (m_Phase) {
            case 0:
				break;
            case 1:
                if (!m_IsReady) {
                }
                else {
                    // The phase is not advanced here, so the tutorial check runs again on the next
                    // frame.
                    if (NavigationHelper.Instance.IsNavigating) {
                        break;
                    }

                    CatalogueComp.CreateTutorialPopup(this, TutorialFinish);

                    m_Phase++;
                }
                break;
        }
    }

    void TutorialFinish() {
        m_Phase = 0;
    }

    void onClick(int index) {
        Debug.Log("GameLevelSceneController:onClick(" + index.ToString() + ")");
        if (!m_IsReady) {
            Debug.Log("    Not Ready");
            return;
        }

        // A class with Mastery data opens the level popup after the thanks history loads. Any
        // other class gets a plain prompt.
        if (m_data[index].Mastery != null) {
            // Input is blocked while the thanks history loads. The completion handler lifts the
            // shield only when the fetch fails, and it opens the popup either way with the entries
            // gathered so far.
            GlobalUIController.Instance.EnableNaviShield(true);
            GlobalUIController.Instance.EnableBackKey = false;
            ThanksList = new List<FriendData>();
            // The m_IsReady check above means RequestMyRank has finished its loop before this
            // lookup, which uses the high-score type (total is false).
            int RankData = m_Rank[ConvRankingType(m_data[index].MiniGameType, false)];

            string Rank = RankData.ToString();

            //ThanksListの値入れ
            FriendModel.Instance.GetThanksHistory(m_data[index].MiniGameType)
                .ContinueWith(items => {
                    foreach (var ads in items.Result) {
                        // Each entry gets the sender's id and name, fixed placeholder text and the
                        // full history record.
                        FriendData d = new FriendData(ads.PlayerInfo.Id, ads.PlayerInfo.Name, "1 day ago", "Hello");
                        {
                            ThanksList.Add(d);
                            d.friendProfile = ads;
                            string ID = d.PlayerID.ToString();
                        }
                    }
                })
                .OnCompleted(result => {
                    if (!result.Success) {
                        GlobalUIController.Instance.EnableNaviShield(false);
                    }
                    PopUp.CreateGameLevelPopup(m_data[index], ThanksList, Rank);
                });
        }
        else {
            PopUp.CreateCommonPrompt(Solnelix.SR.GameLevelTitle(m_data[index].Name), Solnelix.SR.GameLevelMsg);
        }
    }

    IEnumerator RequestMyRank() {
        bool done = false;
        int myID = ProfileModel.Instance.CurrentPlayer.BasicInfo.Id;
        // The index advances at the bottom, after each request reports done, so rank requests
        // never overlap.
        for (int i = 0; ; ) {
            done = false;
            RANKING_TYPE type = ConvRankingType(m_data[i].MiniGameType, false);
            RankingModel.Instance.GetMyPage((int)type)
                .ContinueWith(result => {
                    RankingPageData myPage = result.Result;
                    switch ((RANKING_ERROR)myPage.error) {
                        case RANKING_ERROR.OK:
                            if (myPage.rank_list != null) {
                                for (int j = 0; j < myPage.rank_list.Length; j++) {
                                    // Keeps the first entry matching the player's id. The
                                    // ContainsKey guard stops Add from throwing when two classes
                                    // share a ranking type.
                                    if (myPage.rank_list[j].user_id == myID && !m_Rank.ContainsKey(type)) {
                                        m_Rank.Add(type, myPage.rank_list[j].rank);
                                        break;
                                    }
                                }
                            }
                            // If the player was not found on the returned page, the rank is stored
                            // as -1.
                            if (!m_Rank.ContainsKey(type)) {
                                m_Rank.Add(type, -1);
                            }
                            break;
                        case RANKING_ERROR.NOW_CALC:
                        default:
                            if (!m_Rank.ContainsKey(type)) {
                                m_Rank.Add(type, -1);
                            }
                            break;
                    }
                })
                .OnCompleted(result => {
                    if (!result.Success) {
                    }
                    done = true;
                    Debug.Log("RequestMyRank done : [" + type + " : " + m_Rank[type] + "]");
                });

            while (!done) {
                yield return 0;
            }

            // With 3 classes, requests run for i = 0, 1 and 2, and after the third one ++i gives 3
            // and the loop ends.
            if (++i >= m_data.Count) {
                break;
            }
        }

        while (!done) {
            yield return 0;
        }
        // Back navigation and clicks are enabled only after every class has a rank entry.
        IsBackEnable = true;
        m_IsReady = true;
    }

    /// <summary>
    /// Picks the high-score or total ranking type for a mini-game. Any type not listed falls back
    /// to the truck pair. For example, ChainSlot with total set to true returns TOTAL_SLOT.
    /// </summary>
    public static RANKING_TYPE ConvRankingType(MiniGameType type, bool total) {
        RANKING_TYPE Prank = RANKING_TYPE.HIGH_TRUCK;
        RANKING_TYPE Trank = RANKING_TYPE.TOTAL_TRUCK;
        switch (type) {
            case MiniGameType.MagicalWord:
				Prank = RANKING_TYPE.HIGH_WORD;
				Trank = RANKING_TYPE.TOTAL_WORD;
                break;
            case MiniGameType.TruckRunner:
				Prank = RANKING_TYPE.HIGH_TRUCK;
				Trank = RANKING_TYPE.TOTAL_TRUCK;
                break;
            case MiniGameType.ChainSlot:
				Prank = RANKING_TYPE.HIGH_SLOT;
				Trank = RANKING_TYPE.TOTAL_SLOT;
                break;
            case MiniGameType.DAIFUGO:
				Prank = RANKING_TYPE.HIGH_DAIFUGO;
				Trank = RANKING_TYPE.TOTAL_DAIFUGO;
                break;
            case MiniGameType.BINGO:
				Prank = RANKING_TYPE.HIGH_BINGO;
				Trank = RANKING_TYPE.TOTAL_BINGO;
                break;
        }

        if (total) {
            return Trank;
        }
        else {
            return Prank;
        }
    }
}
