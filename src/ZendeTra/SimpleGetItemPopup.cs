/*
 * Reward popup with two kinds: Monthly shows an item icon and a message for a monthly quest
 * reward, and Appeal shows an appeal mark and its text. OnSet reads "Kind" and "Callback" from the
 * dictionary, remembers the current back-key setting and then turns the back key off. OnOkTap
 * plays a sound and shrinks the popup. After the tween it restores the back key, runs the callback
 * and closes. Config raises the camera depth by the caller's base depth.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;
using Solnelix;
using Holoville.HOTween;
using Beltelio.UI;
using System;

namespace ZendeTra
{
  public class SimpleGetItemPopup : PopupBase
  {
    public enum Kind
    {
      Monthly,
      Appeal,
    }

    [SerializeField]
    protected GameObject m_Base;
    [SerializeField]
    protected Camera m_Camera;

    [SerializeField]
    private UILabel m_Title;
    [SerializeField]
    private UISprite m_ItemIcon;
    [SerializeField]
    private UISprite m_AppealIcon;
    [SerializeField]
    private UITexture m_ItemIconMonthly;
    [SerializeField]
    private UILabel m_Content;
    private System.Action m_Callback;
    // ---------- Monobehaviour function ----------

    // Use this for initialization
    protected virtual void Start()
    {
      SoundManager.Instance.PlaySE("Sound/SE/se_window_pop", 1f, false);
      m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
      // The popup grows from 0.2 to full scale over 0.3 seconds with an overshoot ease.
      HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
    }

    // ---------- PopupBase function ----------

    public override void Config(int baseCameraDepth, Vector3 position)
    {
      // The depth is added to the prefab's own camera depth rather than replacing it.
      m_Camera.depth += baseCameraDepth;
      this.transform.localPosition = position;
    }
    public override void OnSet(object data)
    {
      // The saved value is restored in OnOkTap once the closing tween ends.
      m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
      GlobalUIController.Instance.EnableBackKey = false;
      var args = data as Dictionary<string, object>;
      Kind kind = (Kind)args["Kind"];
      m_Callback = args["Callback"] as Action;
      switch (kind)
      {
        case Kind.Monthly:
          var rewardData = args["MonthlyQuestPickUpRewardData"] as MonthlyQuestPickUpRewardData;
          m_ItemIcon.gameObject.SetActive(true);
          // The game-item atlas is the default for Monthly; only PaintPiece switches it.
          m_ItemIcon.atlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.GameItem);
          switch (rewardData.ItemType)
          {
            case GameItemType.Coin:
              {
                // The amount and item name are joined with no separator, so an amount of 100 with
                // name N gives "100N".
                var item = ItemTypeData.GetItemData((int)rewardData.ItemType);
                m_ItemIcon.spriteName = "_icon_item_game_coin";
                m_Content.text = SR.DailyMiniEventPopupMsg(ProfileModel.Instance.CurrentPlayer.BasicInfo.Name, rewardData.Amount+ item.name);
                // The on-screen coin total is refreshed here; only this case and FriendPoint
                // refresh a top-scene counter.
                TopSceneController.Instance.UpdateCoin();
                break;
              }
            case GameItemType.CraftMaterial:
              {
                // Material rewards name the item without an amount and build the icon name from
                // the item Id.
                var item = rewardData.GetItemData<CraftMaterial>();
                m_ItemIcon.spriteName = Define.GameItemPowerupIconName(item.Id);
                m_Content.text = SR.DailyMiniEventPopupMsg(ProfileModel.Instance.CurrentPlayer.BasicInfo.Name, item.Data.Name);
                break;
              }
            case GameItemType.EvolutionMaterial:
              {
                var item = rewardData.GetItemData<EvolutionMaterial>();
                m_ItemIcon.spriteName = Define.GameItemEvolutionIconName(item.Id);
                m_Content.text = SR.DailyMiniEventPopupMsg(ProfileModel.Instance.CurrentPlayer.BasicInfo.Name, item.Data.Name);
                break;
              }
            case GameItemType.Diamond:
              {
                var item = ItemTypeData.GetItemData((int)rewardData.ItemType);
                m_ItemIcon.spriteName = "_icon_item_game_dia";
                m_Content.text = SR.DailyMiniEventPopupMsg(ProfileModel.Instance.CurrentPlayer.BasicInfo.Name, rewardData.Amount + item.name);
                break;
              }
            // Equipment and RoomItem leave the icon sprite and message as they already are.
            case GameItemType.Equipment:
              break;
            case GameItemType.RoomItem:
              break;
            case GameItemType.Medal:
              {
                var item = ItemTypeData.GetItemData((int)rewardData.ItemType);
                m_ItemIcon.spriteName = "icon_item_game_medal";
                m_Content.text = SR.DailyMiniEventPopupMsg(ProfileModel.Instance.CurrentPlayer.BasicInfo.Name, rewardData.Amount + item.name);
                break;
              }
            case GameItemType.FriendPoint:
              {
                var item = ItemTypeData.GetItemData((int)rewardData.ItemType);
                m_ItemIcon.spriteName = "icon_waipoint";
                m_Content.text = SR.DailyMiniEventPopupMsg(ProfileModel.Instance.CurrentPlayer.BasicInfo.Name, rewardData.Amount + item.name);
                TopSceneController.Instance.UpdateFriendPoint();
                break;
              }
            case GameItemType.PaintPiece:
              {
                var item = rewardData.GetItemData<PaintPieceData>();
                // Paint pieces use their own atlas, loaded by path, and an icon named from both
                // the paint Id and the piece Id.
                m_ItemIcon.atlas = GlobalUIController.Instance.GetAtlas("GameItems/Pieces/PieceAtlas");
                m_ItemIcon.spriteName = Define.GamePaintPieceIconName(item.PaintData.Id, item.Id);
                m_Content.text = SR.DailyMiniEventPopupMsg(ProfileModel.Instance.CurrentPlayer.BasicInfo.Name, item.Name);
                break;
              }
            case GameItemType.SkillRecovertyItem:
              {
                var item = ItemTypeData.GetItemData((int)rewardData.ItemType);
                m_ItemIcon.spriteName = "icon_item_game_02";
                m_Content.text = SR.DailyMiniEventPopupMsg(ProfileModel.Instance.CurrentPlayer.BasicInfo.Name, rewardData.Amount + item.name);
                break;
              }
            case GameItemType.StaminaRecoveryItem:
              {
                var item = ItemTypeData.GetItemData((int)rewardData.ItemType);
                m_ItemIcon.spriteName = "icon_item_game_01";
                m_Content.text = SR.DailyMiniEventPopupMsg(ProfileModel.Instance.CurrentPlayer.BasicInfo.Name, rewardData.Amount + item.name);
                break;
              }
            default:
              {
                m_ItemIcon.spriteName = "icon_item_game_clover";
                m_Content.text = SR.DailyMiniEventPopupMsg(ProfileModel.Instance.CurrentPlayer.BasicInfo.Name, "幸せのクローバー");
              
                Debug.Log("MetapsAnalyticsScript.TrackEvent(MonthlyQuest, Quest, 1");
                MetapsAnalyticsScript.TrackEvent("MonthlyQuest", "Quest", 1);
                break;
              }
          }
          // The appeal icon is hidden for every Monthly reward, whatever its item type.
          m_AppealIcon.gameObject.SetActive(false);
          break;
        case Kind.Appeal:
          m_ItemIcon.gameObject.SetActive(false);
          m_AppealIcon.gameObject.SetActive(true);
          // The title label may be absent from the prefab, so it is set only when it is assigned.
          if(m_Title != null)
          {
            m_Title.text = SR.AppealMarkGetTitle;
          }
          var markData = args["MarkData"] as MarkData;
          m_AppealIcon.atlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.AppealMark_L);
          // For example, MarkID 12 gives the sprite name "appeal_12".
          m_AppealIcon.spriteName = "appeal_" + markData.MarkID.ToString();
          m_Content.text = SR.AppealMarkGet(markData.MarkInfo);
          break;
      }

      // This runs for both kinds, so the item icon is resized to its sprite even when it is
      // hidden.
      m_ItemIcon.MakePixelPerfect();
    }

    public void OnOkTap()
    {
      SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1f, false);
      // The back-key restore, the callback and Close all wait for the 0.3-second shrink to finish.
      HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() =>
      {
        GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
        if (m_Callback != null)
        {
          m_Callback();
        }
        Close(CloseType.Ok);
      }));
    }

    void OnDestroy()
    {
      // Atlas references are cleared before the base class's teardown runs.
      m_ItemIcon.atlas = null;
      m_AppealIcon.atlas = null;
      base.OnDestroy();
    }
  }

}
