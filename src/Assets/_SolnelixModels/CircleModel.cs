/*
 * A singleton model for circle (group) features. Each public method calls a private method tagged
 * with UseApi, which holds an HTTP verb and path. The private method fills an
 * HttpFormUrlEncodedContent when the call needs parameters, passes it to CallApi, and deserializes
 * the reply as JsonResponse of a response class. The public method then uses Reduce to unwrap
 * api.Result.Result into a completed Operation. Most response classes inherit status and
 * limit_date from CircleBasicData. News entries become display strings by formatting templates
 * read from GameDb through the shared Instance.
 */
using System.Text;
using System.Collections.Generic;
using System;
using System.Linq;

using Beltelio.Net.Http;
using Beltelio;
using Beltelio.Data;
using Beltelio.Util.Specialized;

using Solnelix.Models;
using Newtonsoft.Json;




namespace Solnelix.Models
{
	/// <summary>
	/// Sealed singleton; callers reach it only through Instance, and CircleNewsContentData.Convert
	/// also goes through Instance to read the history templates.
	/// </summary>
	public sealed class CircleModel : ModelBase
	{
		#region シングルトン

		/// <summary>
		/// Static holder created with the class; Instance casts it to CircleModel on every access.
		/// </summary>
		private static AutoSingleton<CircleModel> _sInstance = new AutoSingleton<CircleModel>();

		/// <summary>
		/// The cast relies on AutoSingleton converting to the model type; repeated reads return
		/// whatever instance the holder yields.
		/// </summary>
		public static CircleModel Instance { get { return (CircleModel)_sInstance; } }

		#endregion



		#region 履歴情報

		/// <summary>
		/// サークル履歴項目リスト
		/// </summary>
		public IEnumerable<CircleHistoryData> CircleHistoryDataOptions {
			// Each read calls GameDb.From again and orders by Id. Convert looks up a template here
			// by matching Id against an entry's NewsCode.
			get { return GameDb.From<CircleHistoryData>().OrderBy( o => o.Id ); }
		}


		#endregion



		#region JSON

		/// <summary>
		/// サークル戻り
		/// </summary>
		[JsonObject( MemberSerialization.OptIn ) ]
		public class CircleCellInfoData : CircleBasicData 
		{
			/// <summary>
			/// The public parameterless constructors let Newtonsoft create these objects; with
			/// OptIn, only members marked JsonProperty are read or written. The property policy
			/// maps the JSON key policy_type.
			/// </summary>
			public CircleCellInfoData(){
			}

			// メンバー数
			[JsonProperty( "member_num" ) ]
			public int member_num { get; set; }

			// 名前
			[JsonProperty( "name" ) ]
			public string name { get; set; }

			// 最大メンバー数
			[JsonProperty( "max_member_num" ) ]
			public int max_member_num { get; set; }

			// サークルID
			[JsonProperty( "id" ) ]
			public int id { get; set; }

			// 参加タイプ
			[JsonProperty( "join_type" ) ]
			public int join_type { get; set; }

			// サークルコード
			[JsonProperty( "circle_code" ) ]
			public int circle_code { get; set; }

			// 公開タイプ
			[JsonProperty( "policy_type" ) ]
			public int policy { get; set; }

			// コメント
			[JsonProperty( "comment" ) ]
			public string comment { get; set; }

			// ホストユーザープロフィール
			[JsonProperty( "host_user_profile" ) ]
			public BasicProfile host_profile { get; set; }

			// 参加リクエスト確認
			[JsonProperty( "can_join_request" ) ]
			public bool can_join_request { get; set; }


			/// <summary>
			/// サークル情報をセルデータに変換
			/// </summary>
			public CircleCellInfo.CircleCellData CircleCellInfoData2CircleCellData(){
				// Copies the server fields into a cell record for display. It also resets the
				// invitation fields, so a cell built here always reads as a plain listing.
				CircleCellInfo.CircleCellData cell_data = new CircleCellInfo.CircleCellData();

				cell_data.CircleName		= this.name;
				cell_data.CircleId			= this.id;
				cell_data.CircleCode		= this.circle_code;
				cell_data.CircleComment		= this.comment;
				// The ints are cast to the enums with no range check, so an unknown server value
				// becomes an unnamed enum value rather than an error.
				cell_data.CirclePolicy 		= (eCirclePolicyType)Convert.ToInt32( this.policy );
				cell_data.CircleRequest 	= (eCircleRequestType)Convert.ToInt32( this.join_type );
				cell_data.MemberNumber 		= this.member_num;
				cell_data.MaxMemberNumber 	= this.max_member_num;
				cell_data.HostUserData		= this.host_profile;
				cell_data.CanJoinRequest	= this.can_join_request;

				// The non-invitation defaults are false, id -1 and a null user.
				// InvitationCircleData2CircleCellData overwrites these three fields afterwards.
				cell_data.IsInvitation 		= false;
				cell_data.InvitationId 		= -1;
				cell_data.InvitationUserData= null;

				return cell_data;
			}
		}

		/// <summary>
		/// Server status codes. Several names share a value, so comparing against any of them
		/// matches the same number.
		/// </summary>
		public enum eCircleStatusCode
		{
			/// <summary>
			/// NO_ERROR, OK and OK_STATUS_SUCCESS are all 0. A status of 0 equals each of the
			/// three, and CircleLevelStatus.OK.
			/// </summary>
			SOLNELIX_CIRCLE_NG_STATUS_NO_ERROR			= 0,
			SOLNELIX_CIRCLE_OK					= 0,
			SOLNELIX_CIRCLE_OK_STATUS_SUCCESS	= 0,
			SOLNELIX_CIRCLE_NG_STATUS_NOT_FOUND			= 1,
			SOLNELIX_CIRCLE_NG_STATUS_DISSOLUTION			= 2,
			SOLNELIX_CIRCLE_NG_STATUS_NOT_FOUND_MEMBER	= 3,
		    SOLNELIX_CIRCLE_NG_STATUS_IS_BRANK            = 4,
		    SOLNELIX_CIRCLE_NG_STATUS_CODE_GENERATE_ERROR = 5,
		    SOLNELIX_CIRCLE_NG_STATUS_IS_MAX_OVER			= 6,
		    SOLNELIX_CIRCLE_NG_STATUS_JOIN_TYPE_MISMATCH	= 7,
		    SOLNELIX_CIRCLE_NG_STATUS_JOIN_ALREADY		= 8,
		    SOLNELIX_CIRCLE_NG_STATUS_MAX_MEMBER			= 9,
		    SOLNELIX_CIRCLE_NG_STATUS_LEFT_ALREADY		= 10,
		    SOLNELIX_CIRCLE_NG_STATUS_GRADE_DENIED		= 11,
		    SOLNELIX_CIRCLE_NG_STATUS_JOIN_NOT_YET		= 19,
			SOLNELIX_CIRCLE_NG_STATUS_ACCEPT_NOT_YET		= 21,

			/// <summary>
			/// Codes 12–14 carry REQUEST names, 15–17 INVITATION names and 20 a CHAT name, so a
			/// number alone doesn't tell which group a code belongs to.
			/// </summary>
			SOLNELIX_CIRCLE_REQUEST_NG_STATUS_NOT_WAITING	= 12,
		    SOLNELIX_CIRCLE_REQUEST_NG_STATUS_NOT_FOUND	= 13,
		    SOLNELIX_CIRCLE_REQUEST_NG_STATUS_SEND_ALREADY= 14,

			SOLNELIX_CIRCLE_INVITATION_NG_STATUS_SEND_ALREADY = 15,
			SOLNELIX_CIRCLE_INVITATION_NG_STATUS_NOT_WAITING	= 16,
			SOLNELIX_CIRCLE_INVITATION_NG_STATUS_NOT_FOUND	= 17,

			SOLNELIX_CIRCLE_CHAT_NG_STATUS_LEFT_ALREADY	= 20,
		}

		public static class CircleLevelStatus
		{
			/// <summary>
			/// Constant alias for the success value 0; because it is const, uses are fixed at
			/// compile time.
			/// </summary>
			public const eCircleStatusCode OK = eCircleStatusCode.SOLNELIX_CIRCLE_OK;
		}


		/// <summary>
		/// サークルメインシーンで使用する戻り値構造体
		/// </summary>
		[JsonObject( MemberSerialization.OptIn ) ]
		public class CircleTopInfoData : CircleCellInfoData
		{
			/// <summary>
			/// The detail reply for FindCircleById. It adds the history_list entries, the same JSON
			/// key CircleNewsData reads, on top of the cell fields.
			/// </summary>
			public CircleTopInfoData(){
			}

			[JsonProperty( "history_list" ) ]
			public System.Collections.Generic.List<CircleNewsContentData> NewsList { get; set; }
		}


		/// <summary>
		/// サークル戻り
		/// </summary>
		[JsonObject( MemberSerialization.OptIn ) ]
		public class CircleListData : CircleBasicData 
		{
			/// <summary>
			/// Reply for keyword search and recommendations; each list entry can be turned into a
			/// cell with CircleCellInfoData2CircleCellData.
			/// </summary>
			public CircleListData(){
			}

			[JsonProperty( "circle_list" ) ]
			public System.Collections.Generic.List< CircleCellInfoData > CircleList { get; set; }
		}

		/// <summary>
		/// サークルIDのみ
		/// </summary>
		[JsonObject( MemberSerialization.OptIn ) ]
		public class MyCircleId : CircleBasicData
		{
			/// <summary>
			/// Reply of find_me. CircleId arrives as a string, and FindMe converts it to int.
			/// </summary>
			public MyCircleId(){
			}

			[JsonProperty( "circle_id" ) ]
			public string CircleId { get; set; }

		}

		/// <summary>
		/// サークルメンバー情報
		/// </summary>
		[JsonObject( MemberSerialization.OptIn ) ]
		public class CircleMemberProfile
		{
			/// <summary>
			/// One member entry; Grade is deserialized straight into eMemberType from the JSON
			/// grade value.
			/// </summary>
			public CircleMemberProfile(){
			}

			// メンバー権限グレード
			[JsonProperty( "grade" ) ]
			public eMemberType Grade { get; set; }

			// メンバーとして所属しているユーザ情報
			[JsonProperty( "user_info" ) ]
			public BasicProfile Member { get; set; }
		}

		/// <summary>
		/// サークルメンバー情報
		/// </summary>
		[JsonObject( MemberSerialization.OptIn ) ]
		public class CircleMemberData : CircleBasicData
		{
			/// <summary>
			/// Reply of find_open_members; the member list holds CircleMemberProfile entries.
			/// </summary>
			public CircleMemberData(){
			}

			[JsonProperty( "member" ) ]
			public System.Collections.Generic.List< CircleMemberProfile > Member { get; set; }
		}

		/// <summary>
		/// サークルリクエストプロフィール
		/// </summary>
		[JsonObject( MemberSerialization.OptIn ) ]
		public class CircleRequestMemberProfile
		{
			/// <summary>
			/// RequestId is the value the caller passes back to CircleAcceptRequest as request_id,
			/// or to CirecleRecuestRemove in its request_ids list.
			/// </summary>
			public CircleRequestMemberProfile(){
			}

			// サークルリクエストユニークID
			[JsonProperty( "request_id" ) ]
			public int RequestId { get; set; }

			// リクエスト対象ユーザー情報
			[JsonProperty( "user_info" ) ]
			public BasicProfile Member { get; set; }
		}

		/// <summary>
		/// サークルリクエスト中のユーザー情報
		/// </summary>
		[JsonObject( MemberSerialization.OptIn ) ]
		public class CircleRequestMemberData : CircleBasicData
		{
			/// <summary>
			/// Reply of the request list endpoint. The JSON key is request_users.
			/// </summary>
			public CircleRequestMemberData(){
			}

			// リクエストユーザー情報リスト
			[JsonProperty( "request_users" ) ]
			public System.Collections.Generic.List< CircleRequestMemberProfile > Member { get; set; }
		}

		/// <summary>
		/// サークル共通戻り
		/// </summary>
		[JsonObject( MemberSerialization.OptIn ) ]
		public class CircleBasicData 
		{
			/// <summary>
			/// Shared base for every reply class except the three per-item classes (member profile,
			/// request profile, news entry). Status carries the server code, and LimitDate is a
			/// long the server sends.
			/// </summary>
			public CircleBasicData(){
			}

			// ステータスコード
			[JsonProperty( "status" ) ]
			public CircleModel.eCircleStatusCode Status { get; set; }

			// 入会制限日時
			[JsonProperty( "limit_date" ) ]
			public long LimitDate { get; set; }
		}

		/// <summary>
		/// サークル招待
		/// </summary>
		[JsonObject( MemberSerialization.OptIn ) ]
		public class InvitationCircleData : CircleBasicData
		{
			/// <summary>
			/// One invitation. InvitationID is what CirecleInviteRemove sends back in
			/// invitation_ids.
			/// </summary>
			public InvitationCircleData(){
			}

			// 招待カードユニークID
			[JsonProperty( "id" ) ]
			public int InvitationID { get; set; }

			// 招待対象ユーザID
			[JsonProperty( "target_user_id" ) ]
			public int TargetUserID { get; set; }

			// サークル情報
			[JsonProperty( "circle_info" ) ]
			public CircleModel.CircleCellInfoData CircleInfo { get; set; }

			// 招待者ユーザー情報
			[JsonProperty( "send_user_info" ) ]
			public BasicProfile SendUser { get; set; }

			// 参加リクエスト確認
			[JsonProperty( "can_join_request" ) ]
			public bool CanJoinRequest { get; set; }


			/// <summary>
			/// Builds a cell from the nested circle, then marks it as an invitation. CircleInfo
			/// must be non-null, or the first call throws NullReferenceException.
			/// </summary>
			public CircleCellInfo.CircleCellData InvitationCircleData2CircleCellData(){
				CircleCellInfo.CircleCellData cell_data = CircleInfo.CircleCellInfoData2CircleCellData();

				cell_data.IsInvitation 		= true;
				cell_data.InvitationId 		= this.InvitationID;
				cell_data.InvitationUserData= this.SendUser;
				// This replaces the can_join_request value copied from CircleInfo with the
				// invitation-level value, so the outer JSON field takes precedence.
				cell_data.CanJoinRequest	= this.CanJoinRequest;
				return cell_data;
			}
		}

		/// <summary>
		/// サークル招待リスト
		/// </summary>
		[JsonObject( MemberSerialization.OptIn ) ]
		public class InvitationCircleListData : CircleBasicData
		{
			public InvitationCircleListData(){
			}

			// 招待リスト
			[JsonProperty( "invitation_list" ) ]
			public System.Collections.Generic.List< InvitationCircleData > InvitationList { get; set; }
		}

		/// <summary>
		/// One history entry. NewsCode selects a format template, and param1–param5 are the strings
		/// inserted into it.
		/// </summary>
		[JsonObject( MemberSerialization.OptIn ) ]
		public class CircleNewsContentData
		{
			public CircleNewsContentData(){

			}

			[JsonProperty( "user_id" ) ]
			public int UserId { get; set; }

			/// <summary>
			/// Must equal the Id of some CircleHistoryData row, or Convert throws.
			/// </summary>
			[JsonProperty( "type_id" ) ]
			public int NewsCode { get; set; }

			/// <summary>
			/// Unix time, converted by ServerTime.FromUnixTime in Convert.
			/// </summary>
			[JsonProperty( "date" ) ]
			public long Date { get; set; }

			[JsonProperty( "param1" ) ]
			public string param1 { get; set; }

			[JsonProperty( "param2" ) ]
			public string param2 { get; set; }

			[JsonProperty( "param3" ) ]
			public string param3 { get; set; }

			[JsonProperty( "param4" ) ]
			public string param4 { get; set; }

			[JsonProperty( "param5" ) ]
			public string param5 { get; set; }


			/// <summary>
			/// Returns three strings: [0] the date as yyyy/MM/dd, [1] the time as HH:mm, [2] the
			/// template filled with the parameters.
			/// </summary>
			public string[] Convert(){
				string[] result = new string[3];

				// First throws InvalidOperationException when no history row has this NewsCode.
				string from = CircleModel.Instance.CircleHistoryDataOptions.Where( x => (x.Id == this.NewsCode) ).First().value;
				string setence = "";
				// The highest non-null param decides how many arguments are passed. Example:
				// param3 set and param4/param5 null calls Format(from, param1, param2, param3). A
				// null param1 or param2 then prints as empty, while a template that uses {3}
				// throws FormatException.
				if( param5 != null ){
					setence = string.Format ( from, param1, param2, param3, param4, param5 );
				}
				else if( param4 != null ){
					setence = string.Format ( from, param1, param2, param3, param4 );
				}
				else if( param3 != null ){
					setence = string.Format ( from, param1, param2, param3 );
				}
				else if( param2 != null ){
					setence = string.Format ( from, param1, param2 );
				}
				else if( param1 != null ){
					setence = string.Format ( from, param1 );
				}
				else{
					// With every param null the template is used as is, so any braces in it are
					// left unformatted.
					setence = from;
				}

				//時間周り
				DateTime ndate = ServerTime.FromUnixTime(this.Date);

				// Both strings format the same DateTime, so date and time always describe one
				// instant.
				result[ 0 ] = ndate.ToString( "yyyy/MM/dd" );
				result[ 1 ] = ndate.ToString( "HH:mm" );
				result[ 2 ] =setence;

				return result;
			}
		}

		[JsonObject( MemberSerialization.OptIn ) ]
		public class CircleNewsData : CircleBasicData
		{
			/// <summary>
			/// Reply of history/list. Its conversion method turns the whole list into display rows.
			/// </summary>
			public CircleNewsData(){
			}

			[JsonProperty( "history_list" ) ]
			public System.Collections.Generic.List< CircleNewsContentData > NewsList { get; set; }

			/// <summary>
			/// Sorts NewsList in place, newest first, then converts each entry. Example: dates 100,
			/// 300, 200 give rows in order 300, 200, 100. NewsList must be non-null, and the sort
			/// mutates the caller's object.
			/// </summary>
			public List<string[]> ConvetNewsData(){
				List<string[]> result = new List<string[]> ();
				//時間でソート
				this.NewsList.Sort ( (x,y) => (int)y.Date - (int)x.Date ); 
				// One row per entry in sorted order; any entry whose NewsCode has no template
				// stops the loop with an exception.
				foreach (CircleNewsContentData content in this.NewsList) {
					result.Add (content.Convert ());
				}
				return result;
			}
		}

		#endregion


		#region API関連





		#region サークル作成
		/// <summary>
		/// サークル作成
		/// </summary>
		public Beltelio.Operation< CircleBasicData > CreateCircleAsync ( CircleSceneController.CircleCreateData createData ) {
			// The pattern for every public method: Reduce runs once the API call finishes and
			// wraps the deserialized body (api.Result.Result) in a completed Operation. Here the
			// CircleCellInfoData reply is exposed as its base, CircleBasicData.
			return ApiCirecleCreate( createData ).Reduce ( api => {
				return Operation<CircleBasicData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークル作成
		/// </summary>
		[UseApi(  "POST", "/api/circle/create" )]
		private Operation<JsonResponse<CircleCellInfoData>>
			ApiCirecleCreate ( CircleSceneController.CircleCreateData createData )
		{
			// Create always sends all four fields, even empty strings, unlike update, which skips
			// empty ones.
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			content.Data["name"] = createData.name;
			content.Data["comment"] = createData.comment;
			// The enums are sent as their integer values in decimal text.
			content.Data["join_type"] = ((int)createData.Request).ToString();
			content.Data["policy_type"] = ((int)createData.Policy).ToString();

			return CallApi( content )
				.DeserializeAs< CircleCellInfoData >();
		}
		#endregion

		#region サークル検索
		/// <summary>
		/// サークル検索
		/// </summary>
		public Beltelio.Operation< CircleListData > SearchCircleAsync ( CircleSceneController.CircleSearchData searchData ) {
			// Same unwrap; the caller receives the full list reply including status.
			return ApiCirecleSearch( searchData ).Reduce ( api => {
				return Operation<CircleListData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークル検索
		/// </summary>
		[UseApi(  "POST", "/api/circle/search_conditions" )]
		private Operation<JsonResponse<CircleListData>>
			ApiCirecleSearch ( CircleSceneController.CircleSearchData searchData )
		{
			// key_word is always sent. policy_type and join_type are left out when set to None.
			// Example: Policy None with Request set sends key_word and join_type only.
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			//キーワード
			content.Data["key_word"] = searchData.keyword;
			//公開設定IDが設定されていれば追加
			if (searchData.Policy != eCirclePolicyType.None) {
				content.Data ["policy_type"] = ((int)searchData.Policy).ToString();
			}
			//参加設定IDが設定されていれば追加
			if (searchData.Request != eCircleRequestType.None) {
				content.Data["join_type"] = ((int)searchData.Request).ToString();
			}			

			return CallApi( content )
				.DeserializeAs< CircleListData >();
		}
		#endregion

		#region サークル所属確認
		/// <summary>
		/// FindMe
		/// </summary>
		public Beltelio.Operation< int > FindMe () {
			// Converts the string CircleId to int. Convert.ToInt32 returns 0 for a null string and
			// throws FormatException for text that isn't a number.
			return ApiFindMe().Reduce ( api => {
				int circle_id = Convert.ToInt32( api.Result.Result.CircleId );
				return Operation<int>.Complete( circle_id );
			} );
		}

		/// <summary>
		/// サークル所属確認
		/// </summary>
		[UseApi(  "GET", "/api/circle/find_me" )]
		private Operation<JsonResponse<MyCircleId >>
			ApiFindMe ()
		{
			// GET with no body; the reply holds only status, limit_date and circle_id.
			return CallApi().DeserializeAs< MyCircleId >();
		}
		#endregion

		#region サークル詳細取得
		/// <summary>
		/// サークル詳細情報
		/// </summary>
		public Beltelio.Operation< CircleTopInfoData > FindCircleById ( int circle_id  ) {
			// Returns the detailed type that includes the history list.
			return ApiFindCircleById( circle_id ).Reduce ( api => {
				return Operation<CircleTopInfoData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークル詳細情報
		/// </summary>
		[UseApi(  "POST", "/api/circle/find" )]
		private Operation<JsonResponse<CircleTopInfoData>>
			ApiFindCircleById ( int circle_id )
		{
			// The id is sent as decimal text under circle_id, the same form used by every id-based
			// call below.
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			content.Data["circle_id"] = circle_id.ToString();

			return CallApi( content ).DeserializeAs< CircleTopInfoData >();
		}

		/// <summary>
		/// サークル詳細情報
		/// </summary>
		public Beltelio.Operation< CircleCellInfoData > FindCircleByCode ( int circle_code ) {
			// Lookup by circle code rather than id; the reply lacks the history list.
			return ApiFindCircleByCode ( circle_code ).Reduce ( api => {
				return Operation<CircleCellInfoData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークル詳細情報
		/// </summary>
		[UseApi(  "POST", "/api/circle/search_code" )]
		private Operation<JsonResponse<CircleCellInfoData>>
			ApiFindCircleByCode( int circle_code )
		{
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			// circle_code is sent as decimal text, so it is numeric on the wire as well.
			content.Data["circle_code"] = circle_code.ToString();

			return CallApi( content ).DeserializeAs< CircleCellInfoData >();
		}
		#endregion





		#region オススメ検索
		/// <summary>
		/// サークルオススメ検索
		/// </summary>
		public Beltelio.Operation< CircleListData > SearchRecommend () {
			// Recommendation list; no parameters are sent.
			return ApiCircleSearchRecommend().Reduce ( api => {
				return Operation<CircleListData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークルオススメ検索
		/// </summary>
		[UseApi(  "GET", "/api/circle/search_recommend" )]
		private Operation<JsonResponse<CircleListData>>
		ApiCircleSearchRecommend (  )
		{
			// GET with no body, deserialized into the same list type as keyword search.
			return CallApi().DeserializeAs< CircleListData >();
		}
		#endregion







		#region サークル参加
		/// <summary>
		/// サークル参加(無条件)
		/// </summary>
		public Beltelio.Operation<CircleBasicData> JoinFreeCircle ( int circle_id  ) {
			// Joins a circle with the joinfree path. The private call deserializes a
			// CircleCellInfoData, but only the base fields are exposed here.
			return ApiJoinFreeCircle( circle_id ).Reduce ( api => {
				return Operation<CircleBasicData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークル参加(無条件)
		/// </summary>
		[UseApi(  "POST", "/api/circle/joinfree" )]
		private Operation<JsonResponse<CircleCellInfoData>>
			ApiJoinFreeCircle ( int circle_id )
		{
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			content.Data["circle_id"] = circle_id.ToString();

			return CallApi( content ).DeserializeAs< CircleCellInfoData >();
		}
		#endregion

		#region サークル参加メンバー確認
		/// <summary>
		/// サークル参加メンバー確認
		/// </summary>
		public Beltelio.Operation<CircleMemberData> CircleFindOpenMembers ( int circle_id  ) {
			// Returns the open member list of the given circle.
			return ApiCircleFindOpenMembers( circle_id ).Reduce ( api => {
				return Operation<CircleMemberData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークル参加メンバー確認
		/// </summary>
		[UseApi(  "POST", "/api/circle/find_open_members" )]
		private Operation<JsonResponse<CircleMemberData>>
			ApiCircleFindOpenMembers ( int circle_id )
		{
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			content.Data["circle_id"] = circle_id.ToString();

			// The reply is read as CircleMemberData, whose list key is member.
			return CallApi( content ).DeserializeAs< CircleMemberData >();
		}
		#endregion

		#region サークル脱退
		/// <summary>
		/// サークル脱退
		/// </summary>
		public Beltelio.Operation<CircleBasicData> LeaveCircle ( int circle_id  ) {
			// Leaving returns only the base reply; callers check Status for codes such as
			// LEFT_ALREADY.
			return ApiCircleLeave( circle_id ).Reduce ( api => {
				return Operation<CircleBasicData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークル脱退
		/// </summary>
		[UseApi(  "POST", "/api/circle/leave" )]
		private Operation<JsonResponse<CircleBasicData>>
			ApiCircleLeave ( int circle_id )
		{
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			content.Data["circle_id"] = circle_id.ToString();

			return CallApi( content ).DeserializeAs< CircleBasicData >();
		}
		#endregion

		#region サークルアップデート
		/// <summary>
		/// サークルアップデート
		/// </summary>
		public Beltelio.Operation< CircleBasicData > UpdateCircle ( CircleSceneController.CircleCreateData createData, int circle_id  ) {
			// Update shares the create form object, but the private call sends only the fields
			// that are set.
			return ApiCirecleUpdate( createData, circle_id ).Reduce ( api => {
				return Operation<CircleBasicData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークルアップデート
		/// </summary>
		[UseApi(  "POST", "/api/circle/update" )]
		private Operation<JsonResponse<CircleCellInfoData>>
		ApiCirecleUpdate ( CircleSceneController.CircleCreateData createData, int circle_id )
		{
			// circle_id is always sent. Empty or null name and comment are left out, and None
			// enums are left out, so an all-empty form sends only the id.
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			content.Data["circle_id"] = circle_id.ToString( );
			//名前が記入されていれば変更
			if (!string.IsNullOrEmpty( createData.name ) ) {
				content.Data["name"] = createData.name;
			}
			//コメントが記入されていれば変更
			if (!string.IsNullOrEmpty( createData.comment) ) {
				content.Data["comment"] = createData.comment;
			}
			//参加条件が設定されていれば変更
			if (createData.Request != eCircleRequestType.None) {
				content.Data["join_type"] = ((int)createData.Request).ToString();
			}
			//公開条件が設定されていれば変更
			if (createData.Policy != eCirclePolicyType.None) {
				content.Data["policy_type"] = ((int)createData.Policy).ToString();
			}

			return CallApi( content )
				.DeserializeAs< CircleCellInfoData >();
		}
		#endregion

		#region サークルメンバー削除
		/// <summary>
		/// サークルメンバー削除
		/// </summary>
		public Beltelio.Operation<CircleBasicData> CirecleMemberRemove ( int circle_id , List<int> member_user_id) {
			// Removes several members in one call, returning the base reply.
			return ApiCirecleMemberRemove( circle_id, member_user_id ).Reduce ( api => {
				return Operation<CircleBasicData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークルメンバー削除
		/// </summary>
		[UseApi(  "POST", "/api/circle/remove_members" )]
		private Operation<JsonResponse<CircleCellInfoData>>
			ApiCirecleMemberRemove ( int circle_id , List<int> member_user_id)
		{
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			content.Data["circle_id"] = circle_id.ToString();
			// Each id is added under the same user_ids key, one entry per id; an empty list sends
			// only circle_id.
			foreach (int id in member_user_id) {
				content.Data.Add("user_ids", id.ToString());
			}

			return CallApi( content ).DeserializeAs< CircleCellInfoData >();
		}
		#endregion

		#region サークル参加リクエスト一覧取得
		/// <summary>
		/// サークル参加リクエスト一覧取得
		/// </summary>
		public Beltelio.Operation< CircleRequestMemberData > GetCircleRequestList ( int circle_id  ) {
			// Returns the pending join requests for the circle; each RequestId is later used to
			// accept or reject.
			return ApiCircleRequestList( circle_id ).Reduce ( api => {
				return Operation<CircleRequestMemberData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークル参加リクエスト一覧取得
		/// </summary>
		[UseApi(  "POST", "/api/circle/request/find_by_circle_id" )]
		private Operation<JsonResponse<CircleRequestMemberData>>
		ApiCircleRequestList ( int circle_id )
		{
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			content.Data["circle_id"] = circle_id.ToString();

			return CallApi( content ).DeserializeAs< CircleRequestMemberData >();
		}
		#endregion

		#region サークル参加リクエスト実行
		/// <summary>
		/// サークル参加リクエスト実行
		/// </summary>
		public Beltelio.Operation<CircleBasicData> CircleSendRequest ( int circle_id  ) {
			// Sends the current user's join request; status codes 12–14 relate to requests.
			return ApiCircleSendRequest( circle_id ).Reduce ( api => {
				return Operation<CircleBasicData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークル参加リクエスト実行
		/// </summary>
		[UseApi(  "POST", "/api/circle/request/send" )]
		private Operation<JsonResponse<CircleBasicData>>
		ApiCircleSendRequest ( int circle_id )
		{
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			content.Data["circle_id"] = circle_id.ToString();

			return CallApi( content ).DeserializeAs< CircleBasicData >();
		}
		#endregion

		#region サークル参加リクエスト承認
		/// <summary>
		/// サークル参加リクエスト承認
		/// </summary>
		public Beltelio.Operation<CircleBasicData> CircleAcceptRequest ( int circle_id, int request_id  ) {
			// Accepts one request; both circle_id and request_id are sent.
			return ApiCircleAcceptRequest( circle_id, request_id ).Reduce ( api => {
				return Operation<CircleBasicData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークル参加リクエスト承認
		/// </summary>
		[UseApi(  "POST", "/api/circle/request/accept" )]
		private Operation<JsonResponse<CircleBasicData>>
		ApiCircleAcceptRequest ( int circle_id, int request_id )
		{
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			content.Data["circle_id"] = circle_id.ToString();
			content.Data["request_id"] = request_id.ToString();

			return CallApi( content ).DeserializeAs< CircleBasicData >();
		}
		#endregion

		#region サークル参加リクエスト却下
		/// <summary>
		/// サークル参加リクエスト却下
		/// </summary>
		public Beltelio.Operation<CircleBasicData> CirecleRecuestRemove ( List<int> request_id ) {
			// Rejects several requests at once. No circle_id is sent, only the request ids.
			return ApiCircleRejectRequest( request_id ).Reduce ( api => {
				return Operation<CircleBasicData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークル参加リクエスト却下
		/// </summary>
		[UseApi(  "POST", "/api/circle/request/reject" )]
		private Operation<JsonResponse<CircleCellInfoData>>
		ApiCircleRejectRequest ( List<int> request_ids )
		{
			// As with member removal, each id is added under the request_ids key; an empty list
			// sends an empty body.
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			foreach (int id in request_ids) {
				content.Data.Add("request_ids", id.ToString());
			}

			return CallApi( content ).DeserializeAs< CircleCellInfoData >();
		}
		#endregion

		#region サークル参加招待送信
		/// <summary>
		/// サークル参加招待送信
		/// </summary>
		public Beltelio.Operation<CircleBasicData> CircleSendInvite ( int circle_id, int user_id  ) {
			// Invites one user, sent as target_user_id, to the circle.
			return ApiCircleSendInvite( circle_id, user_id ).Reduce ( api => {
				return Operation<CircleBasicData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークル参加招待送信
		/// </summary>
		[UseApi(  "POST", "/api/circle/invitation/invite" )]
		private Operation<JsonResponse<CircleBasicData>>
		ApiCircleSendInvite ( int circle_id, int user_id )
		{
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			content.Data["circle_id"] = circle_id.ToString();
			content.Data["target_user_id"] = user_id.ToString();

			return CallApi( content ).DeserializeAs< CircleBasicData >();
		}
		#endregion

		#region サークル招待リスト取得
		/// <summary>
		/// Lists invitations with a GET and no body. Each entry can be turned into an invitation
		/// cell with InvitationCircleData2CircleCellData.
		/// </summary>
		public Beltelio.Operation<InvitationCircleListData> CircleInviteList ( ) {
			return ApiCircleInviteList( ).Reduce ( api => {
				return Operation<InvitationCircleListData>.Complete( api.Result.Result );
			} );
		}

		[UseApi(  "GET", "/api/circle/invitation/list" )]
		private Operation<JsonResponse<InvitationCircleListData>>
		ApiCircleInviteList ( )
		{
			return CallApi().DeserializeAs< InvitationCircleListData >();
		}
		#endregion

		#region サークル招待却下
		/// <summary>
		/// サークル招待却下
		/// </summary>
		public Beltelio.Operation<CircleBasicData> CirecleInviteRemove ( List<int> invitation_ids ) {
			// Rejects the given invitations; the ids come from InvitationCircleData.InvitationID.
			return ApiCircleRejectInvite( invitation_ids ).Reduce ( api => {
				return Operation<CircleBasicData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークル招待却下
		/// </summary>
		[UseApi(  "POST", "/api/circle/invitation/reject" )]
		private Operation<JsonResponse<CircleBasicData>>
		ApiCircleRejectInvite ( List<int> invitation_ids )
		{
			// Each invitation id goes under the invitation_ids key, one entry per id.
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			foreach (int id in invitation_ids) {
				content.Data.Add("invitation_ids", id.ToString());
			}

			return CallApi( content ).DeserializeAs< CircleBasicData >();
		}
		#endregion



		#region サークルニュース
		/// <summary>
		/// Fetches the circle's history; ConvetNewsData then turns the reply into date, time and
		/// sentence rows.
		/// </summary>
		public Beltelio.Operation<CircleNewsData> CircleGetNews ( int circle_id  ) {
			return ApiCircleGetNews( circle_id ).Reduce ( api => {
				return Operation<CircleNewsData>.Complete( api.Result.Result );
			} );
		}

		/// <summary>
		/// サークルニュース取得
		/// </summary>
		[UseApi(  "POST", "/api/circle/history/list" )]
		private Operation<JsonResponse<CircleNewsData>>
			ApiCircleGetNews ( int circle_id )
		{
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent();
			content.Data["circle_id"] = circle_id.ToString();

			return CallApi( content ).DeserializeAs< CircleNewsData >();
		}
		#endregion

		#region サークルID取得
		//サークルIDから情報を取得
		public Beltelio.Operation<CircleCellInfoData> CircleFetchId ( int circle_id ) {
			// Fetches the cell form of a circle by id through fetch_id; unlike FindCircleById, the
			// reply type has no history list.
			return ApiCircleFetchId( circle_id ).Reduce ( api => {
				return Operation<CircleCellInfoData>.Complete( api.Result.Result );
			} );
		}

		//サークルIDから情報を取得
		[UseApi( "POST", "/api/circle/fetch_id" )]
		private Operation<JsonResponse< CircleCellInfoData >>
			ApiCircleFetchId ( int circle_id )
		{
			HttpFormUrlEncodedContent content = new HttpFormUrlEncodedContent ();
			content.Data ["circle_id"] = circle_id.ToString ();

			return CallApi( content ).DeserializeAs< CircleCellInfoData >();
		}
		#endregion
		#endregion

	}
}
