/*
 * Wraps the player-profile web API and keeps the signed-in player's local profile in step with the
 * server. The private Api* methods put their arguments into a query string or a URL-encoded form
 * and send it through CallApi under the route in their UseApi attribute. Each reply is then either
 * deserialized into one of the nested result classes or passed through server-error handling. The
 * public Change*Async methods chain onto those calls and apply the same edit to
 * Session.CurrentPlayer in a continuation. They therefore expect RefreshAsync to have loaded the
 * profile first. RefreshAsync fetches the full user record, builds its local tables, stores the
 * user code in PlayerPrefs and installs a freshly built PlayerProfile.
 */
using Beltelio;
using Beltelio.Modules.HttpResponseHandling;
using Beltelio.Net.Http;
using Beltelio.Operations.UnityWWW;
using Beltelio.Operations.Utilities;
using Beltelio.Util.Specialized;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Solnelix.Models
{
	/// <summary>
	/// プレイヤープロフィールの取得、編集を行うModelです。
	/// </summary>
	public class ProfileModel : ModelBase
	{
		/// <summary>
		/// Created lazily through AutoSingleton; the Instance getter casts the holder back to
		/// ProfileModel, so that conversion must stay available on AutoSingleton.
		/// </summary>
		private static AutoSingleton<ProfileModel> _sInstance = new AutoSingleton<ProfileModel>();
		public static ProfileModel Instance
		{
			get { return (ProfileModel)_sInstance; }
		}

		#region API

		#region /api/userinfo

		/// <summary>
		/// プレイヤープロフィールの取得
		/// </summary>
		/// <returns></returns>
		[UseApi ("GET", "/api/userinfo")]
		Operation ApiUserInfo ()
		{
			// The callback runs SaveUserInfo before CreateProfile, so the tables, host data and
			// stored user code are written before the new profile becomes visible through
			// Session.CurrentPlayer.
			return CallApi ()
				.DeserializeAs<UserInfoResult> (resp => {
				Session.CurrentPlayer = SaveUserInfo (resp.Result).CreateProfile ();
			});
		}

		#endregion

		#region /api/profile

		/// <summary>
		/// 指定IDのプレイヤープロフィールを取得
		/// </summary>
		/// <returns>The user info.</returns>
		/// <param name="targetUserId">Target user identifier.</param>
		[UseApi ("GET", "/api/profile")]
		Operation<JsonResponse<ProfileResult>> ApiProfile (int targetUserId)
		{
			var param = new HttpQueryString ();

			// The id goes into the query string as decimal text, so 42 is sent as
			// target_user_id=42.
			param ["target_user_id"] = targetUserId.ToString ();

			return CallApi (param)
				.DeserializeAs<ProfileResult> ();
		}
		#endregion


		#region /api/update_nickname
		[UseApi ("POST", "/api/update_nickname")]
		Operation ApiUpdateNickname (string nickname)
		{
			var data = new HttpFormUrlEncodedContent ();
			data.Data ["nickname"] = nickname;
			// The reply body is not parsed; callers only learn success or failure, and
			// ChangePlayerNameAsync mirrors the new name locally itself.
			return CallApi (data).HandleServerError ();
		}
		#endregion

		#region /api/update_appeal_mark
		[UseApi ("POST", "/api/update_appeal_mark")]
		Operation ApiUpdateUpdateAppealMark (int appeal_mark_id)
		{
			var data = new HttpFormUrlEncodedContent ();
			data.Data ["appeal_mark_id"] = appeal_mark_id.ToString ();
			return CallApi (data).HandleServerError ();
		}
		#endregion

		#region /api/playtime/update
		[UseApi ("POST", "/api/playtime/update")]
		Operation ApiUpdatePlayTime (int play_time1, int play_time2 = 0, int play_time3 = 0)
		{
			var data = new HttpFormUrlEncodedContent ();
			// All three fields are always posted because omitted arguments default to 0, so
			// ApiUpdatePlayTime(5) sends playtime1=5, playtime2=0, playtime3=0.
			data.Data ["playtime1"] = play_time1.ToString ();
			data.Data ["playtime2"] = play_time2.ToString ();
			data.Data ["playtime3"] = play_time3.ToString ();
			return CallApi (data).HandleServerError ();
		}
		#endregion

		#region /api/wishlist/set
		[UseApi ("POST", "/api/wishlist/set")]
		Operation ApiUpdateWishList (int item_id)
		{
			var data = new HttpFormUrlEncodedContent ();
			data.Data ["item_id"] = item_id.ToString();
			return CallApi (data).HandleServerError ();
		}
		#endregion
			
		#region /api/update_mood_message
		[UseApi ("POST", "/api/update_mood_message")]
		Operation ApiUpdateMoodMessage (string message)
		{
			var data = new HttpFormUrlEncodedContent ();
			data.Data ["mood_message"] = message;
			return CallApi (data).HandleServerError ();
		}
		#endregion




		#region /api/char/stamina
		[UseApi ("POST", "/api/char/stamina")]
		Operation<JsonResponse<UpdateStaminaResult>> ApiUpdateStamina (STM_TYPE type, int value)
		{
			string type_string = string.Empty;
			// Maps the enum to the wire string; a value outside the three named members matches no
			// case and posts an empty type.
			switch (type) {
			case ProfileModel.STM_TYPE.VALUE:
				type_string = "value";
				break;
			case ProfileModel.STM_TYPE.RATE:
				type_string = "rate";
				break;
			case ProfileModel.STM_TYPE.MAX:
				type_string = "max";
				break;
			}
			var data = new HttpFormUrlEncodedContent ();
			data.Data ["type"] = type_string;
			data.Data ["value"] = value.ToString ();
			
			// Unlike the other update calls, this one deserializes the reply so that
			// ChangeUpdateStamina can read back the updated user record.
			return CallApi (data).DeserializeAs<UpdateStaminaResult> ();
		}
		#endregion

		#region /api/review_post
		[UseApi ("GET", "/api/review_post")]
		Operation ApiUpdateReview ()
		{
			return CallApi().HandleServerError();
		}

		/// <summary>
		/// Sends a parameterless GET to review_post and exposes only success or error.
		/// </summary>
		public Operation UpdateReview()
		{
			return ApiUpdateReview ();
		}

		#endregion

		#endregion

		/// <summary>
		/// ユーザー情報の保存
		/// </summary>
		/// <returns>The user info.</returns>
		/// <param name="result">Result.</param>
		UserInfoResult SaveUserInfo (UserInfoResult result)
		{

			////////////////////////////////////////////////////////////////////////////////
			//  DBを利用するテーブルはここにcreateを追加
			////////////////////////////////////////////////////////////////////////////////
			result.Equipments.CreateTable();//装備情報
			// MissionNormaProgresses below uses CreateTableLong rather than CreateTable, so that
			// line must be kept when the list is edited.
			result.CraftMaterials.CreateTable();
			result.EvolutionMaterials.CreateTable();
			result.EquipmentSets.CreateTable();
			result.EquipmentNoSkillSets.CreateTable();
			result.PaintCompletionInfos.CreateTable();//ペイント完成情報
			result.PaintPieceCollectionInfos.CreateTable();//ペイントピース集計情報
			result.MissionProgresses.CreateTable();
			result.MissionNormaProgresses.CreateTableLong();
			result.MasteryInfos.CreateTable();

			// Overwrites slot 1 of HostData._currentHost with the lobby host data on every
			// refresh.
			HostData._currentHost[1] = result.HostData;

			// The key string must match the one in TryGetRegisteredUserCode, which reads this
			// value back.
			PlayerPrefs.SetInt ("ProfileModel_UserCode", result.BasicInfo.UserCode);

			return result;
		}

		/// <summary>
		/// Static, so it works before any profile is loaded; it returns false with userCode 0 until
		/// SaveUserInfo has stored a code in PlayerPrefs.
		/// </summary>
		public static bool TryGetRegisteredUserCode (out int userCode)
		{
			userCode = 0;

			if (!PlayerPrefs.HasKey ("ProfileModel_UserCode"))
				return false;

			userCode = PlayerPrefs.GetInt ("ProfileModel_UserCode");

			return true;
		}

		/// <summary>
		/// プレイヤーのプロフィール
		/// </summary>
		/// <value>The current player.</value>
		public PlayerProfile CurrentPlayer {
			// Reads through to the session, so it returns whatever ApiUserInfo last assigned.
			get { return Session.CurrentPlayer; }
		}

		/// <summary>
		/// プロフィール画面に表示する情報のうち、ステータス関連のパラメーターの取得
		/// </summary>
		/// <returns>The target player status async.</returns>
		/// <param name="profile">Profile.</param>
		public Operation<PlayerInteractionStatus> GetTargetPlayerStatusAsync (PlayerInfoSlim profile)
		{
			// Only the Id of the slim profile is used; the request and result are the same as for
			// the int overload.
			return GetTargetPlayerStatusAsync (profile.Id);
		}

		/// <summary>
		/// プロフィール画面に表示する情報のうち、ステータス関連のパラメーターの取得
		/// </summary>
		/// <returns>The target player status async.</returns>
		/// <param name="targetID">Target I.</param>
		public Operation<PlayerInteractionStatus> GetTargetPlayerStatusAsync (int targetID)
		{
			// Issues a new /api/profile request on every call with nothing cached, and maps the
			// response to PlayerInteractionStatus by position, so the argument order must match
			// that constructor.
			return ApiProfile (targetID)
					.Select (result => new PlayerInteractionStatus (
						result.IsFriend,
						result.CanSendFriendRequest,
						result.Yell,
						result.PlayTime,
						result.WishList,
						result.Avatar,
						result.EquimentSet,
						result.EquimentSetNoSkill,
						result.MyPageProfileGameLevel,
					    result.lobby_room_num,
						result.UserCode,
					    result.AppeaMarkID,
						result.StatusMessage,
						result.CircleId,
						result.CircleName,
						result.CanCircleInvitation));
		}

		/// <summary>
		/// プロフィール画面に表示する情報のうち、ビジュアル表示関連のパラメーターの取得
		/// </summary>
		/// <returns>The target player status async.</returns>
		/// <param name="targetID">Target I.</param>
		public Operation<AvatarAppearance> GetTargetPlayerAsync (int targetID)
		{
			// Hits the same endpoint as GetTargetPlayerStatusAsync but keeps only the avatar, so
			// needing both costs two requests.
			return ApiProfile (targetID)
					.Select (result => result.Avatar);
		}

		/// <summary>
		/// プレイヤー名の変更
		/// </summary>
		/// <returns>The player name async.</returns>
		/// <param name="newName">New name.</param>
		public Operation ChangePlayerNameAsync (string newName)
		{
			// The local name is changed in the continuation, after the nickname request operation,
			// rather than before sending it.
			return ApiUpdateNickname (newName)
				.ContinueWith (_ => {
				CurrentPlayer.BasicInfo.ChangeName (newName);
			});
		}
		/// <summary>
		/// ムードメッセージの変更
		/// </summary>
		/// <returns>The status message async.</returns>
		/// <param name="message">New message.</param>
		public Operation ChangeStatusMessageAsync (string message)
		{
			return ApiUpdateMoodMessage (message)
				.ContinueWith (_ => {
				CurrentPlayer.BasicInfo.ChangeStatusMessage (message);
			});
		}

		/// <summary>
		/// /api/update_appeal_mark
		/// </summary>
		/// <returns>The appeal mark async.</returns>
		/// <param name="appeal_mark_id">New appeal mark id.</param>
		public Operation ChangeAppealMarkAsync (int appeal_mark_id)
		{
			return ApiUpdateUpdateAppealMark (appeal_mark_id)
				.ContinueWith (_ => {
				CurrentPlayer.BasicInfo.ChangeAppealMark (appeal_mark_id);
			});
		}

		/// <summary>
		/// /api/playtime/update
		/// </summary>
		/// <returns></returns>
		public Operation ChangePlayTimeAsync (int play_time1, int play_time2 = 0, int play_time3 = 0)
		{
			return ApiUpdatePlayTime (play_time1, play_time2, play_time3)
				.ContinueWith (_ => {
				// Passes the same three values that were posted, including the defaulted zeros.
				CurrentPlayer.PlayTime.ChangePlayTimeData (play_time1, play_time2, play_time3);
			});
		}

		/// <summary>
		/// wishlistの変更
		/// </summary>
		/// <returns>The wish list async.</returns>
		/// <param name="item_id">New item_id.</param>
		public Operation ChangeWishListAsync (int item_id)
		{
			return ApiUpdateWishList (item_id)
				.ContinueWith (_ => {
				CurrentPlayer.PlayerWishList.ChangePlayerWishList (item_id);
			});
		}
		
		#region ChangeUpdateStamina
		/// <summary>
		/// スタミナを更新する
		/// </summary>
		/// <returns>The update stamina result.</returns>
		/// <param name="type">Type.</param>
		/// <param name="value">Value.</param>
		public Operation<UpdateStaminaResult> ChangeUpdateStamina (STM_TYPE type, int value)
		{
			// res is the JsonResponse, and res.Result.Result is its UpdateStaminaResult payload;
			// the current player is updated from the returned user before the same payload is
			// passed on as the result.
			return ApiUpdateStamina (type, value).Reduce (res => {
				var data = res.Result.Result;

				// DataBase更新
				CurrentPlayer.UpdatePlayerInfo (data.user);
				
				return Operation<UpdateStaminaResult>.Complete (data);
			});
		}
		#endregion

		public Operation RefreshAsync ()
		{
			// Each refresh builds a new PlayerProfile and replaces Session.CurrentPlayer, so
			// references to the previous profile object do not see later changes.
			return ApiUserInfo ();
		}

		#region デバッグコマンド
		#region /api/debugFull
		[UseApi ("GET", "/api/debugFull")]
		Operation ApiDebugFullOpen ()
		{
			return CallApi()
				.HandleServerError()
				;
		}
		/// <summary>
		/// Debug command: a GET to debugFull that yields only success or error.
		/// </summary>
		public Operation DebugFullOpen()
		{
			return ApiDebugFullOpen ();
		}
		#endregion
		#endregion

		#region storage

		/// <summary>
		/// Has a single member, NONE, with value 0.
		/// </summary>
		public enum PLAYTIME
		{
			NONE = 0,
		}

		/// <summary>
		/// ApiUpdateStamina translates these to "value", "rate" and "max"; a new member needs its
		/// own case there or it is posted as an empty string.
		/// </summary>
		public enum STM_TYPE
		{
			VALUE = 0,
			RATE,
			MAX
		}

		/// <summary>
		/// Opt-in serialization reads only members with JsonProperty; Json.NET fills them in even
		/// though their setters are private.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		class UserInfoResult
		{
			[JsonProperty("user")]public PlayerInfo BasicInfo
			{ get; private set; }

			[JsonProperty("user_avatar")]public Avatar Avatar
			{ get; private set; }

			[JsonProperty("user_powerup_material")]public CraftMaterial[] CraftMaterials
			{ get; private set; }

			[JsonProperty("user_evolution_material")]public EvolutionMaterial[] EvolutionMaterials
			{ get; private set; }
			
			[JsonProperty("user_avatar_equipment_set")]public EquipmentSet[] EquipmentSets
			{ get; private set; }

			[JsonProperty("user_avatar_no_skill_set")]public EquipmentSetNoSkill[] EquipmentNoSkillSets
			{ get; private set; }

			[JsonProperty("user_avatar_equipment")]
			public Equipment[] Equipments { get; private set; }

			[JsonProperty("user_paint")]public PaintCompletionInfo[] PaintCompletionInfos
			{ get; private set; }
			[JsonProperty("user_paint_piece")]public PaintPieceCollectionInfo[] PaintPieceCollectionInfos
			{ get; private set; }

			[JsonProperty("user_mission")]public MissionProgress[] MissionProgresses
			{ get; private set; }
			
			[JsonProperty("user_mission_quota")]public MissionNormaProgress[] MissionNormaProgresses
			{ get; private set; }

			[JsonProperty("user_mini_game")]public MiniGameMastery[] MasteryInfos
			{ get; private set; }
			
			[JsonProperty("lobby_host")]public HostData HostData
			{ get; private set; }

			[JsonProperty("user_playtime")]public PlayTime[] PlayTime
			{ get; private set; }

			[JsonProperty("user_wishlist")]public PlayerWishList[] PlayerWishList
			{ get; private set; }        

			[JsonProperty("current_stamina")]public TmpStamina TmpStamina
			{ get; private set; }

			[JsonProperty("is_reviewed")]public int IsReviewed
			{ get; private set; }

			internal PlayerProfile CreateProfile ()
			{
				//PlayerWishListがリストの場合はじめてログインする時PlayerWishlistは空になる
				if (PlayerWishList.Length <= 0) {
					PlayerWishList = new PlayerWishList[1];
					PlayerWishList [0] = new PlayerWishList ();
				}

				// Stamina arrives in the separate current_stamina object and is copied onto
				// BasicInfo here so the profile carries it; the three values are also logged.
				BasicInfo.MaxStamina = TmpStamina.max_stamina;
				BasicInfo.CurrentStamina = TmpStamina.stamina;
				BasicInfo.NextRecoveyTime = TmpStamina.next_stamina_recovery;
				
				Debug.Log ("BasicInfo.MaxStamina:" + BasicInfo.MaxStamina);	
				Debug.Log ("BasicInfo.CurrentStamina:" + BasicInfo.CurrentStamina);	
				Debug.Log ("BasicInfo.NextRecoveyTime:" + BasicInfo.NextRecoveyTime);	
				
				// Only the first PlayTime and first PlayerWishList entries reach the profile; any
				// further entries are dropped.
				return new PlayerProfile (
					BasicInfo, Avatar, PlayTime [0], PlayerWishList [0], IsReviewed);
			}
		}
			
		/// <summary>
		/// Reply for another player's profile; GetTargetPlayerStatusAsync copies these fields into
		/// PlayerInteractionStatus.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		class ProfileResult
		{
			[JsonProperty("is_friend")]public bool IsFriend
			{ get; private set; }

			[JsonProperty("can_friend_request")]public bool CanSendFriendRequest
			{ get; private set; }
			
			[JsonProperty("yell_send")]public YellInfo Yell
			{ get; private set; }
			
			[JsonProperty("play_time")]public PlayTime PlayTime
			{ get; private set; }

			[JsonProperty("wish_list")]public PlayerWishList[] WishList
			{ get; private set; }            

			[JsonProperty("avatar")]public AvatarAppearance Avatar
			{ get; private set; }
			
			[JsonProperty("avatar_ep")]public EquipmentSet EquimentSet
			{ get; private set; }
			
			[JsonProperty("avatar_ep_no_skill")]public EquipmentSetNoSkill EquimentSetNoSkill
			{ get; private set; }
			
			[JsonProperty("game_level")]public List<MyPageProfileGameLevel> MyPageProfileGameLevel
			{ get; private set; }

			[JsonProperty("mood_message")]public string StatusMessage
			{ get; private set; }

			[JsonProperty("user_code")]public int UserCode
			{ get; private set; }

			[JsonProperty("appeal_mark_id")]public int AppeaMarkID
			{ get; private set; }

			/// <summary>
			/// A public field rather than a property, but still deserialized because it carries
			/// JsonProperty.
			/// </summary>
			[JsonProperty("lobby_room_num")]public int lobby_room_num;

			[JsonProperty("circle_id")]public int CircleId
			{ get; private set; }

			[JsonProperty("circle_name")]public string CircleName
			{ get; private set; }

			[JsonProperty("can_circle_invitation")]public bool CanCircleInvitation
			{ get; private set; }
		}

		/// <summary>
		/// Exists only to carry current_stamina until CreateProfile copies it onto BasicInfo.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		class TmpStamina
		{
			[JsonProperty("max_stamina")]public int max_stamina
			{ get; private set; }
			[JsonProperty("stamina")]public int stamina
			{ get; private set; }
			[JsonProperty("next_stamina_recovery")]public int next_stamina_recovery
			{ get; private set; }
		}

		/// <summary>
		/// Public because it is the result type of the public ChangeUpdateStamina.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		public class UpdateStaminaResult
		{
			[JsonProperty("user")]public PlayerInfo user;
		}

		#endregion
	}
}
