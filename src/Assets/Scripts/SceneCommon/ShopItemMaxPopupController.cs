/*
 * Shows the error popup for a full avatar-equipment or room-item inventory and routes the player
 * onward. OnSet reads the item type, an optional close callback and data for the room scene, and
 * installs a default close action per type when no callback is given. Start gets the owned count
 * and capacity, from the profile for avatars or from the furniture API for room items, fills the
 * labels and pops the frame in. The buy, sell and back buttons all end in OnBackTap, which shrinks
 * the frame and runs the close action with the chosen type before closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq ;
using Solnelix;
using Solnelix.Models;
using ZendeTra;
using Beltelio;
using Beltelio.UI;

public class ShopItemMaxPopupController : PopupBase
{
	public enum MaxPopupCloseType
	{
		Cancel, 
		BuyItem,
		SellItem,
	}

	public enum OverItemType
	{
		RoomItem,
		Avater,
	}
	
	[SerializeField]
	protected GameObject Base;
	
	[SerializeField]
	protected Camera Camera;
	
	[SerializeField]
	private UILabel _title;
	
	[SerializeField]
	private UILabel _content;

	[SerializeField]
	private UILabel _message;

	[SerializeField]
	private UILabel _count;
	
	[SerializeField]
	private UILabel _buyBtn;

	[SerializeField]
	private UILabel _sellBtn;

	/// <summary>
	/// The on close action 
	/// </summary>
	private Action<MaxPopupCloseType> _onCloseAction;
	/// <summary>
	/// Left at Cancel, the first enum member, unless the buy or sell button sets it before closing.
	/// </summary>
	private MaxPopupCloseType _closeType;
	private bool _isCloseAnimation;

	/// <summary>
	/// Stays Avater when OnSet gets no dictionary.
	/// </summary>
	private OverItemType _overItemType = OverItemType.Avater;

	public override void Config(int baseCameraDepth, Vector3 position){
		Camera.depth += baseCameraDepth;
		this.transform.localPosition = position;
	}

	public override void OnSet(object data)
	{
		var tmpData = data as Dictionary<string, object>;

		var roomItemsSellSceneToSendData = default(object);

		if(tmpData != default(Dictionary<string, object>))
		{
			roomItemsSellSceneToSendData = tmpData["OnCloseSendItem"];

			this._overItemType =  (OverItemType)((int)tmpData["OverItemType"]);
			this._onCloseAction = (Action<MaxPopupCloseType>)tmpData["OnClose"];
		}

		// A caller-supplied OnClose replaces both default actions below.
		if(this._onCloseAction != default(Action<MaxPopupCloseType>))
		{
			return;
		}

		switch (this._overItemType)
		{
		case OverItemType.Avater:
			this._onCloseAction = AvaterCloseActionBase;
			break;
		case OverItemType.RoomItem:
			// The lambda captures the OnCloseSendItem value so it reaches the room scene's move
			// data when the sell choice is made.
			this._onCloseAction = (closeType) =>
			{
				RoomCloseActionBase(closeType, roomItemsSellSceneToSendData);
			};
			break;
		}
	}

	IEnumerator Start()
	{
		// Hidden at zero scale while counts load; it is set to 0.2 and tweened to full size only
		// after the labels are filled.
		Base.transform.localScale = Vector3.zero;

		var haveCount = default(int);
		var capacityCount = default(int);
		var itemTypeName = default(string);
		var capacityUpName = default(string);

		if(this._overItemType == OverItemType.Avater)
		{
			haveCount = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.Equipments.Count();
			capacityCount = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.EquipmentCapacity;
			
			itemTypeName = ItemTypeData.GetItemData((int)Solnelix.Models.GameItemType.Equipment).name;
			capacityUpName = ItemTypeData.GetItemData((int)Solnelix.Models.GameItemType.EquipmentCapacity).name;
		}
		else if(this._overItemType == OverItemType.RoomItem)
		{
			var response= default(IList<FurnitureModel.Get_MyFurnitureDataResult>) ;
			var isBreak = false;
			yield return FurnitureModel.Instance.GetMyFurnitureData()
				.ContinueWith(api =>
				              {
					return ;
				})
					.OnCompleted((result) =>
				             {
					if(result.Success == true)
					{
						// Copies the result into a new list; once response is non-null the wait
						// loop below ends.
						response = new List<FurnitureModel.Get_MyFurnitureDataResult>(result.Result);
					}
					else
					{
						isBreak = true;
					}
				});
			
			// Polls once per frame; a failed request sets isBreak and the popup closes as Cancel
			// without showing, and Close here does not run the close action.
			while(response == default(IList<FurnitureModel.Get_MyFurnitureDataResult>))
			{
				if(isBreak == true)
				{
					this.Close(CloseType.Cancel);
					yield break;
				}

				yield return 0;
			}

			haveCount = response.Count();
			capacityCount = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.BasicInfo.FurnitureCapacity;

			itemTypeName = ItemTypeData.GetItemData((int)Solnelix.Models.GameItemType.RoomItem).name;
			capacityUpName = ItemTypeData.GetItemData((int)Solnelix.Models.GameItemType.RoomItemCapacity).name;
		}
		else
		{
			this.Close(CloseType.Cancel);
			yield break;
		}

		// The labels combine itemTypeName, capacityUpName and the two counts, for example 30 owned
		// against a capacity of 30 on the count line.
		this._title.text = "エラー";
		this._content.text = string.Format("[e90b0b]{0}所持枠がいっぱいです。[-]", itemTypeName);
		this._message.text = string.Format("{0}を購入するか、売却を行って\n{1}所持枠を空けてください。", capacityUpName, itemTypeName);
		this._count.text = string.Format("所持数{0} / 所持枠{1}", haveCount, capacityCount);
		this._buyBtn.text = string.Format("{0}を増やす", capacityUpName);
		this._sellBtn.text = string.Format("{0}を売却", itemTypeName);
		
		SoundManager.Instance.PlaySE("Sound/SE/se_window_pop");
		Base.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
		Holoville.HOTween.HOTween.To( Base.transform, 0.3f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one).Ease(Holoville.HOTween.EaseType.EaseOutBack));
	}

	/// <summary>
	/// アバター
	/// Avaters the close action base.
	/// </summary>
	public static void AvaterCloseActionBase(MaxPopupCloseType selectType)
	{
		// Buy reuses the shop page's item click when that page is current, otherwise navigates to
		// it with the ShopItemChange type; sell opens the closet scene; Cancel does nothing.
		if(selectType == MaxPopupCloseType.BuyItem)
		{
			if(NavigationHelper.Instance.isCurrentType(typeof(ShopPage)))
			{
				ShopPage.Instance.OnItemClick();
			}
			else
			{
				NavigationHelper.Instance.Navigate(typeof(ShopPage), ShopPage.ShopType.ShopItemChange.ToString(), null, 0.5f, true);
			}
		}
		else if(selectType == MaxPopupCloseType.SellItem)
		{
			NavigationHelper.Instance.Navigate(typeof(CharaClosetSceneController), true, false);
		}
	}

	/// <summary>
	/// 部屋ようアイテム
	/// Rooms the close action base.
	/// </summary>
	/// <param name="selectType">Select type.</param>
	/// <param name="roomItemsSellSceneToSendData">Room items sell scene to send data.</param>
	public static void RoomCloseActionBase(MaxPopupCloseType selectType, object roomItemsSellSceneToSendData)
	{
		if(selectType == MaxPopupCloseType.BuyItem)
		{
			if(NavigationHelper.Instance.isCurrentType(typeof(ShopPage)))
			{
				ShopPage.Instance.OnItemClick();
			}
			else
			{
				NavigationHelper.Instance.Navigate(typeof(ShopPage), ShopPage.ShopType.ShopItemChange.ToString(), null, 0.5f, true);
			}
		}
		else if(selectType == MaxPopupCloseType.SellItem)
		{
			// The move data carries the current profile's basic info, the current scene type and
			// the caller's item data.
			NavigationHelper.Instance.Navigate(typeof(MyRoomSceneController), 
		                                   new MyRoomSceneMoveData(SystemManager.Instance.CurrentProfile.BasicInfo, NavigationHelper.Instance.CurrentSceneType, roomItemsSellSceneToSendData),
		                                   null, 
		                                   0.5f, 
		                                   true);
		}
	}

	public void OnBuyButton()
	{
		if(this._isCloseAnimation == true)
		{
			return;
		}

		// Set before OnBackTap so the tween's completion hands BuyItem to the close action.
		this._closeType = MaxPopupCloseType.BuyItem;

		this.OnBackTap();
	}

	public void OnSellButton()
	{
		if(this._isCloseAnimation == true)
		{
			return;
		}

		this._closeType = MaxPopupCloseType.SellItem;

		this.OnBackTap();
	}

	public void OnBackTap()
	{
		if(this._isCloseAnimation == true)
		{
			return;
		}

		// Never cleared, since the popup closes at the end of the tween; it blocks every button
		// after the first press.
		this._isCloseAnimation = true;

		SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
		
		Holoville.HOTween.HOTween.To( Base.transform, 0.3f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.zero).Ease(Holoville.HOTween.EaseType.EaseInBack).OnComplete(
			delegate()
			{
				// The close action runs before Close and before the back key is restored.
				if(this._onCloseAction != default(Action<MaxPopupCloseType>))
				{
					this._onCloseAction(this._closeType);
				}
				
				Close(CloseType.Ok);
				
				GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
			}));
	}
}
