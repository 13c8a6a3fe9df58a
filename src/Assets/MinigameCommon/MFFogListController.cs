using UnityEngine;

/// <summary>
/// 画面の左右にかかる霧（MFFogController）をまとめて動かす。正解するたびに霧が濃くなる
/// </summary>
public class MFFogListController : MonoBehaviour
{
    private const float MAX_DEEP = 1f;

    [SerializeField]
    private MFFogController[] m_Fogs;

    /// <summary>
    /// 霧ごとの画像名（m_Fogs と同じ順）
    /// </summary>
    [SerializeField]
    private string[] m_ImageNames;

    private float m_StartDeep;
    private float m_Deep;

    /// <summary>
    /// 霧を出す
    /// </summary>
    public void DoStart(float deep)
    {
        m_StartDeep = deep;
        m_Deep = deep;
        for (int i = 0; i < m_Fogs.Length; i++)
        {
            if (m_ImageNames != null && i < m_ImageNames.Length)
            {
                m_Fogs[i].DoStart(m_ImageNames[i]);
            }
            else
            {
                m_Fogs[i].Show();
            }
            m_Fogs[i].SetAlpha(m_Deep);
        }
    }

    /// <summary>
    /// 霧を濃くする
    /// </summary>
    public void AddDeep(float deep)
    {
        m_Deep = Mathf.Min(MAX_DEEP, m_Deep + deep);
        for (int i = 0; i < m_Fogs.Length; i++)
        {
            m_Fogs[i].Show();
            m_Fogs[i].SetAlpha(m_Deep);
        }
    }

    /// <summary>
    /// 霧を晴らす（濃さは最初に戻る）
    /// </summary>
    public void Hide()
    {
        m_Deep = m_StartDeep;
        for (int i = 0; i < m_Fogs.Length; i++)
        {
            m_Fogs[i].Hide();
        }
    }

    public void DoDispose()
    {
        if (m_Fogs == null)
        {
            return;
        }
        for (int i = 0; i < m_Fogs.Length; i++)
        {
            m_Fogs[i].DoDispose();
        }
        m_Fogs = null;
    }
}
