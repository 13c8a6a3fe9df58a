/*
 * Pairs an owned item object with its gift type; the constructor always overwrites
 * IsNeedHaveNumber's default of true.
 */
using UnityEngine;
using Solnelix.Models;

public class MyItemData : BasicGiftData
{
    public MyItemData(object item, GameItemType itemType, bool isNeedNumber) : base(itemType) 
    {
        Item = item;
        IsNeedHaveNumber = isNeedNumber;
    }

    public object Item { get; private set; }
    public bool IsNeedHaveNumber = true;
}
