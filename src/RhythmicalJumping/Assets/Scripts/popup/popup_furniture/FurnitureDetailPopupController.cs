/*
 * Fills the furniture detail popup straight away from FurnitureData. It then asks the server for
 * the player's own furniture and counts how many entries match this item's Id. The owned-count row
 * stays hidden until that request succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;

namespace ZendeTra
{
	public class FurnitureDetailPopupController : CommonPopupController
	{
		#region SERIALIZE_FIELDS
		[SerializeField]
		protected MyRoomFurnitureIcon m_ItemIcon;

		[SerializeField]
		private UILabel m_ItemName;

		[SerializeField]
		private UILabel m_MainCategory;

		[SerializeField]
		private UILabel m_SubCategory;

		[SerializeField]
		private UILabel m_Message;

		[SerializeField]
		private GameObject m_HaveNumObj;

		[SerializeField]
		private UILabel m_HaveNum;
		#endregion

		#region OVERRIDE
		public override void OnSet (object data)
		{
			Init ();

			var l_Item = data as FurnitureData;
			// A payload that is not FurnitureData leaves the popup initialised but empty.
			if (l_Item == null) {
				return;
			}

			m_ItemIcon.Set (l_Item, false);
			m_ItemName.text = l_Item.Name;
			m_Message.text = l_Item.Description;
			m_MainCategory.text = FurnitureData.MainCategory (l_Item.Type_Main);
			m_SubCategory.text = FurnitureData.SubCategory (l_Item.Type_Main, l_Item.Type_Sub);
			m_HaveNumObj.SetActive (false);

			FurnitureModel.Instance.GetMyFurnitureData ().ContinueWith ((api) => {
			}).OnCompleted ((result) => {
				if (result.Success) {
					var myFurnitures = MyFurniture_LoadSet (result.Result);
					if (myFurnitures != null) {
						// Counts the owned entries whose Furniture_Id equals this item's Id. For
						// example, three matches show "3" and none show "0".
						m_HaveNum.text = myFurnitures.FindAll (f => f.Furniture_Id == l_Item.Id).Count.ToString ("0");
						m_HaveNumObj.SetActive (true);
					}
				}
			});
		}
		#endregion

		/// <summary>
		/// Copies the MyFurniture of each result into a new list, keeping the order. An empty
		/// result gives an empty list rather than null.
		/// </summary>
		private List<MyFurnitureData> MyFurniture_LoadSet (IList<FurnitureModel.Get_MyFurnitureDataResult> a_result)
		{
			var list = new List<MyFurnitureData> ();
			Debug.Log (a_result.Count + "�\u0082̉Ƌ�������");
			if (a_result.Count > 0) {
				for (int i = 0; i < a_result.Count; i++) {
					var myFurniture = a_result [i].MyFurniture;
					list.Add (myFurniture);
				}
			}
			return list;
		}
	}
}
