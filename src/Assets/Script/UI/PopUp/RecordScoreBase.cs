/*
 * Displays one RecordScoreData as a number label and a rank sprite; SetData ignores null,
 * activates both widgets and picks the sprite named rank_ plus the rank, so rank 3 selects rank_3.
 */
using UnityEngine;

//------------------------------------------------------------------------------

public class RecordScoreBase : MonoBehaviour
{
    [SerializeField]
	UILabel m_Number;

    [SerializeField]
    UISprite m_Rank;

    //------------------------------------------------------------------------------

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetData(RecordScoreData data)
    {
        if (data == null) { return; }

        m_Number.gameObject.SetActive(true);
        m_Number.text = data.Number.ToString();

        m_Rank.gameObject.SetActive(true);
        string spriteName = string.Format("rank_{0}", data.Rank);
        m_Rank.spriteName = spriteName;
    }
}
//------------------------------------------------------------------------------
