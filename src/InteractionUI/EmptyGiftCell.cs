/*
 * Placeholder cell for an empty gift list. It shows a fixed Japanese message for the school or the
 * student source; any other value leaves the label unchanged.
 */
using UnityEngine;
using Solnelix.Models;

// プレゼントがない場合のセル
public class EmptyGiftCell : MonoBehaviour {

	// 項目ラベル
	[SerializeField] private UILabel _msg;

	public enum EmptyType{
		NoGiftFromSchool,//学校からのプレゼントはありません
		NoGiftFromStudent//生徒からのプレゼントはありません
	}


	public void UpdateCell(EmptyType emptyType) {
		
		switch (emptyType) {
		
		case EmptyType.NoGiftFromSchool:
			_msg.text = "学校からのプレゼントはありません";
			break;
		case EmptyType.NoGiftFromStudent:
			_msg.text = "生徒からのプレゼントはありません";
			break;
		}
	}
}
