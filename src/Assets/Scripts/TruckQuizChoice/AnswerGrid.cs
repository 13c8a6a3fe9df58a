using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 選択肢のボタンを数に合わせて並べる（2つは縦1列、3~4つは2列、5~6つは3列）
/// </summary>
public class AnswerGrid : MonoBehaviour
{
    private const float GRID_WIDTH = 600.0f;
    private const float CELL_HEIGHT = 115.0f;

    [SerializeField]
    private GameObject m_ItemPrefab;

    private List<GameObject> m_Items;

    public void Init()
    {
        if (m_Items == null)
        {
            m_Items = new List<GameObject>();
        }
        Reset();
    }

    /// <summary>
    /// count 個の選択肢を並べて返す
    /// </summary>
    public GameObject[] Set(int count)
    {
        if (m_Items == null)
        {
            Init();
        }
        Reset();
        for (int i = 0; i < count; i++)
        {
            m_Items.Add(NGUITools.AddChild(gameObject, m_ItemPrefab));
        }

        int columns = (count <= 2) ? 1 : (count <= 4 ? 2 : 3);
        int rows = (count + columns - 1) / columns;
        float cellWidth = GRID_WIDTH / columns;

        var result = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            int col = i % columns;
            int row = i / columns;
            Transform trans = m_Items[i].transform;
            trans.localPosition = new Vector3((col - (columns - 1) * 0.5f) * cellWidth, ((rows - 1) * 0.5f - row) * CELL_HEIGHT, 0.0f);
            trans.localScale = Vector3.one;
            result[i] = m_Items[i];
        }
        return result;
    }

    /// <summary>
    /// 並べたものを片付ける
    /// </summary>
    public void Reset()
    {
        if (m_Items == null)
        {
            return;
        }
        for (int i = 0; i < m_Items.Count; i++)
        {
            if (m_Items[i] != null)
            {
                Destroy(m_Items[i]);
            }
        }
        m_Items.Clear();
    }
}
