using UnityEngine;
using System.Collections;
using System.Linq;

public class SlotBeginAnimeController : MonoBehaviour
{
    #region IN_PCHVIEW

    [SerializeField]
    /// <summary>
    /// The m_ character CTRL property
    /// </summary>
    private SlotTeamController m_CharaCtrl;
    [SerializeField]
    /// <summary>
    /// The machine anime control property
    /// </summary>
    private SlotMachineAnimation machineAnimeControl;

    [SerializeField]
    /// <summary>
    /// The slot list property
    /// </summary>
    private SlotReelController[] slotList;

    [SerializeField]
    /// <summary>
    /// The selection control property
    /// </summary>
    private SlotSelectionController selectionControl;

    [SerializeField]
    /// <summary>
    /// The m_ slot dummy property
    /// </summary>
    private TextAsset m_SlotDummy;

    #endregion

    /// <summary>
    /// The m_ handle indexes property
    /// </summary>
    private int[] m_HandleIndexes;

    /// <summary>
    /// I run start anim.
    /// </summary>
    /// <returns>The run start anim.</returns>
    /// <param name="handleIndex">Handle index.</param>
    public IEnumerator IRunStartAnim(int[] handleIndex)
    {
        // Stored for IsMyIndexHandle, which the reel setup below queries.
        m_HandleIndexes = handleIndex;
        machineAnimeControl.ResetMachineAnime(0);

        // The shutters go into select mode before any reel receives data. The 0.5 s wait lets
        // their 0.2 s tweens finish.
        for (int i = 0; i < 4; i++)
        {
            selectionControl.ShatterSelectMode(i);
        }
        yield return new WaitForSeconds(0.5f);
        // The comma-separated dummy asset fills the reels with placeholder content for the opening
        // spin.
        string[] dummyText = HelperScript.GetArrayStringListFrom(m_SlotDummy.text, ',');

        for (int i = 0; i < 4; i++)
        {
            // handleIndex needs at least 4 entries, one per reel.
            slotList[i].InitFirstTimeData(dummyText, i, m_HandleIndexes[i], IsMyIndexHandle(i));
        }

        SoundManager.Instance.PlaySE("Sound/SE/se_falling", 1f, false);
        // Started rather than yielded, so the character animation runs alongside the 0.6 s wait.
        StartCoroutine(m_CharaCtrl.IShowStartGameAnim());
        yield return new WaitForSeconds(0.6f);
        for (int i = 0; i < slotList.Length; i++)
        {
            slotList[i].FirstTimeMoveToCenter(i);
        }

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < slotList.Length; i++)
        {
            selectionControl.ShatterOpenMode(i, null);
        }

        yield return new WaitForSeconds(0.3f);

        // A combo of -1 maps to the blue sprites in GetLightColor, so every lamp turns blue.
        machineAnimeControl.ShowCorrectAnime(-1);
        yield return new WaitForSeconds(0.2f);
    }

    bool IsMyIndexHandle(int playerIndex)
    {
        // True when playerIndex appears anywhere in the array as a value, not only at its own
        // position.
        return m_HandleIndexes.Any(s => s == playerIndex);
    }
}
