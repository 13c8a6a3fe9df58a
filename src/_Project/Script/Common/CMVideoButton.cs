/*
 * Shows a button that offers an item reward for watching a Unity Ads video. Start hides the button
 * and stops if the feature flag is off or the tutorial is running. Otherwise it asks the server
 * whether this scene's video was already watched. If not, it fetches the scene's incentive, stores
 * it through SetReward and shows the button. A click opens a yes/no popup; the first choice
 * records the watch, plays the ad, and hides the button when the ad reports finished. OnFinish
 * runs after either choice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Solnelix;
using Solnelix.Models;

public class CMVideoButton : MonoBehaviour {

    [SerializeField]
    private GameObject m_Base;
    [SerializeField]
	private UIButton m_Button;
	[SerializeField]
	private UISprite m_IconType;

    private Solnelix.Models.GameItemType m_ItemType;

    private string m_ItemName;
    private int m_Amount;
    /// <summary>
    /// Scene id sent to the ad server calls; it is LOBBY unless the current screen is the gacha
    /// scene.
    /// </summary>
    private Solnelix.Models.UnityAdsIncentiveList.SCENE m_Scene;

    public System.Action OnFinish;

    void Start () {
        if (m_Base != null)
        {
            m_Base.SetActive(false);
        }
        if (Solnelix.SessionContext.Current.is_enable_unity_ad_movie_button == 0)
        {
            return;
        }

        if (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING)
        {
            return;
        }

        m_Scene = UnityAdsIncentiveList.SCENE.LOBBY;

        if (NavigationHelper.Instance.isCurrentType(typeof(ZendeTra.TopSceneController))) {
            m_Scene = UnityAdsIncentiveList.SCENE.LOBBY;
		} else if (NavigationHelper.Instance.isCurrentType(typeof(ZendeTra.GachaSceneController))) {
			m_Scene = UnityAdsIncentiveList.SCENE.GACHA;
        }

        UnityAdsIncentiveModel.Instance.GetUnityAdsIsWatch((int)m_Scene).OnCompleted((watch) => {
            bool flg = true;
            // The button stays hidden when the watch query fails or the scene is already marked
            // watched (is_watched == 1).
            if (!watch.Success)
            {
                flg = false;
            }
            else
            {
                UnityAdsIsWatch is_watch = watch.Result;
                if(is_watch.is_watched == 1)
                {
                    flg = false;
                }
            }
            if (flg)
            {
                // シーンごとにインセンティブ取得処理
                UnityAdsIncentiveModel.Instance.GetUnityAdsIncentive().ContinueWith((result) => {
                    UnityAdsIncentiveList resultIncentive = result.Result;
                    UnityAdsIncentive resultIncentiveByScene = resultIncentive.GetContent(m_Scene);
                    SetReward ((GameItemType)resultIncentiveByScene.item_type , resultIncentiveByScene.amount);
                }).OnCompleted((result) => {
                    // The button appears only when the incentive request chain reports success.
                    if (!result.Success)
                    {
                    }else{
                        // ボタン表示
                        if (m_Base != null)
                        {
                            m_Base.SetActive(true);
                        }                         
                    }
                });
            }
        });
    }

    void Update () {
    }

	/// <summary>
	/// Installed as the ad player's finished callback; it hides the button whatever result value it
	/// receives.
	/// </summary>
	void Watch(int result)
	{
        if (m_Base != null)
        {
            m_Base.SetActive(false);
        }
    }

	void onFinish(int select)
	{
		// A select of 0 starts the watch flow, and any other value only runs OnFinish. In the
		// watch flow OnFinish runs right after Play is called, not when the ad ends.
		if (select == 0)
		{
			UnityAdsIncentiveModel.Instance.SetUnityAdsWatch((int)m_Scene).ContinueWith((iswatch) => {
				UnityAdsReword.Instance.finished = Watch;
				UnityAdsReword.Instance.Play((int)m_Scene);

				if(OnFinish != null)
				{
					OnFinish();
				}
			});
		}
		else
		{
			if(OnFinish != null)
			{
				OnFinish();
			}
		}
	}

    private void CreatePopup()
    {
        string titleString = SR.ADSTitle;
        string messageString = string.Format(SR.ADSMsg, m_ItemName);

        NewCommonPopupButton.ButtonInfo buttonInfoYes = new NewCommonPopupButton.ButtonInfo(SR.ADSButtonYes, NewCommonPopupButton.BGType.Decide);
        NewCommonPopupButton.ButtonInfo buttonInfoNo = new NewCommonPopupButton.ButtonInfo(SR.ADSButtonNo, NewCommonPopupButton.BGType.Normal);
        List<NewCommonPopupButton.ButtonInfo> buttons = new List<NewCommonPopupButton.ButtonInfo>();
        buttons.Add(buttonInfoYes);
        buttons.Add(buttonInfoNo);

        NewCommonPopupSettings popupSettings = new NewCommonPopupSettings();
        popupSettings.Title = titleString;
        popupSettings.Content = messageString;
        popupSettings.Buttons = buttons;
        popupSettings.Caption = "獲得";
        popupSettings.Cost = m_Amount;
        popupSettings.Icon = NewCommonPopupIcons.IconType.Item;
        popupSettings.Count = 1;
        popupSettings.UniqueID = 100;
        popupSettings.CostType = m_ItemType;
        popupSettings.Add = true;

        string iconName = GameItemIconController.GetIconName(m_ItemType, 0);

		PopUp.CreateNewCommonPopup(popupSettings, iconName, onFinish);
    }

    public void OnClick()
    {
        CreatePopup();
    }

    public void SetReward(Solnelix.Models.GameItemType type , int amount)
    {
        ItemTypeData itemData = ItemTypeData.GetItemData((int)type);
        // The item name is kept for the popup message that CreatePopup formats.
        m_ItemName = itemData.name;
        m_Amount = amount;

		// FriendPoint and any type without a case keep the small point icon; only Diamond changes
		// it.
		String tmpSprite = "icon_waipoint_small";
		switch(type) {
		case GameItemType.FriendPoint:
			tmpSprite = "icon_waipoint_small";
			break;
		case GameItemType.Diamond:
			tmpSprite = "icon_dia";
			break;
		}

		if (m_IconType != null) {
			m_IconType.spriteName = tmpSprite;
		}

        m_ItemType = type;
    }
}
