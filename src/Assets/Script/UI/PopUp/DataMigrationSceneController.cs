/*
 * Shows the player's take-over record as three scores with ranks (diamond, friend point, level)
 * plus a serial code. Start fetches the current state, fills m_Data and the record widgets through
 * SetData, enables the code button only when a code exists, then sets up the global UI.
 * OnClickRegist asks for confirmation; on yes, onClickYes registers, refreshes the same data and,
 * on success, shows the entry popup with the code. OnClickCode hands the scores and code to the
 * confirm popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Beltelio.UI;
using ZendeTra;
using YJRestrictionLib;

using Solnelix.Models;

//------------------------------------------------------------------------------

public class DataMigrationSceneController : TorlaNorPage
{
    [SerializeField]
    List<RecordScoreBase> m_Record;

    /// <summary>
    /// Scores in display order: diamond, friend point, level; OnClickCode passes this list to the
    /// confirm popup.
    /// </summary>
    List<RecordScoreData> m_Data;

    [SerializeField]
    UIButton m_CodeButton;
    /// <summary>
    /// Serial code from the last take-over reply; a null or empty code disables m_CodeButton.
    /// </summary>
    string m_Code;

    //------------------------------------------------------------------------------

    protected override void Initialize ()
    {
    }

    protected override void OnNavigatedTo (NavigationEventArgs e)
    {
    }

    /// <summary>
    /// Fetches the current take-over state under the loading indicator, waits for its completion
    /// flag, then configures the global UI and enables back navigation.
    /// </summary>
    IEnumerator Start()
    {
        LoadingController.Instance.ShowBigLoading();

        m_Data = new List<RecordScoreData>();

        bool done = false;
        TakeOverModel.Instance.GetTakeOverShow().ContinueWith(result =>
            {
                TakeOverResult res = result.Result;
                SetData(res);
                CheckCode();

            }).OnCompleted(result =>
                {
                    if (!result.Success) {
                    }
                    Debug.Log("GetTakeOverShow done.");

                    done = true;
                });
        while (done == false) {
            yield return null;
        }

        LoadingController.Instance.HideBigLoading();
        yield return new WaitForEndOfFrame();
        ChatController.Instance.Show(false);

        GlobalUIController.Instance.SetTitle(this);
        GlobalUIController.Instance.HideRightGroupButBackBtn();
        GlobalUIController.Instance.Show(true);

        IsBackEnable = true;
    }

    void CheckCode()
    {
        if (m_Code != null && m_Code.Length > 0)
        {
            m_CodeButton.isEnabled = true;
        }
        else
        {
            m_CodeButton.isEnabled = false;
        }
    }

    void SetData(TakeOverResult res)
    {
        if (res == null)
        {
            for (int i = 0; i < m_Record.Count; i++)
            {
                // Without a reply each widget gets a random score from 0 to 49999 and a rank from
                // 5 down to 1; e.g. 23456 gives 5 - 2 = 3.
                int num = UnityEngine.Random.Range(0, 50000);
                int rank = 5 - (num / 10000);
                RecordScoreData d = new RecordScoreData(num, rank);
                m_Record[i].SetData(d);
                m_Data.Add(d);
            }
        }
        else
        {
            m_Data.Clear();
            // The order matters: record widget i shows m_Data[i], so widgets past the third get
            // nothing.
            RecordScoreData dataDia = new RecordScoreData(res.point.diamond, res.rank.ConvStrToNum(TakeOverRank.Type.DIAMOND));
            m_Data.Add(dataDia);
            RecordScoreData dataFri = new RecordScoreData(res.point.friend_point, res.rank.ConvStrToNum(TakeOverRank.Type.FRIEND));
            m_Data.Add(dataFri);
            RecordScoreData dataLev = new RecordScoreData(res.point.level, res.rank.ConvStrToNum(TakeOverRank.Type.LEVEL));
            m_Data.Add(dataLev);
            m_Code = res.serial_code;

            for (int i = 0; i < m_Record.Count; i++)
            {
                if (i < m_Data.Count)
                {
                    m_Record[i].SetData(m_Data[i]);
                }
            }
        }
    }

    //----

    void onClickYes() {
        // The shield stays up until the register request completes; the entry popup with the new
        // code opens only on success.
        GlobalUIController.Instance.EnableNaviShield(true);
        TakeOverModel.Instance.GetTakeOverRegist().ContinueWith(result =>
            {
                TakeOverResult res = result.Result;
                SetData(res);
                CheckCode();

            }).OnCompleted(result =>
                {
                    Debug.Log("GetTakeOverShow done.");
                    GlobalUIController.Instance.EnableNaviShield(false);

                    if (!result.Success) {
                    }
                    else {
                        Dictionary<string, object> dict = new Dictionary<string, object>();
                        dict.Add("Code", m_Code);

                        PopUp.CreateDataMigEntryPopup(dict);
                    }
                });
    }

    void onClickNo() {
    }

    //----

    public void OnClickRegist()
    {
        PopUp.CreateCommonPopup("実績登録確認", "実績登録をしますか？\n既に登録済みの場合、\n実績が上書きされます。", onClickYes, onClickNo);
    }

    public void OnClickCode()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("Record", m_Data);
        dict.Add("Code", m_Code);

        PopUp.CreateDataMigConfirmPopup(dict);
    }
}

//------------------------------------------------------------------------------

public class RecordScoreData
{
    public int Number;
    public int Rank;
    public RecordScoreData(int num, int rank)
    {
        Number = num;
        Rank = rank;
    }
}
//------------------------------------------------------------------------------
