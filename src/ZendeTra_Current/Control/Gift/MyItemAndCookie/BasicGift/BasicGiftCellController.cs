/*
 * Fills one table cell with a grid of gift icons whose child count matches the data count. It
 * reuses existing grid children, adds new ones from _prefabGift and destroys any extras. After the
 * grid repositions, it resizes the background sprite to cover the number of grid rows in use.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;

public class BasicGiftCellController : MonoBehaviour
{
    public const int NUM_PER_ROW = 4;

    [SerializeField]
    protected GameObject _prefabGift;

    [SerializeField]
    protected UIGrid _giftGrid;

    [SerializeField]
    protected UISprite _backgroundSprite;

    public virtual void UpdateCellData<T, U>(List<T> basicDataList, bool isTouchable) where T : BasicGiftData where U : BasicGiftController
    {
        int needCount = basicDataList.Count;
        int giftGridCount = _giftGrid.GetChildList().Count;
        List<Transform> childList = _giftGrid.GetChildList();
        int minNum = Mathf.Min(needCount, giftGridCount);
        for (int i = 0; i < minNum; i++)
        {
            Transform t = childList[i];
            U controller = t.GetComponent<U>();
            T data = basicDataList[i];
            controller.UpdateGiftData(data, isTouchable);
        }

        if (needCount > giftGridCount)
        {
            for (int i = giftGridCount; i < needCount; i++)
            {
                T data = basicDataList[i];
                GameObject go = NGUITools.AddChild(_giftGrid.gameObject, _prefabGift);
                // New children are activated in case the prefab is stored inactive.
                if (!go.activeSelf)
                {
                    go.SetActive(true);
                }
                go.GetComponent<U>().UpdateGiftData(data, isTouchable);
            }
        }
        else if (needCount < giftGridCount)
        {
            // Extras are removed from the end backwards, so indices below needCount stay valid
            // while the list shrinks.
            for (int i = giftGridCount - 1; i >= needCount; i--)
            {
                Transform t = childList[i];
                childList.Remove(t);
                NGUITools.Destroy(t.gameObject);
            }
        }

        _giftGrid.repositionNow = true;

        if (needCount == 0)
        {
            // With no gifts, the background keeps its previous size.
            return;
        }

        int maxPerLine = _giftGrid.maxPerLine;
        float cellHeight = _giftGrid.cellHeight;
        // The height is the number of whole grid rows times cellHeight, plus 10. For example, 5
        // gifts with maxPerLine 4 and cellHeight 150 give ceil(1.25) = 2 rows, which is 310.
        float tannedHeight = Mathf.CeilToInt((float)needCount / maxPerLine) * cellHeight + 10;
        Vector2 pos = _backgroundSprite.gameObject.transform.localPosition;
        // The rect keeps the sprite's width centred on its current x and hangs down from its
        // current y by the new height.
        _backgroundSprite.SetRect(pos.x - _backgroundSprite.localSize.x / 2, pos.y - tannedHeight, _backgroundSprite.localSize.x, tannedHeight);
    }
}
