/*
 * Runs the single-answer panel: it lays out one ItemOneChoiceScript per option in a grid. When a
 * result comes in, it locks every item and marks only the chosen one.
 */
using UnityEngine;
using Solnelix.MiniGames;

public class TruckOneChoiceController : TruckBaseChoiceController
{
    [SerializeField]
    private AnswerGrid m_GridObject;

    private static readonly Vector2 SIZE_2_OBJ = new Vector2(580, 105);
    private static readonly Vector2 SIZE_3_OBJ = new Vector2(280, 105);

    public override void Reset()
    {
        base.Reset();
        m_GridObject.Reset();
    }

    public override void RecvSelectItem(int index, TruckRunnerData data)
    {
        // Every item is disabled first, so no other option can be clicked once the answer is
        // settled.
        for (int itemIndex = 0; itemIndex < m_Items.Count; itemIndex++)
        {
            m_Items[itemIndex].SetDisableState();
        }
        m_Items[index].Select(data);
    }

    protected override void SetItemData(string[] choices)
    {
        m_GridObject.Init();
        var arrObj = m_GridObject.Set(choices.Length);
        for (int index = 0; index < arrObj.Length; index++)
        {
            var item = arrObj[index].GetComponent<ItemOneChoiceScript>();
            item.Init(index, choices[index], OnSelectItem);
            item.gameObject.SetActive(true);

            m_Items.Add(item);

            // Two options get the wide 580 background, and three or four get the 280 one. Any
            // other count keeps the prefab size.
            if(choices.Length == 2)
            {
                item.SetBackgroundSize(SIZE_2_OBJ);
            }
            else if(choices.Length == 3)
            {
                item.SetBackgroundSize(SIZE_3_OBJ);
            }
            else if (choices.Length == 4)
            {
                item.SetBackgroundSize(SIZE_3_OBJ);
            }
        }
    }
}
