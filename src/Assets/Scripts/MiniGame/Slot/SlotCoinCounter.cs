/*
 * Creates count digit objects under the grid at 80% scale and adds each one's first child sprite
 * to the inherited Numbers list.
 */
using UnityEngine;

public class SlotCoinCounter : NumberDisplayController
{
    #region IN_PUBLIC_METHODS

    protected override void CreateObj(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject obj = NGUITools.AddChild(m_Grid.gameObject, m_NumberPrefab);
            obj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            Numbers.Add(obj.transform.GetChild(0).GetComponent<UISprite>());
        }
    }
    #endregion
}
