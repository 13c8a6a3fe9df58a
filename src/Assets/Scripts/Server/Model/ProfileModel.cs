/*
 * Player profile and avatar models deserialized from server JSON. They hold ids and resolve them
 * to master data through GameDb each time a property is read. Avatar keeps the player's face, hair
 * and two current equipment-set ids, and sums stats across the skill set's slots. AvatarAppearance
 * is an id snapshot of how an avatar looks, built from JSON, from an Avatar, or from
 * PlayerAvatarData. BasicProfile pairs player info with an appearance. MissionResultProfile adds
 * result-screen fields plus a thanks flag that has no JSON mapping and is set by
 * MissionResult.UpdateData.
 */
using Newtonsoft.Json;
using Solnelix.Api;
using Solnelix.Api.Model;
using Solnelix.MiniGames;
using Beltelio.Data;

namespace Solnelix.Models
{
	/// <summary>
	/// アバターの定義
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class Avatar
	{
		#region 定数
		/// <summary>
		/// Selects which equipment stat GetValue sums.
		/// </summary>
		public enum PARAMS
		{
			HP,
			POWER,
			TECHNIQUE,
			LUCK,
		};
		#endregion 定数

		#region 変数
		[JsonProperty("face_avatar_visual_id")]
		private int _faceId;
		
		[JsonProperty("hair_avatar_visual_id")]
		private int _haircutId;
		#endregion 変数

		#region プロパティ
		/// <summary>
		/// Face and Haircut call GameDb on every read, so they reflect the table's current contents
		/// rather than a value captured at deserialization.
		/// </summary>
		public AvatarPartsData Face
		{
			get
			{
				return GameDb.From<AvatarPartsData>().Get(_faceId);
			}
		}

		public AvatarPartsData Haircut
		{
			get
			{
				return GameDb.From<AvatarPartsData>().Get(_haircutId);
			}
		}
		
		#region 装備セット
		/// <summary>
		/// Two independent set ids: one for the equipment set with skills and one for the no-skill
		/// set. Each has its own slot accessors, and GetValue reads only the first.
		/// </summary>
		[JsonProperty("current_user_avatar_equipment_set_id")]
		private int _currentEquipmentSetId;
		
		[JsonProperty("current_user_avatar_no_skill_set_id")]
		private int _currentEquipmentSetNoSkillId;
		
		public EquipmentSet CurrentEquipmentSet
		{
			// Resolved by id on each read, so ChangeCurrentEquipmentSet takes effect on the next
			// access to this or any slot property.
			get { return GameDb.From<EquipmentSet>().Get(_currentEquipmentSetId); }
		}

		public EquipmentSetNoSkill CurrentEquipmentSetNoSkill
		{
			get { return GameDb.From<EquipmentSetNoSkill>().Get(_currentEquipmentSetNoSkillId); }
		}
		
		public Equipment HeadEquipment
		{
			get { return CurrentEquipmentSet.HeadEquipment; }
		}
		/// <summary>
		/// The no-skill slot accessors go through the set named by the separate no-skill id.
		/// </summary>
		public Equipment HeadEquipmentNoSKill
		{
			get { return CurrentEquipmentSetNoSkill.HeadEquipment; }
		}

		public Equipment BodyEquipment
		{
			get { return CurrentEquipmentSet.BodyEquipment; }
		}
		
		public Equipment BodyEquipmentNoSkill
		{
			get { return CurrentEquipmentSetNoSkill.BodyEquipment; }
		}

		public Equipment FootEquipment
		{
			get { return CurrentEquipmentSet.FootEquipment; }
		}
		
		public Equipment FootEquipmentNoSkill
		{
			get { return CurrentEquipmentSetNoSkill.FootEquipment; }
		}

		/// <summary>
		/// Only the skill set id changes; the no-skill set id stays as deserialized, and nothing is
		/// written to GameDb here.
		/// </summary>
		internal void ChangeCurrentEquipmentSet(int setId)
		{
			_currentEquipmentSetId = setId;
		}


		/// <summary>
		/// 指定の装備パラメータ値を返す
		/// </summary>
		/// <returns>The bonus.</returns>
		/// <param name="param">Paramater.</param>
		public int GetValue(PARAMS param)
		{
			// Sums the chosen stat over head, body and foot of the current skill equipment set,
			// skipping empty slots. For example, POWER with head 5, no body and foot 3 gives 8.
			// Any other enum value returns 0.
			int r = 0;
			switch (param)
			{
				case PARAMS.HP:
					if (CurrentEquipmentSet.HeadEquipment != null)
						r += CurrentEquipmentSet.HeadEquipment.HitPoint;
					if (CurrentEquipmentSet.BodyEquipment != null)
						r += CurrentEquipmentSet.BodyEquipment.HitPoint;
					if (CurrentEquipmentSet.FootEquipment != null)
						r += CurrentEquipmentSet.FootEquipment.HitPoint;
					break;

				case PARAMS.POWER:
					if (CurrentEquipmentSet.HeadEquipment != null)
						r += CurrentEquipmentSet.HeadEquipment.Power;
					if (CurrentEquipmentSet.BodyEquipment != null)
						r += CurrentEquipmentSet.BodyEquipment.Power;
					if (CurrentEquipmentSet.FootEquipment != null)
						r += CurrentEquipmentSet.FootEquipment.Power;
					break;

				case PARAMS.TECHNIQUE:
					if (CurrentEquipmentSet.HeadEquipment != null)
						r += CurrentEquipmentSet.HeadEquipment.Technique;
					if (CurrentEquipmentSet.BodyEquipment != null)
						r += CurrentEquipmentSet.BodyEquipment.Technique;
					if (CurrentEquipmentSet.FootEquipment != null)
						r += CurrentEquipmentSet.FootEquipment.Technique;
					break;

				case PARAMS.LUCK:
					if (CurrentEquipmentSet.HeadEquipment != null)
						r += CurrentEquipmentSet.HeadEquipment.Luck;
					if (CurrentEquipmentSet.BodyEquipment != null)
						r += CurrentEquipmentSet.BodyEquipment.Luck;
					if (CurrentEquipmentSet.FootEquipment != null)
						r += CurrentEquipmentSet.FootEquipment.Luck;
					break;
			}

			return r;
		}
		#endregion 装備セット
		#endregion プロパティ
	}

	/// <summary>
	/// アバターの見た目を受け取るための定義
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class AvatarAppearance
	{
		#region 変数
		/// <summary>
		/// Stores ids only; the properties below resolve them through GameDb on each read.
		/// </summary>
		[JsonProperty("face_avatar_visual_id")]
		protected int _faceId; // 顔       ID

		[JsonProperty("hair_avatar_visual_id")]
		protected int _hairId; // 髪型     ID

		[JsonProperty("head_avatar_equipment_id")]
		protected int _headEqId; // 装備品[頭] ID

		[JsonProperty("body_avatar_equipment_id")]
		protected int _bodyEqId; // 装備品[体] ID

		[JsonProperty("foot_avatar_equipment_id")]
		protected int _footEqId; // 装備品[足] ID

		/// <summary>
		/// The no-skill ids are deserialized separately from the skill ids and back the NoSkillData
		/// properties.
		/// </summary>
		[JsonProperty("head_avatar_equipment_no_skill_id")]
		protected int _headEqNoId; // 装備品[頭] ID

		[JsonProperty("body_avatar_equipment_no_skill_id")]
		protected int _bodyEqNoId; // 装備品[体] ID

		[JsonProperty("foot_avatar_equipment_no_skill_id")]
		protected int _footEqNoId;  // 装備品[足] ID
		#endregion 変数

		#region コンストラクタ
		public AvatarAppearance()
		{
		}

		/// <summary>
		/// Snapshots the avatar's current ids, so later equipment changes on that Avatar do not
		/// reach this appearance. An empty slot falls back to a fixed id: 0 for head, 310000 for
		/// body and 410000 for foot, the same for skill and no-skill slots.
		/// </summary>
		public AvatarAppearance(Avatar avatar)
		{
			_faceId    = avatar.Face.Id;
			_hairId    = avatar.Haircut.Id;
			_headEqId  = avatar.HeadEquipment != null ? avatar.HeadEquipment.Data.Id : 0;
			_bodyEqId  = avatar.BodyEquipment != null ? avatar.BodyEquipment.Data.Id : 310000;
			_footEqId  = avatar.FootEquipment != null ? avatar.FootEquipment.Data.Id : 410000;
			_headEqNoId = avatar.HeadEquipmentNoSKill != null ? avatar.HeadEquipmentNoSKill.Data.Id : 0;
			_bodyEqNoId = avatar.BodyEquipmentNoSkill != null ? avatar.BodyEquipmentNoSkill.Data.Id : 310000;
			_footEqNoId = avatar.FootEquipmentNoSkill != null ? avatar.FootEquipmentNoSkill.Data.Id : 410000;
		}

		/// <summary>
		/// This source has one item per slot, so the skill and no-skill ids receive the same
		/// values.
		/// </summary>
		public AvatarAppearance(PlayerAvatarData a_avatar)
		{
			_faceId = a_avatar.Face;
			_hairId = a_avatar.Hair;
			_headEqId = a_avatar.HeadItem;
			_bodyEqId = a_avatar.BodyItem;
			_footEqId = a_avatar.FootItem;
			_headEqNoId = a_avatar.HeadItem;
			_bodyEqNoId = a_avatar.BodyItem;
			_footEqNoId = a_avatar.FootItem;
		}
		#endregion コンストラクタ

		#region プロパティ
		/// <summary>
		/// 顔のアバターデータ
		/// </summary>
		/// <value>顔の見た目の値.</value>
		public AvatarPartsData Face
		{
			get { return GameDb.From<AvatarPartsData>().Get(_faceId); }
		}

		/// <summary>
		/// 髪型のアバターデータ
		/// </summary>
		/// <value>髪型の見た目の値.</value>
		public AvatarPartsData Haircut
		{
			get { return GameDb.From<AvatarPartsData>().Get(_hairId); }
		}

		/// <summary>
		/// 頭装備の見た目
		/// </summary>
		/// <value>頭の装備の見た目の値.</value>
		public EquipmentData HeadEquipmentData
		{
			// Unlike Avatar, these look up EquipmentData directly by id rather than through an
			// equipment set.
			get { return GameDb.From<EquipmentData>().Get(_headEqId); }
		}

		/// <summary>
		/// 身体装備の見た目
		/// </summary>
		/// <value>身体装備の見た目.</value>
		public EquipmentData BodyEquipmentData
		{
			get { return GameDb.From<EquipmentData>().Get(_bodyEqId); }
		}

		/// <summary>
		/// 足装備の見た目
		/// </summary>
		/// <value>The foot equipment skin.</value>
		public EquipmentData FootEquipmentData
		{
			get { return GameDb.From<EquipmentData>().Get(_footEqId); }
		}

		
		/// <summary>
		/// 頭装備の見た目
		/// </summary>
		/// <value>頭の装備の見た目の値.</value>
		public EquipmentData HeadEquipmentNoSkillData
		{
			get { return GameDb.From<EquipmentData>().Get(_headEqNoId); }
		}

		/// <summary>
		/// 身体装備の見た目
		/// </summary>
		/// <value>身体装備の見た目.</value>
		public EquipmentData BodyEquipmentNoSkillData
		{
			get { return GameDb.From<EquipmentData>().Get(_bodyEqNoId); }
		}

		/// <summary>
		/// 足装備の見た目
		/// </summary>
		/// <value>The foot equipment skin.</value>
		public EquipmentData FootEquipmentNoSkillData
		{
			get { return GameDb.From<EquipmentData>().Get(_footEqNoId); }
		}
	
		#endregion プロパティ
	}

	/// <summary>
	/// プレイヤーの読み物用情報を取得する定義。
	/// 名前や年齢など。
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class BasicProfile
	{
		#region プロパティ
		/// <summary>
		/// プレイヤーの読み物用情報
		/// </summary>
		/// <value>プレイヤーの読み物用情報</value>
		[JsonProperty("user")]
		public PlayerInfoSlim PlayerInfo { get; protected set; }

		/// <summary>
		/// アバターの情報。
		/// </summary>
		/// <value>アバターの情報。</value>
		[JsonProperty("user_avatar")]
		public AvatarAppearance Appearance { get; protected set; }
		#endregion プロパティ
		
		#region コンストラクタ
		//デフォルトコンストラクタがなければバインディング失敗する
		public BasicProfile()
		{
		}
		#endregion コンストラクタ

		#region 静的メソッド
		/// <summary>
		/// PlayerProfileをBasicProfileへ変換する
		/// </summary>
		/// <returns>変換したもの。</returns>
		/// <param name="user_prof">元のデータ。</param>
		public static BasicProfile PlayerInfo2BasicProfile(PlayerProfile user_prof)
		{
			// Creates a fresh PlayerInfoSlim filled by CpyProfile from BasicInfo and a new
			// AvatarAppearance from user_prof.Avatar. It assigns them through the protected
			// setters, which a static member of BasicProfile may use.
			var ret = new BasicProfile();

			ret.PlayerInfo = new PlayerInfoSlim();
			ret.PlayerInfo.CpyProfile(user_prof.BasicInfo);

			ret.Appearance = new AvatarAppearance(user_prof.Avatar);

			return ret;
		}
		#endregion 静的メソッド

		#region メソッド
		/// <summary>
		/// 直接値をセットする
		/// </summary>
		/// <param name="info">読み物用情報。</param>
		/// <param name="app">アバターの見た目。</param>
		public void SetBasicProfile(PlayerInfoSlim info, AvatarAppearance app)
		{
			// Stores the given objects as they are, replacing both properties; neither argument is
			// checked for null.
			PlayerInfo = info;
			Appearance = app;
		}
		#endregion メソッド
	}

	/// <summary>
	/// メンバーを集めた時のリザルト表記。
	/// </summary>
	/// <remarks>
	/// サーバーのAPIにはBasicProfileとほとんど変わらないものがあるが
	/// 他でも使いまわしているんで混ぜ合わせたら面倒なことになったので別立てにした。
	/// </remarks>
	[JsonObject(MemberSerialization.OptIn)]
	public class MissionResultProfile : BasicProfile
	{
		#region プロパティ
		/// <summary>
		/// ハイスコア。
		/// </summary>
		/// <value>ハイスコア。</value>
		[JsonProperty("high_score")]
		public int HighScore { get; private set; }

		/// <summary>
		/// 冒険ポイント・・・？
		/// </summary>
		/// <value>The rating.</value>
		[JsonProperty("rating")]
		public int Rating { get; private set; }

		/// <summary>
		/// 全国ランキング。
		/// </summary>
		/// <value>全国ランキング</value>
		[JsonProperty("rank")]
		public int Rank { get; private set; }

		/// <summary>
		/// フレンド？
		/// </summary>
		/// <value>フレンドかどうか？</value>
		[JsonProperty("is_friend")]
		public bool IsFriend { get; private set; }

		/// <summary>
		/// フレンド申請可能か。
		/// </summary>
		/// <value>フレンドに申請できるかどうか</value>
		[JsonProperty("can_friend_request")]
		public bool CanSendFriendRequest { get; private set; }

		/// <summary>
		/// 「いいね！」を送れるか。
		/// </summary>
		/// <value>「いいね！」を送れるかどうか</value>
		public bool CanSendThanks { get; internal set; }
		#endregion プロパティ
	}
}
