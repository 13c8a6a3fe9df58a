/*
 * Gift-grid cell for owned items that uses BasicGiftCellController unchanged.
 */
using UnityEngine;
using Solnelix.Models;

public class MyItemCellController : BasicGiftCellController
{
}
