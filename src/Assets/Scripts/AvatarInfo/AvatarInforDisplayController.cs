/*
 * Shows one player's profile card: name, user code, status memo, appeal mark, three play-time
 * counters, a wished-for paint piece, and head, body and foot equipment icons beside an avatar
 * drawn through AvatarController. UserMode fills the card from the current player in ProfileModel,
 * while the Set overloads narrow step by step into Set(int, string, ...) for another player's
 * data. The m_NoSkill flag picks between the skill set and the no-skill looks, and SetItemIcons
 * redraws icons and avatar whenever it flips. Slot taps, appeal taps and background taps open or
 * close detail balloons with HOTween scale tweens, and OnWantTap offers to send the wished piece
 * as a gift. Appearance textures are added to ShareTexture in Set and removed in OnDestroy;
 * Dispose undoes the controller registration made by UserMode.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Holoville.HOTween;
using Solnelix;
using Solnelix.Models;

public class AvatarInforDisplayController : MonoBehaviour {
	[SerializeField]
	private GameObject m_EquipmentDetail;
	[SerializeField]
	private CharaItemInforDisplay m_EquipmentDetailCtrl;
	[SerializeField]
	private GameObject m_PointBalloon;
	[SerializeField]
	private AvatarController m_AvatarController;
	[SerializeField]
	private UILabel m_AvatarName;
	[SerializeField]
	private UISprite m_Appeal;
	[SerializeField]
	private GameObject m_AppealDetail;
	[SerializeField]
	private MarkInfoController m_AppealDetailCtrl;
	[SerializeField]
	private PlaytimeItem[] m_PlaytimeItems;
	[SerializeField]
	private EquipmentIconController[] m_ItemIcons;
	[SerializeField]
	private UILabel m_UserCodeLabel;
	[SerializeField]
	private UILabel m_Memo;
	[SerializeField]
	private UILabel m_HPLabel;
	[SerializeField]
	private UILabel m_TechnicLabel;
	[SerializeField]
	private UILabel m_PowerLabel;
	[SerializeField]
	private UILabel m_LuckLabel;
	[SerializeField]
	private UILabel m_WantItem;
	[SerializeField]
	private UISprite m_WantIcon;
	[SerializeField]
	private UIToggle m_CostumeButton;
	[SerializeField]
	private UIToggle m_LooksButton;

	/// <summary>
	/// Guards OnHelpButtonTap so only one parameter-help popup is open at a time; cleared by that
	/// popup's close callback.
	/// </summary>
	public bool IsPopup {
		get;
		set;
	}

	private AvatarAppearance m_Apperance;
	/// <summary>
	/// Copy of the viewed player's equipment; the slot tap handlers read each slot's Level from it
	/// before showing details for another player.
	/// </summary>
	private InlinedEquipmentSet m_EquipmentSet;
	/// <summary>
	/// Wished piece resolved by SetWant; null when the wish is invalid, which makes OnWantTap do
	/// nothing.
	/// </summary>
	private PieceData m_Want;

	/// <summary>
	/// Set only by the PlayerInfoSlim path; OnWantTap needs it as the gift recipient and returns
	/// early while it is null.
	/// </summary>
	private PlayerInfoSlim m_Profile;
	private EquipmentSet m_Costume;
	private EquipmentSetNoSkill m_Looks;
	/// <summary>
	/// True shows the no-skill looks and false the skill costume; read by SetItemIcons and the
	/// three slot tap handlers.
	/// </summary>
	private bool m_NoSkill;

	/// <summary>
	/// Both balloons start hidden so the activeSelf checks in the Show methods and OnBGTap begin
	/// from a closed state.
	/// </summary>
	protected void Awake() {
		if (m_EquipmentDetail.activeSelf) {
			m_EquipmentDetail.SetActive(false);
		}
	
		if (m_AppealDetail != null && m_AppealDetail.activeSelf) {
			m_AppealDetail.SetActive(false);
		}

		// With no costume toggle, or one that starts active, the card opens on the skill set;
		// otherwise it opens on the looks.
		if (m_CostumeButton == null || m_CostumeButton.startsActive) {
			m_NoSkill = false;
		} else {
			m_NoSkill = true;
		}
	}
	// Use this for initialization
	protected void Start () {
	}

	public void UserMode () { 
		// Clearing the appearance routes SetItemIcons and the slot tap handlers to the m_Costume,
		// m_Looks and current-player branches.
		m_Apperance = null;
		if (m_AvatarName != null) {
			m_AvatarName.text = ProfileModel.Instance.CurrentPlayer.BasicInfo.Name;
		}
		int markId = ProfileModel.Instance.CurrentPlayer.BasicInfo.AppeaMarkID;
		if (m_Appeal != null) {
			m_Appeal.atlas = GlobalUIController.Instance.GetAppealMarkAtlas ();
			m_Appeal.spriteName = "appeal_" + markId.ToString ();
		}
		if (m_AppealDetailCtrl != null) {
			var availableMarkList = MarkData.GetAvailableMarks ();
			// Only ids below the list count are searched; with 5 available marks, id 7 leaves the
			// detail panel as it was even if a mark with that id exists.
			if (markId < availableMarkList.Count) {
				int index = availableMarkList.FindIndex (obj => obj.MarkID == markId);
				if (index >= 0) {
					m_AppealDetailCtrl.UpdateInfo (availableMarkList [index]);
				}
			}
		}
		EquipmentSet equipment = ProfileModel.Instance.CurrentPlayer.Avatar.CurrentEquipmentSet;
		ShareTexture.Instance.Add (ProfileModel.Instance.CurrentPlayer.Avatar);
		// Skill mode loads the current equipment set; looks mode loads the avatar of
		// SystemManager's current profile.
		if (!m_NoSkill) {
			m_AvatarController.LoadAvatar (equipment);
		} else {
			m_AvatarController.LoadAvatar (SystemManager.Instance.CurrentProfile.Avatar);	
		}
		ShareTexture.Instance.RegAvatarController (m_AvatarController);
		SetMemo (ProfileModel.Instance.CurrentPlayer.BasicInfo.StatusMessage);
		// Stats are summed from the skill set whatever m_NoSkill is; head HP 10, body HP 20 and no
		// foot item give an HP label of 30. Icons blanked for missing slots here are redrawn by
		// SetItemIcons at the end.
		int hp = 0;
		int ap_t = 0;
		int ap_p = 0;
		int ap_l = 0;
		
		if (equipment.HeadEquipment != null) {
			hp += equipment.HeadEquipment.HitPoint;
			ap_t += equipment.HeadEquipment.Technique;
			ap_p += equipment.HeadEquipment.Power;
			ap_l += equipment.HeadEquipment.Luck;
		} else {
			SetItemIcon (null, 0);
		}
		if (equipment.BodyEquipment != null) {
			hp += equipment.BodyEquipment.HitPoint;
			ap_t += equipment.BodyEquipment.Technique;
			ap_p += equipment.BodyEquipment.Power;
			ap_l += equipment.BodyEquipment.Luck;
		} else {
			SetItemIcon (null, 1);
		}
		if (equipment.FootEquipment != null) {
			hp += equipment.FootEquipment.HitPoint;
			ap_t += equipment.FootEquipment.Technique;
			ap_p += equipment.FootEquipment.Power;
			ap_l += equipment.FootEquipment.Luck;
		} else {
			SetItemIcon (null, 2);
		}
	
		if (m_UserCodeLabel != null) {
			m_UserCodeLabel.text = ProfileModel.Instance.CurrentPlayer.BasicInfo.UserCode.ToString();
		}

		if (m_HPLabel != null) {
			m_HPLabel.text = hp.ToString ();
		}
		if (m_TechnicLabel != null) {
			m_TechnicLabel.text = ap_t.ToString ();
		}
		if (m_PowerLabel != null) {
			m_PowerLabel.text = ap_p.ToString ();
		}
		if (m_LuckLabel != null) {
			m_LuckLabel.text = ap_l.ToString ();
		}
		PlayTime playtime = ProfileModel.Instance.CurrentPlayer.PlayTime;
		SetPlayTime (playtime);

		// プレイヤーが欲しいもの
		PlayerWishList playerWishList = ProfileModel.Instance.CurrentPlayer.PlayerWishList;
		SetWant (playerWishList.item_id);

		List<EquipmentSet> equipmentSetList = ProfileModel.Instance.CurrentPlayer.EquipmentSets.ToList ();
		equipmentSetList.Sort (
			delegate (EquipmentSet e1, EquipmentSet e2) { 
				int i = e1.Id.CompareTo (e2.Id); 
				return i; 		} 
			);

		// Stored so later toggles and slot taps can use these sets; these are the only
		// assignments, and in SetItemIcons they take precedence over m_Apperance.
		m_Costume = ProfileModel.Instance.CurrentPlayer.Avatar.CurrentEquipmentSet;
		m_Looks = ProfileModel.Instance.CurrentPlayer.Avatar.CurrentEquipmentSetNoSkill;
		SetItemIcons ();
	}

	/// <summary>
	/// Pairs with the RegAvatarController call in UserMode; call before discarding the card.
	/// </summary>
	public void Dispose () {
		ShareTexture.Instance.UnregAvatarController (m_AvatarController);
	}
	public void Set(AvatarInfoData exData, PlayerInteractionStatus status ) {
		Set (exData, status._avatar, status._equipmentSet, status._playTime, status._wishList);
	}
	/// <summary>
	/// The plain EquipmentSet is copied into an InlinedEquipmentSet, the form kept in
	/// m_EquipmentSet for the slot tap handlers.
	/// </summary>
	public void Set(PlayerInfoSlim playerInfo, AvatarAppearance appearance, EquipmentSet equipmentSet, PlayTime times, PlayerWishList want) {
		var inlinedEquipmentSet = new InlinedEquipmentSet ();
		inlinedEquipmentSet.CopyFromEquipment (equipmentSet);
		Set (playerInfo, appearance, inlinedEquipmentSet, times, want);
	}

	public void Set(AvatarInfoData exData, AvatarAppearance appearance, EquipmentSet equipmentSet, PlayTime times, PlayerWishList want) {
		var inlinedEquipmentSet = new InlinedEquipmentSet ();
		inlinedEquipmentSet.CopyFromEquipment (equipmentSet);
		Set (exData, appearance, inlinedEquipmentSet, times, want);
	}

	public void Set(PlayerInfoSlim playerInfo, AvatarAppearance appearance, InlinedEquipmentSet equipmentSet, PlayTime times, PlayerWishList want) {
		m_EquipmentSet = equipmentSet;
		Set (playerInfo, appearance, times, want.item_id);
	}

	public void Set(AvatarInfoData exData, AvatarAppearance appearance, InlinedEquipmentSet equipmentSet, PlayTime times, PlayerWishList want) {
		m_EquipmentSet = equipmentSet;
		Set(exData, appearance, times, want.item_id);
	}

	/// <summary>
	/// Only this path sets m_Profile; the AvatarInfoData overloads leave it unchanged, so gifting
	/// depends on an earlier PlayerInfoSlim call.
	/// </summary>
	public void Set(PlayerInfoSlim playerInfo, AvatarAppearance appearance, PlayTime times = null, int item_id = -1) {
		m_Profile = playerInfo;

		Set (m_Profile.UserCode, m_Profile.Name, m_Profile.StatusMessage, m_Profile.AppeaMarkID, appearance, times, item_id);
	}

	public void Set(AvatarInfoData exData, AvatarAppearance appearance, PlayTime times = null, int item_id = -1) {

		Set (exData.UserCode, exData.Name, exData.StatusMessage, exData.AppealMarkID, appearance, times, item_id);
	}

	/// <summary>
	/// Final overload every other Set reaches. Both appearance variants (false and true) are added
	/// to ShareTexture, matching the two removals in OnDestroy. Unlike UserMode, the code, name and
	/// memo labels are written without null checks, so this path needs them wired.
	/// </summary>
	public void Set(int UserCode, string Name, string StatusMessage, int AppealMarkID, AvatarAppearance appearance, PlayTime times = null, int item_id = -1) {

		ShareTexture.Instance.Add (appearance, false);
		ShareTexture.Instance.Add (appearance, true);

		m_UserCodeLabel.text = UserCode.ToString();
		m_AvatarName.text = Name;
		m_Memo.text = StatusMessage;
		int markId = AppealMarkID;
		if (m_Appeal != null) {
			m_Appeal.atlas = GlobalUIController.Instance.GetAppealMarkAtlas ();
			m_Appeal.spriteName = "appeal_" + markId.ToString ();
		}
		if (m_AppealDetailCtrl != null) {
			var availableMarkList = MarkData.GetAvailableMarks ();
			if (markId < availableMarkList.Count) {
				int index = availableMarkList.FindIndex (obj => obj.MarkID == markId);
				if (index >= 0) {
					m_AppealDetailCtrl.UpdateInfo (availableMarkList [index]);
				}
			}
		}

		SetPlayTime (times);
		SetWant (item_id);

		// Stored before SetItemIcons so it can draw from the appearance when neither m_Costume nor
		// m_Looks is set.
		m_Apperance = appearance;
		SetItemIcons ();
		// Releases assets left unreferenced after the avatar and icons were swapped.
		Resources.UnloadUnusedAssets ();
	}

	/// <summary>
	/// A null play time zeroes the counters, and the default item id of -1 hides the wish.
	/// </summary>
	public void Set(BasicProfile profile) {
		Set (profile.PlayerInfo, profile.Appearance, null);
	}

	public void ShowAvatar(bool isShow) {
		m_AvatarController.gameObject.SetActive (isShow);
	}

	/// <summary>
	/// Slots map to indices 0 head, 1 body, 2 foot; a null item at one of these indices puts the
	/// icon into its typed empty state, and any other index with null data does nothing.
	/// </summary>
	private void SetItemIcon(EquipmentData data, int index) {
		if (data != null) {
			m_ItemIcons [index].Set (data);
		} else {
			switch(index) {
			case 0:
				m_ItemIcons [0].EmptyMode (EquipmentType.Head);
				break;
			case 1:
				m_ItemIcons [1].EmptyMode (EquipmentType.Body);
				break;
			case 2:
				m_ItemIcons [2].EmptyMode (EquipmentType.Foot);
				break;
			}
		}
	}

	/// <summary>
	/// The avatar object is deactivated while loading and icons change, then reactivated. The saved
	/// set for the current mode wins over m_Apperance; the bool given to LoadAvatar with the
	/// appearance follows m_NoSkill. If neither source exists, nothing is redrawn.
	/// </summary>
	private void SetItemIcons() {
		if (m_NoSkill) {
			if (m_Looks != null) {
				m_AvatarController.gameObject.SetActive (false);
				m_AvatarController.LoadAvatar (m_Looks);
				
				if (m_Looks.HeadEquipment != null) {
					SetItemIcon (m_Looks.HeadEquipment.Data, 0);
				} else {
					SetItemIcon (null, 0);
				}
				
				if (m_Looks.BodyEquipment != null) {
					SetItemIcon (m_Looks.BodyEquipment.Data, 1);
				} else {
					SetItemIcon (null, 1);
				}
				
				if (m_Looks.FootEquipment != null) {
					SetItemIcon (m_Looks.FootEquipment.Data, 2);
				} else {
					SetItemIcon (null, 2);
				}

				m_AvatarController.gameObject.SetActive (true);
			} else if (m_Apperance != null) {
				m_AvatarController.gameObject.SetActive (false);
				m_AvatarController.LoadAvatar (m_Apperance, true);
				
				SetItemIcon (m_Apperance.HeadEquipmentNoSkillData, 0);
				SetItemIcon (m_Apperance.BodyEquipmentNoSkillData, 1);
				SetItemIcon (m_Apperance.FootEquipmentNoSkillData, 2);
				
				m_AvatarController.gameObject.SetActive (true);
			}
		} else {
			if (m_Costume != null) {
				m_AvatarController.gameObject.SetActive (false);
				m_AvatarController.LoadAvatar (m_Costume);
				
				if (m_Costume.HeadEquipment != null) {
					SetItemIcon (m_Costume.HeadEquipment.Data, 0);
				} else {
					SetItemIcon (null, 0);
				}
				
				if (m_Costume.BodyEquipment != null) {
					SetItemIcon (m_Costume.BodyEquipment.Data, 1);
				} else {
					SetItemIcon (null, 1);
				}
				
				if (m_Costume.FootEquipment != null) {
					SetItemIcon (m_Costume.FootEquipment.Data, 2);
				} else {
					SetItemIcon (null, 2);
				}
				
				m_AvatarController.gameObject.SetActive (true);
			} else if (m_Apperance != null) {
				m_AvatarController.gameObject.SetActive (false);
				m_AvatarController.LoadAvatar (m_Apperance, false);
				
				SetItemIcon (m_Apperance.HeadEquipmentData, 0);
				SetItemIcon (m_Apperance.BodyEquipmentData, 1);
				SetItemIcon (m_Apperance.FootEquipmentData, 2);
				
				m_AvatarController.gameObject.SetActive (true);
			}
		}
	}

	public void SetMemo(string text) {
		if (m_Memo != null) {
			m_Memo.text = text;
		}
	}

	public void SetPlayTime(int index, int time) {
		m_PlaytimeItems [index].Set (time);
	}

	/// <summary>
	/// When the array is non-empty it must hold at least three items, since all three counters are
	/// written; a null PlayTime sets each to 0.
	/// </summary>
	public void SetPlayTime(PlayTime times) {
		if (times == null && m_PlaytimeItems.Length > 0) {
			// プレイ時間がない場合は初期化
			SetPlayTime (0, 0);
			SetPlayTime (1, 0);
			SetPlayTime (2, 0);
		} else if (m_PlaytimeItems.Length > 0) {
			SetPlayTime (0, times.play_time1);
			SetPlayTime (1, times.play_time2);
			SetPlayTime (2, times.play_time3);
		}
	}

	/// <summary>
	/// The item id is mapped to a paint index with Define.GamePaintIndex and the piece is looked up
	/// in that paint. The wish shows only when the id is non-negative, the index lies inside
	/// AvailablePaints and the piece exists; any other case, such as the default -1, clears m_Want
	/// and hides the label text and icon.
	/// </summary>
	public void SetWant(int itemID) {
		// want表示処理
		var paints = PaintModel.Instance.AvailablePaints;
		var index = Define.GamePaintIndex(itemID);
		bool isValid = false;
		if (itemID >= 0 && index >= 0 && index < paints.Count) {
			var piece = paints[index].SearchPiece(itemID);
			if (piece != null) {
				m_Want = new PieceData(piece, GameItemType.PaintPiece);
				m_Want.spriteName = Define.GamePaintPieceIconName(piece.PaintData.Id, piece.Id);	
				if (m_WantItem != null) {
					m_WantItem.text = piece.Name;
				}
				if (m_WantIcon != null)
				{
					m_WantIcon.gameObject.SetActive(true);
					m_WantIcon.atlas = GlobalUIController.Instance.GetAtlas(Utilities.GetPaintPieceIconAtlas(piece.PaintData.Id));
					m_WantIcon.spriteName = m_Want.spriteName;			
				}
				isValid = true;
			}
		}
		if (!isValid) {
			m_Want = null;
			if (m_WantItem != null) {
				m_WantItem.text = string.Empty;
			}
			if (m_WantIcon != null) {
				m_WantIcon.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Tapping an empty slot acts like a background tap and closes open balloons.
	/// </summary>
	public void OnHatTap() {
		if (m_ItemIcons [0].IsEmpty) {
			OnBGTap();
			return;
		}

		// For another player the data follows m_NoSkill, but details open only when m_EquipmentSet
		// is present and the slot's Level is non-zero; UseDefaultParam must run before Set(data).
		if (m_Apperance != null) {
			EquipmentData data = m_Apperance.HeadEquipmentData;
			
			if (m_NoSkill) {
				data = m_Apperance.HeadEquipmentNoSkillData;
			}
			
			if (data == null) {
				return;
			}
			
			if (m_EquipmentSet != null && m_EquipmentSet.HeadEquipment.Level != 0) {
				m_EquipmentDetailCtrl.UseDefaultParam (m_EquipmentSet.HeadEquipment);
			} else {
				return;
			}
			m_EquipmentDetailCtrl.Set (data);
		} else {
			// For the current player, looks win in no-skill mode when saved; otherwise the saved
			// costume, then the live current set.
			Equipment equipment = ProfileModel.Instance.CurrentPlayer.Avatar.CurrentEquipmentSet.HeadEquipment;
			if (m_NoSkill && m_Looks != null) {
				equipment = m_Looks.HeadEquipment;
			} else if (m_Costume != null) {
				equipment = m_Costume.HeadEquipment;
			}
			
			if (equipment == null) {
				return;
			}
			
			m_EquipmentDetailCtrl.Set (equipment);
		}
		
		// Moves the balloon pointer under the tapped slot: x is -99 for head, 0 for body and 99
		// for foot.
		m_PointBalloon.transform.localPosition = new Vector3 (-99f, -95.2f, 0f);
		
		SoundManager.Instance.PlaySE ("Sound/SE/se_select");
		
		ShowEquipmentDetailBalloon ();
	}

	public void OnTopTap() {
		if (m_ItemIcons [1].IsEmpty) {
			OnBGTap();
			return;
		}

		if (m_Apperance != null) {
			EquipmentData data = m_Apperance.BodyEquipmentData;
			
			if (m_NoSkill) {
				data = m_Apperance.BodyEquipmentNoSkillData;
			}
			
			if (data == null) {
				return;
			}
			
			if (m_EquipmentSet != null && m_EquipmentSet.BodyEquipment.Level != 0) {
				m_EquipmentDetailCtrl.UseDefaultParam (m_EquipmentSet.BodyEquipment);
			} else {
				return;
			}
			m_EquipmentDetailCtrl.Set (data);
		} else {
			Equipment equipment = ProfileModel.Instance.CurrentPlayer.Avatar.CurrentEquipmentSet.BodyEquipment;
			if (m_NoSkill && m_Looks != null) {
				equipment = m_Looks.BodyEquipment;
			} else if (m_Costume != null) {
				equipment = m_Costume.BodyEquipment;
			}
			
			if (equipment == null) {
				return;
			}
			
			m_EquipmentDetailCtrl.Set (equipment);
		}
		
		m_PointBalloon.transform.localPosition = new Vector3 (0f, -95.2f, 0f);
		SoundManager.Instance.PlaySE ("Sound/SE/se_select");
		
		ShowEquipmentDetailBalloon ();
	}

	public void OnPantTap() {
		if (m_ItemIcons [2].IsEmpty) {
			OnBGTap();
			return;
		}

		if (m_Apperance != null) {
			EquipmentData data = m_Apperance.FootEquipmentData;
			
			if (m_NoSkill) {
				data = m_Apperance.FootEquipmentNoSkillData;
			}
			
			if (data == null) {
				return;
			}
			
			if (m_EquipmentSet != null && m_EquipmentSet.FootEquipment.Level != 0) {
				m_EquipmentDetailCtrl.UseDefaultParam (m_EquipmentSet.FootEquipment);
			} else {
				return;
			}
			m_EquipmentDetailCtrl.Set (data);
		} else {
			Equipment equipment = ProfileModel.Instance.CurrentPlayer.Avatar.CurrentEquipmentSet.FootEquipment;
			if (m_NoSkill && m_Looks != null) {
				equipment = m_Looks.FootEquipment;
			} else if (m_Costume != null) {
				equipment = m_Costume.FootEquipment;
			}
			
			if (equipment == null) {
				return;
			}
			
			m_EquipmentDetailCtrl.Set (equipment);
		}
		
		m_PointBalloon.transform.localPosition = new Vector3 (99f, -95.2f, 0f);
		SoundManager.Instance.PlaySE ("Sound/SE/se_select");

		ShowEquipmentDetailBalloon ();
	}

	/// <summary>
	/// Each open balloon shrinks to zero over 0.3 seconds and is deactivated only when the tween
	/// completes.
	/// </summary>
	public void OnBGTap() {
		if (m_EquipmentDetail.activeSelf) {
			HOTween.To (m_EquipmentDetail.transform, 0.3f,
				new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack).OnComplete (
				delegate() {
				m_EquipmentDetail.SetActive (false);
				}));
		}
		if (m_AppealDetail != null && m_AppealDetail.activeSelf) {
			HOTween.To (m_AppealDetail.transform, 0.3f,
				new TweenParms ().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack).OnComplete (
				delegate() {
					m_AppealDetail.SetActive (false);
				}));
		}
	}

	public void OnHelpButtonTap() {
		if (this.IsPopup == true) {
			Debug.Log ("OnHelpButtonTap : alive.");
			return;
		}

		this.IsPopup = true;
		PopUp.CreateAboutParamPopup(delegate() {
			this.IsPopup = false;
		});
	}

	/// <summary>
	/// Opening grows the balloon from 0.2 to full scale; if it is already open only its content and
	/// pointer have changed, with no new tween.
	/// </summary>
	private void ShowEquipmentDetailBalloon() {
		if (!m_EquipmentDetail.activeSelf) {
			m_EquipmentDetail.transform.localScale = new Vector3 (0.2f, 0.2f, 1f);
			m_EquipmentDetail.SetActive (true);
			HOTween.To (m_EquipmentDetail.transform, 0.3f, new TweenParms ().Prop ("localScale", Vector3.one).Ease (EaseType.EaseOutBack));
		}
	}
	
	/// <summary>
	/// Switching mode redraws icons and avatar; an open equipment balloon keeps its old content
	/// until the next slot tap.
	/// </summary>
	public void OnCostumeTap() {
		SoundManager.Instance.PlaySE ("Sound/SE/se_select");
		m_NoSkill = false;
		SetItemIcons ();
	}

	public void OnAppearTap() {
		SoundManager.Instance.PlaySE ("Sound/SE/se_select");
		m_NoSkill = true;
		SetItemIcons ();
	}
	
	public void OnAppealTap() {
		SoundManager.Instance.PlaySE ("Sound/SE/se_select");
		ShowAppealDetailBalloon ();
	}

	private void ShowAppealDetailBalloon() {
		if (m_AppealDetail == null) {
			return;
		}

		if (!m_AppealDetail.activeSelf) {
			m_AppealDetail.transform.localScale = new Vector3 (0.2f, 0.2f, 1f);
			m_AppealDetail.SetActive (true);
			HOTween.To (m_AppealDetail.transform, 0.3f, new TweenParms ().Prop ("localScale", Vector3.one).Ease (EaseType.EaseOutBack));
		}
	}
	
	/// <summary>
	/// Gifting needs a resolved wish, a known recipient, no running tutorial and at least one of
	/// the piece in the local progress.
	/// </summary>
	public void OnWantTap() {
		if (m_Want == null) {
			return;
		}
		
		if (m_Profile == null) {
			return;
		}

		if (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING)
		{
			return;
		}
		
		if (m_Want.PieceInfo.CurrentProgress != null && m_Want.PieceInfo.CurrentProgress.Amount > 0) {
			PopUp.CreateSendGiftConfirmPopup (new SendGiftInfo(m_Want.ItemType, m_Want.PieceInfo, m_Profile, m_Apperance) {
				OKAction = delegate() {
					if (m_Profile != null) {
						// The navigation shield is raised before the async send and lowered again
						// in OnCompleted.
						GlobalUIController.Instance.EnableNaviShield(true);
						GiftModel.Instance.SendGiftAsync<PaintPieceData>(m_Profile, GameItemType.PaintPiece, m_Want.PieceInfo).ContinueWith((result) => {
							PopUp.CreateCommonPrompt(SR.GiftPopupSendTitle, SR.GiftPopupSendMsg(m_Profile.Name), () => {
								// A non-null result means a daily task was completed; the
								// all-tasks popup follows only when CompleteAllReward is present.
								var dailyReward = result.Result;
								if (dailyReward != null) {
									PopUp.CreateDailyTaskCompletedPopup(dailyReward, () => {
										if(dailyReward.CompleteAllReward != null) {
										PopUp.CreateAllDailyTaskCompletedPopup(GetItemPopupType.MonthlyQuotaBonus, dailyReward.CompleteAllReward, null);
										}
									});

									MetapsAnalyticsScript.TrackEvent("DailyMission","Mission3",1); // デイリーミッション達成報告
								}
							}, "OK", false);
						}).OnCompleted((result) => {
							GlobalUIController.Instance.EnableNaviShield(false);
						});
					}
				},
				CancelAction = delegate() {
				}
			});
		}
	}
	
	// 後始末
	private void OnDestroy () {
		// Removes both ShareTexture variants added in Set(int, string, ...); nothing is removed
		// when only UserMode ran, since m_Apperance is then null.
		if (m_Appeal != null) {
			m_Appeal.atlas = null;
		}
		if (m_WantIcon != null) {
			m_WantIcon.atlas = null;		
		}

		if (m_Apperance != null) {
			ShareTexture.Instance.Remove (m_Apperance, false);
			ShareTexture.Instance.Remove (m_Apperance, true);
		}
	}
	
	/// <summary>
	/// Returns whatever the name label last received from UserMode or Set.
	/// </summary>
	public string GetName() {
		return m_AvatarName.text;
	}
}
