/*
 * Carries one paint piece into the gift grid, along with its icon sprite name and a wished-item
 * flag.
 */
using UnityEngine;

using Solnelix.Models;

public class PieceData : BasicGiftData{

	public string spriteName{ get;set;}
	public PaintPieceData PieceInfo { get; private set; }
	public bool IsSelected { get; set; }
	public PieceData(PaintPieceData pInfo,GameItemType itemType):base(itemType)
	{
		PieceInfo = pInfo;
	}

 

}
