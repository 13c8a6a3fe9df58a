/*
 * Loads the data the client needs at start-up and fetches smaller items on request. At start-up
 * this means server time, the client, data and agreement versions, the master data tables and the
 * legal texts; on request it means news, agreements, invitations, turn date, maintenance messages,
 * host and app flags. Private Api* methods each make one HTTP call through ModelBase. They either
 * write the decoded response into Versions, SessionContext, LegalInformations, NetworkSettings or
 * GameDb, or unwrap it for a public wrapper. BootAsync chains time sync, the version check, and
 * then either a master data download or a reload from a BSON cache file tracked by a PlayerPrefs
 * flag.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Beltelio;
using Beltelio.Data;
using Beltelio.Net.Http;
using Beltelio.Threading;
using Beltelio.Util.Specialized;

namespace Solnelix.Models
{
    /// <summary>
    /// Model for app settings.
    /// </summary>
	public class AppModel : ModelBase
	{
        #region Singleton I/F

        /// <summary>
        /// Shared instance behind Instance.
        /// </summary>
        private static AutoSingleton<AppModel> _sInstance = new AutoSingleton<AppModel>();
        public static AppModel Instance
        {
            // Returning the AutoSingleton field as an AppModel relies on a conversion that
            // AutoSingleton<AppModel> itself provides.
            get { return _sInstance; }
        }

        #endregion

        #region API

        /// <summary>
        /// 必須バージョン情報を取得する
        /// </summary>
        /// <returns></returns>
        [UseApi(HttpMethod.GET, "/api/android/required_version.json")]
        Operation ApiRequiredVersion()
        {
            // Fills Versions from the required-version response. BootAsync's third step compares
            // LatestDataVersion against DataVersion, so this call must finish before that step.
            return ModelBase.CallApi()
                .DeserializeAs<RequiredVersionResult>(resp =>
                {
                    // Client versions arrive as Perl-style decimals such as 1.002003 and are
                    // turned into System.Version before storing, so NeedUpdate and HasNewVersion
                    // can compare them component by component.
                    RequiredVersionResult result = resp.Result;

                    //同期内容を反映していく
                    Versions.SetLatestClientVersion(this.GetVersionFromPerlVersionFormat(result.LatestVersion));
                    // resp.Result is the same object as result, so both client versions come from
                    // one response.
                    Versions.SetRequiredClientVersion(this.GetVersionFromPerlVersionFormat(resp.Result.RequiredVersion));
                    Versions.SetLatestDataVersion(result.DataVersion);
                    Versions.SetLatestAgreementVersion(result.AgreementVersion);
                });
        }

        /// <summary>
        /// マスターデータを取得する
        /// </summary>
        /// <returns></returns>
        [UseApi(HttpMethod.GET, "/api/master_data_1_0_6.json")]
        Operation ApiMasterData()
        {
            // The cache flag is cleared before the download starts. Until CacheMasterData writes a
            // new file and sets the flag again, a later boot will not load an older cache in place
            // of the data being replaced.
            this.IsMasterDataCached = false;

            // Fetched through the CDN variant of the call rather than CallApi.
            return ModelBase.CallApiToCdn()
                .DeserializeAs<MasterDataResult>(resp =>
                {
                    MasterDataResult result = resp.Result;

                    //SAVE TO MasterData_DATABASE.
                    this.SaveMasterData(result);
                    // DataVersion is recorded only after SaveMasterData has rebuilt the tables. A
                    // response that fails before this point leaves the old DataVersion, so the
                    // next boot still sees LatestDataVersion as newer.
                    Versions.SetDataVersion(result.Version);
                });
        }

        [UseApi(HttpMethod.GET, "/api/host_data_1_0_6.json")]
        public Operation ApiGetHost()
        {
            return ModelBase.CallApiToCdn()
                .DeserializeAs<HostResult>(resp =>
                {
                    HostResult result = resp.Result;

                    // Replaces the host used by later requests; System.Uri throws on a null or
                    // malformed host string.
                    Net.NetworkSettings.HostUri = new System.Uri(result.host);
                });
        }

        /// <summary>
        /// お知らせ情報を取得する
        /// </summary>
        /// <returns></returns>
        [UseApi(HttpMethod.GET, "/api/news/list_info")]
        Operation<NewsCollection> ApiNewsListInfo()
        {
            //SERVERからお知らせ情報を取得する

            return ModelBase.CallApi()
                .DeserializeAs<NewsCollection>() // お知らせの取得
                .Reduce(api => Operation<NewsCollection>.Complete(api.Result.Result));
        }

        /// <summary>
        /// 招待コードを登録する
        /// </summary>
        /// <param name="invitationCode"></param>
        /// <returns></returns>
        [UseApi(HttpMethod.POST, "/api/invitation_reciever/apply")]
        Operation ApiApplyInvitation(int invitationCode)
        {
            // The code is sent as a form field, as its decimal text.
            var content = new HttpFormUrlEncodedContent();
            content.Data["invite_code"] = invitationCode.ToString();

            var operation = ModelBase.CallApi(content);
            // The raw call is passed through HandleServerError before being returned to
            // ApplyInvitation.
            return operation.HandleServerError();
        }

        /// <summary>
        /// 最新の利用規約を取得する
        /// </summary>
        /// <returns></returns>
        [UseApi(HttpMethod.GET, "/api/agreement")]
        Operation<JsonResponse<AgreementResult>> ApiAgreement()
        {
            // Returns the whole envelope; GetLatestAgreementAsync picks the id and text out of it.
            return ModelBase.CallApi().DeserializeAs<AgreementResult>();
        }

        /// <summary>
        /// 最新の利用規約に同意を送る
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [UseApi(HttpMethod.POST, "/api/agree")]
        Operation ApiAgree(int id)
        {
            var content = new HttpFormUrlEncodedContent();
            // The id sent here is the one GetLatestAgreementAsync stored in Session.
            content.Data["agreement_id"] = id.ToString();

            return ModelBase.CallApi(content);
        }

        #endregion

        /// <summary>
        /// アプリの起動に必要な情報を取得する
        /// </summary>
        /// <returns>アプリの起動に必要な情報を取得する操作</returns>
        public Operation BootAsync()
        {
            // Each step runs after the previous one: time sync, then the version check, then
            // master data. The master data branch reads Versions values that the version check has
            // just set. Example: LatestDataVersion 12 and DataVersion 11 means a download. With
            // both at 12 and a valid cache, the cache is loaded instead. If that load does not
            // succeed, it falls back to the download.
            return OperationSequence.Run(
                _ => // バージョンのチェック
                    this.SyncTime(),
                _ =>
                    this.ApiRequiredVersion(),
                _ =>
                {
					// The download is forced when the server reports newer data or when the flag
					// or the cache file is missing.
					if (Versions.LatestDataVersion > Versions.DataVersion || !IsMasterDataCached)
					{
						return this.ApiMasterData();
					}
					else
					{
						// Loading the cache also runs SaveMasterData, so GameDb and
						// LegalInformations are rebuilt from the file just as after a download.
						return this.LoadCachedMasterData()
							.Reduce(op =>
							{
								// A failed cache read is not passed on as a boot failure; it turns
								// into a fresh download.
								if (op.Success) return Operation.Completed;
								else return this.ApiMasterData();
							});
					}
                }
            );
        }

        /// <summary>
        /// サーバーの時間を取得する
        /// </summary>
        /// <returns></returns>
        [UseApi(HttpMethod.GET, "/api/ping")]
        public Operation SyncTime()
        {
            // Sets the session's server clock from the server's tick value, which is read as Unix
            // time. BootAsync runs this first.
            return ModelBase.CallApi()
                .DeserializeAs<TickResult>(resp =>
                {
                    TickResult result = resp.Result;
                    SessionContext.Current.ServerTime.UpdateFromUnixTime(result.Tick);
                });
        }

        /// <summary>
        /// アプリ情報を取得する
        /// </summary>
        /// <returns></returns>
        [UseApi(HttpMethod.GET, "/api/app_info")]
        public Operation GetAppInfo()
        {
            // Copies every flag from the app-info response onto the current SessionContext,
            // overwriting earlier values. The flags stay as the integers the server sent and are
            // not turned into booleans.
            return ModelBase.CallApi()
                .DeserializeAs<AppInfoResult>(resp =>
                {
                    AppInfoResult result = resp.Result;

                    SessionContext context = SessionContext.Current;
                    context.is_ios_coupon = result.is_ios_coupon;
                    context.is_ios_invitation = result.is_ios_invitation;
                    context.is_visible_gb_bbs = result.is_visible_gb_bbs;
                    context.is_enable_premium_member = result.is_enable_premium_member; 
                    // The property is filled from the JSON key is_enable_unity_ad_movie_android
                    // (see AppInfoResult).
                    context.is_enable_unity_ad_movie_button = result.is_enable_unity_ad_movie_button; 
                    context.app_version_majar = result.app_version_majar;
                    context.app_version_miner = result.app_version_miner;
                    context.app_version_build = result.app_version_build;
                });
        }

        #region Availability of API

        /// <summary>
        /// キャッシュしたマスターデータを削除する。
        /// </summary>	
        public void ClearDataCache()
        {
			// Deleting the file is enough to invalidate the cache: IsMasterDataCached also
			// requires the file to exist, even if the PlayerPrefs flag is still 1.
			if (File.Exists(MasterDataCachePath))
			{
				File.Delete(MasterDataCachePath);
			}
        }

        /// <summary>
        /// 新しいクライアントのダウンロードが必要かどうか。
        /// </summary>
        public bool NeedUpdate
        {
            get
            {
                return Versions.RequiredClientVersion > Versions.ClientVersion;
            }
        }

        /// <summary>
        /// 新しいクライアントがあるかどうか。
        /// </summary>
        public bool HasNewVersion
        {
            // Same comparison as NeedUpdate but against the latest version, so this can be true
            // while NeedUpdate is false.
            get
            {
                return Versions.LatestClientVersion > Versions.ClientVersion;
            }
        }

        /// <summary>
        /// お知らせ情報を取得する
        /// </summary>
        /// <returns>お知らせ情報を取得する操作</returns>
        public Operation<NewsCollection> GetNewsAsync()
        {
            // Thin public wrapper over ApiNewsListInfo.
            return ApiNewsListInfo();
        }

        public IList<HelpGroupData> GetHelpGroups()
        {
            // Reads from the local GameDb table that SaveMasterData creates, so this returns
            // meaningful rows only after master data has been saved in this run.
            return GameDb.From<HelpGroupData>().OrderBy(g => g.Order).ToList();
        }

        /// <summary>
        /// 最新の利用規約を取得する
        /// </summary>
        /// <returns></returns>
        public Operation<string> GetLatestAgreementAsync()
        {
            // Stores the agreement id in Session under "AgreementId" as a side effect and returns
            // only the agreement text. AcceptAgreementAsync reads that key, so this method must
            // run first.
            return ApiAgreement().Select(api =>
            {
                //Note: 同意を送る時にAgreementIdが必要
                Session.SetValue("AgreementId", api.Id);

                // Content is the JSON description field.
                return api.Content;
            });
        }

        /// <summary>
        /// 利用規約に同意の方を送る
        /// </summary>
        /// <returns></returns>
        public Operation AcceptAgreementAsync()
        {
            // Reads the id saved by GetLatestAgreementAsync under the same key.
            var id = Session.GetValue<int>("AgreementId");

            // After the agree call, the local accepted version is moved up so that HasNewAgreement
            // turns false.
            return ApiAgree(id).ContinueWith(_ =>
            {
                //Clientのフラグを変える
                this.MarkAgreementAsRead();
            });
        }

        /// <summary>
        /// 新しい利用規約確認済みにする（ユーザーが変更した場合のみ）
        /// </summary>
        public void MarkAgreementAsRead()
        {
            // Records the latest known agreement version as accepted; this only changes local
            // state and sends nothing to the server.
            Versions.SetAcceptedAgreementVersion(Versions.LatestAgreementVersion);
        }

        /// <summary>
        /// 新しい利用規約があるかどうか。ユーザーが確認していない場合はtrue
        /// </summary>
        public bool HasNewAgreement
        {
            // Example: latest 5 and accepted 4 gives true; once MarkAgreementAsRead sets accepted
            // to 5, this becomes false.
            get { return Versions.LatestAgreementVersion > Versions.AcceptedAgreementVersion; }
        }

        /// <summary>
        /// 招待コードを登録する
        /// </summary>
        /// <returns></returns>
        public Operation ApplyInvitation(int invitationCode)
        {
            // Public entry point for ApiApplyInvitation.
            return ApiApplyInvitation(invitationCode);
        }

        #endregion

        #region Implementation

        private const string PLATFORM_NAME = "android";

        internal static bool UpdateLock = false;        //他の通信を許可しない

		/// <summary>
		/// PlayerPrefs key holding 1 or 0 for whether a complete cache file was written.
		/// </summary>
		private const string MasterDataCachedPerfsKey = "AppModel_IsMasterDataCached";
		/// <summary>
		/// Location of the BSON-serialized MasterDataResult written by CacheMasterData and read by
		/// LoadCachedMasterData.
		/// </summary>
		private static readonly string MasterDataCachePath = Path.Combine(Application.temporaryCachePath, "mdcache");

		/// <summary>
		/// データがキャッシュ上にあるかどうか
		/// </summary>
		bool IsMasterDataCached
		{
			// Both the stored flag and the file must be present; either one alone counts as no
			// cache.
			get
			{
				return PlayerPrefs.GetInt(MasterDataCachedPerfsKey, 0) != 0 
					&& File.Exists(MasterDataCachePath);
			}
			set
			{
				// Written and saved at once so the flag persists even if the app stops before
				// PlayerPrefs would otherwise be saved. Writes from the background cache task are
				// sent back to the captured context before reaching this setter.
				PlayerPrefs.SetInt(MasterDataCachedPerfsKey, (value) ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// データをローカルのデータベースに保存する。
		/// </summary>
		/// <param name="result">The result.</param>
		private void SaveMasterData(MasterDataResult result)
        {
            // Each master data array is written to GameDb through CreateTable. The same method
            // runs after a download and after a cache load, so both paths leave the same tables.
            result.AppealMark.CreateTable();
            result.Equipments.CreateTable();
            result.AvatarParts.CreateTable();
            result.Classes.CreateTable();
            result.Missions.CreateTable();
            result.Skills.CreateTable();
            result.EvolutionRequirements.CreateTable();
            result.CraftMaterials.CreateTable();
            result.EvolutionMaterials.CreateTable();
            result.PlayerAgeGroups.CreateTable();
            result.CoinExchangeOptions.CreateTable();
            result.ItemExchangeOptions.CreateTable();
            result.GachaGroups.CreateTable();
            result.GachaOptions.CreateTable();
            result.GachaBanners.CreateTable();
            // GachaChassis rows go through InsertRange on the existing GachaChassisData table
            // instead of CreateTable like the other arrays.
            GameDb.From<GachaChassisData>().InsertRange(result.GachaChassis);
            result.Paints.CreateTable();
            result.PaintPieces.CreateTable();
            result.PaintCompletionRewards.CreateTable();
            result.Normas.CreateTable();
            result.StaminaDiscounts.CreateTable();
            result.HelpGroups.CreateTable();
            result.HelpItems.CreateTable();
            result.FooterMessages.CreateTable();
            result.MyPageBackgrounds.CreateTable();
            result.EquipmentLevels.CreateTable();
            result.Npcs.CreateTable();
            result.Masteries.CreateTable();
            result.MiniGameMasteryLevels.CreateTable();
            result.PlayTime.CreateTable();
            result.RatingDatas.CreateTable();
            result.NGWordDatas.CreateTable();
            result.LoginBornusDailyData.CreateTable();
            result.LoginBornusEventData.CreateTable();
            result.TipsData.CreateTable();
            result.StoryFlagData.CreateTable();
            result.SceneNoData.CreateTable();
            result.ItemTypeData.CreateTable();
            result.Furnitures.CreateTable();
            result.ItemSetExchangeOptionData.CreateTable();
            result.ItemSetExchangeDetailData.CreateTable();
            result.CircleHistoryCodeData.CreateTable();
            result.ShopNo.CreateTable();
            result.ShopIcon.CreateTable();

            // Post-processing runs after all tables exist, so UpdateGroup calls can use the
            // freshly written group data.
            this.PostprocessMasterData(result);
			
			// Every save also starts a cache write; after a cache load this rewrites the same file
			// with the data just read.
			this.CacheMasterData(result);
        }

        /// <summary>
        /// マスターデータ保存後の処理
        /// </summary>
        /// <param name="result"></param>
        private void PostprocessMasterData(MasterDataResult result)
        {
            //ガシャ フェスのためにグループ情報をコピーする
            foreach (var gachaDatum in result.GachaOptions)
            {
                // Done for every gacha option and banner after the group tables are written.
                gachaDatum.UpdateGroup();
            }
            foreach (var bannerDatum in result.GachaBanners)
            {
                bannerDatum.UpdateGroup();
            }

            //法令
            LegalInformations.PrivacyPolicy = result.PrivacyPolicy;
            // The legal texts are kept in static LegalInformations members, replacing whatever a
            // previous save set.
            LegalInformations.Copyright = result.Copyright;
            LegalInformations.Credit = result.Credit;
            LegalInformations.PaymentServicesAct = result.PaymentServicesAct;
            LegalInformations.SpecifiedCommercialTransactionsAct = result.SpecifiedCommercialTransactionsAct;
            LegalInformations.CouponAttention = result.CouponAttention;
            LegalInformations.CouponUse = result.CouponUse;
            LegalInformations.LisenceText = result.LisenceText;
        
        }

		/// <summary>
		/// マスターデータをキャッシュする
		/// </summary>
		/// <param name="result"></param>
		private void CacheMasterData(MasterDataResult result)
		{
			// Captured on the calling thread so the background task can send the flag update back
			// to it.
			var originContext = SynchronizationContext.Current;
			// The operation returned here is not kept, so callers of SaveMasterData do not wait
			// for the cache write to finish.
			AsyncHelper.RunAsOperation(() =>
			{
				try
				{
					// File.Create truncates any existing cache, so a write that fails part-way
					// would leave a partial file; the catch block below removes it.
					using (var bsonWriter = new BsonWriter(File.Create(MasterDataCachePath)))
					{
						var serializer = new JsonSerializer();
						serializer.Serialize(bsonWriter, result);
					}
					// The flag is set only after the writer has been disposed and the file is
					// complete. Send blocks the background task until the context has run the
					// setter.
					originContext.Send(_ => { IsMasterDataCached = true; }, null);	// 成功したので、フラグを立てる
				}
				catch (Exception ex)
				{
					// The partial file is removed instead of clearing the flag, because
					// IsMasterDataCached already reports false when the file is missing.
					if (File.Exists(MasterDataCachePath))
						File.Delete(MasterDataCachePath);

					Debug.LogWarning("[APP:y]Master data caching failed: " + ex.Message);
				}
			});
		}

		/// <summary>
		/// キャッシュしたマスターデータを読み込む
		/// </summary>
		/// <returns></returns>
		private Operation LoadCachedMasterData()
		{
			// The caller's context is captured here, as in CacheMasterData.
			var originContext = SynchronizationContext.Current;
			return AsyncHelper.RunAsOperation(() =>
			{
				// A missing or unreadable file throws inside this task. BootAsync then sees an
				// unsuccessful operation and downloads instead.
				using (var bsonReader = new BsonReader(File.OpenRead(MasterDataCachePath)))
				{
					var serializer = new JsonSerializer();
					var masterData = serializer.Deserialize<MasterDataResult>(bsonReader);
					// Deserialization runs in the background, but the table writes happen on the
					// original context via Send, which holds this task until SaveMasterData
					// returns.
					originContext.Send(_ => { SaveMasterData(masterData); }, null);
				}
			});
		}

        /// <summary>
        /// Perl Version numberをVersionに変換する
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        System.Version GetVersionFromPerlVersionFormat(double number)
        {
            // Values of 1000 or more would need four integer digits and break the fixed-width
            // parsing below.
            if (number >= 1000)
            {
                throw new ArgumentException("Exceeding max version number 999.999.999");
            }

            // Example: 1.002003 formats as "001.002003". Major is "001", minor "002" and build
            // "003", giving Version(1, 2, 0, 3). The separator at index 3 is skipped by position,
            // so its character (which depends on culture) does not matter. Digits past the sixth
            // decimal are rounded by the format.
            var versionString = number.ToString("000.000000");

            int majar = int.Parse(versionString.Substring(0, 3));
            int minor = int.Parse(versionString.Substring(4, 3));
            int build = int.Parse(versionString.Substring(7, 3));

            // The build is stored in the fourth (revision) slot with the third fixed at 0; other
            // versions compared against these must be built the same way.
            return new System.Version(majar, minor, 0, build);
        }

        #endregion

        #region TurnDate

        /// <summary>
        /// ターンの日付を返す。前回ログアウトの日付
        /// </summary>
        /// <returns></returns>
        [UseApi(HttpMethod.GET, "/api/turn_date")]
        Operation<JsonResponse<AppTurnDate>> ApiGetTurnDate()
        {
            // Returns the JSON envelope; GetTurnDate unwraps the payload.
            return ModelBase.CallApi().DeserializeAs<AppTurnDate>();
        }

        /// <summary>
        /// ターンの情報を取得する
        /// </summary>
        /// <returns></returns>
        public Operation<AppTurnDate> GetTurnDate()
        {
            return ApiGetTurnDate()
                .Reduce(api =>
                {
                    // api.Result is the envelope and its Result is the AppTurnDate payload.
                    AppTurnDate ret = api.Result.Result;

                    return Operation<AppTurnDate>.Complete(ret);
                });
        }

        #endregion

        #region Maintenance

        /// <summary>
        /// メインテナンスが行われるときに返ってくる情報
        /// </summary>
        /// <returns></returns>
        [UseApi(HttpMethod.GET, "/api/maintenance_message")]
        Operation<JsonResponse<MaintenanceMessageResult>> ApiGetMaintenanceMessage()
        {
            // Returns the JSON envelope; GetMaintenanceMessage unwraps it.
            return ModelBase.CallApi().DeserializeAs<MaintenanceMessageResult>();
        }

        /// <summary>
        /// メインテナンスのメッセージを取得する
        /// </summary>
        /// <returns></returns>
        public Operation<string> GetMaintenanceMessage()
        {
            return ApiGetMaintenanceMessage()
                .Reduce(api =>
                {
                    MaintenanceMessageResult ret = api.Result.Result;

                    // Only the message text is passed on; the rest of the envelope is dropped.
                    return Operation<string>.Complete(ret.Message);
                });
        }

        #endregion

        #region Serializable Response

        /// <summary>
        /// With OptIn, only members marked JsonProperty are read; Json.NET can assign the private
        /// setters used in these response classes.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        class TickResult
        {
            [JsonProperty("tick")]
            public long Tick { get; private set; }
        }

        /// <summary>
        /// Client versions are Perl-style decimals that are converted later, while the data and
        /// agreement versions are plain integers compared directly.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        class RequiredVersionResult
        {
            [JsonProperty("required_version")]
            public double RequiredVersion { get; private set; }

            /// <summary>
            /// Filled from the key lastest_version exactly as spelled.
            /// </summary>
            [JsonProperty("lastest_version")]
            public double LatestVersion { get; private set; }

            [JsonProperty("master_data_version")]
            public int DataVersion { get; private set; }

            [JsonProperty("latest_agreement_version")]
            public int AgreementVersion { get; private set; }
        }

        /// <summary>
        /// Integer flags and version parts copied into SessionContext by GetAppInfo.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class AppInfoResult
        {
            [JsonProperty("app_version_majar")]
            public int app_version_majar { get; set; }
            [JsonProperty("app_version_miner")]
            public int app_version_miner { get; set; }
            [JsonProperty("app_version_build")]
            public int app_version_build { get; set; }
            [JsonProperty("is_ios_invitation")]
            public int is_ios_invitation { get; set; }
            [JsonProperty("is_ios_coupon")]
            public int is_ios_coupon { get; set; }
            [JsonProperty("is_visible_gb_bbs")]
            public int is_visible_gb_bbs { get; set; }
            [JsonProperty("is_enable_premium_member")]
            public int is_enable_premium_member { get; set; }
            /// <summary>
            /// This JSON key differs from the property name; SessionContext receives it under the
            /// property's name.
            /// </summary>
            [JsonProperty("is_enable_unity_ad_movie_android")]
            public int is_enable_unity_ad_movie_button { get; set; }
        }

        /// <summary>
        /// Payload of the turn-date call, kept as integers.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class AppTurnDate
        {
            [JsonProperty("last_login")]
            public int last_login { get; set; }

            [JsonProperty("current_time")]
            public int current_time { get; set; }

            [JsonProperty("is_back_to_title")]
            public int is_back_to_title { get; set; }
        }

        /// <summary>
        /// Holds the address that ApiGetHost places into NetworkSettings.HostUri.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class HostResult
        {
            [JsonProperty("host")]
            public string host { get; set; }
        }

        /// <summary>
        /// This class defines both the server's master data JSON and the BSON cache layout, because
        /// the cache is written with the same serializer settings. Renaming a key makes older cache
        /// files leave that member unset when read back.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        class MasterDataResult
        {
            /// <summary>
            /// Stored as DataVersion after a download and compared with LatestDataVersion at boot.
            /// </summary>
            [JsonProperty("version")]
            public int Version { get; private set; }

            [JsonProperty("privacy_policy")]
            public string PrivacyPolicy { get; private set; }

            [JsonProperty("specified_commercial_transactions_act")]
            public string SpecifiedCommercialTransactionsAct { get; private set; }

            [JsonProperty("copyright")]
            public string Copyright { get; private set; }

            [JsonProperty("credit")]
            public string Credit { get; private set; }

            [JsonProperty("payment_services_act")]
            public string PaymentServicesAct { get; private set; }

            [JsonProperty("coupon_attention")]
            public string CouponAttention { get; private set; }

            [JsonProperty("coupon_use")]
            public string CouponUse { get; private set; }

            /// <summary>
            /// Copied into LegalInformations.LisenceText.
            /// </summary>
            [JsonProperty("lisence_android")]
            public string LisenceText { get; private set; }

            [JsonProperty("appeal_mark")]
            public MarkData[] AppealMark { get; private set; }

            [JsonProperty("avatar_equipment")]
            public EquipmentData[] Equipments { get; private set; }

            [JsonProperty("avatar_equipment_evolution")]
            public EvolutionData[] EvolutionRequirements { get; private set; }

            [JsonProperty("avatar_visual")]
            public AvatarPartsData[] AvatarParts { get; private set; }

            [JsonProperty("mission_group")]
            public ClassData[] Classes { get; private set; }

            [JsonProperty("mission")]
            public MissionData[] Missions { get; private set; }

            [JsonProperty("skill")]
            public SkillData[] Skills { get; private set; }

            [JsonProperty("powerup_material")]
            public CraftMaterialData[] CraftMaterials { get; private set; }

            [JsonProperty("evolution_material")]
            public EvolutionMaterialData[] EvolutionMaterials { get; private set; }

            [JsonProperty("market_age_verification")]
            public PlayerAgeGroupData[] PlayerAgeGroups { get; private set; }

            [JsonProperty("coin_exchange")]
            public CoinExchangeOptionData[] CoinExchangeOptions { get; private set; }

            [JsonProperty("item_exchange")]
            public ItemExchangeOptionData[] ItemExchangeOptions { get; private set; }

            [JsonProperty("gacha")]
            public GachaOptionData[] GachaOptions { get; private set; }

            [JsonProperty("gacha_group")]
            public GachaGroupData[] GachaGroups { get; private set; }

            [JsonProperty("banner_gacha")]
            public GachaBannerData[] GachaBanners { get; private set; }

            /// <summary>
            /// The only array that SaveMasterData writes with InsertRange rather than CreateTable.
            /// </summary>
            [JsonProperty("gacha_banner_info")]
            public GachaChassisData[] GachaChassis { get; private set; }

            [JsonProperty("paint")]
            public PaintData[] Paints { get; private set; }

            [JsonProperty("paint_piece")]
            public PaintPieceData[] PaintPieces { get; private set; }

            [JsonProperty("paint_incentive")]
            public PaintCompletionRewardData[] PaintCompletionRewards { get; private set; }

            [JsonProperty("playtime")]
            public PlayTimeData[] PlayTime { get; private set; }

            [JsonProperty("mission_quota")]
            public NormaData[] Normas { get; private set; }

            [JsonProperty("mission_stamina_discount")]
            public StaminaDiscountData[] StaminaDiscounts { get; private set; }

            [JsonProperty("help_group")]
            public HelpGroupData[] HelpGroups { get; private set; }

            [JsonProperty("help")]
            public HelpItemData[] HelpItems { get; private set; }

            [JsonProperty("marquee")]
            public FooterMessageData[] FooterMessages { get; private set; }

            [JsonProperty("mypage_background")]
            public MyPageBackgroundData[] MyPageBackgrounds { get; private set; }

            [JsonProperty("avatar_equipment_level_map")]
            public EquipmentLevelData[] EquipmentLevels { get; private set; }

            [JsonProperty("npc")]
            public NpcData[] Npcs { get; private set; }

            [JsonProperty("mini_game")]
            public MiniGameMasteryData[] Masteries { get; private set; }

            [JsonProperty("mini_game_level_map")]
            public MiniGameMasteryLevelData[] MiniGameMasteryLevels { get; private set; }

            [JsonProperty("rating")]
            public RatingData[] RatingDatas { get; private set; }

            /// <summary>
            /// Declared as a public field rather than a property; JsonProperty applies to fields as
            /// well, so it is still read and cached.
            /// </summary>
            [JsonProperty("ng_word")]
            public NGWordData[] NGWordDatas;

            [JsonProperty("login_bornus_daily")]
            public LoginBornusDailyData[] LoginBornusDailyData { get; private set; }

            [JsonProperty("login_bornus_event")]
            public LoginBornusEventData[] LoginBornusEventData { get; private set; }

            [JsonProperty("tips")]
            public TipsData[] TipsData { get; private set; }

            [JsonProperty("story_flag")]
            public StoryFlagData[] StoryFlagData { get; private set; }

            [JsonProperty("scene_no")]
            public SceneNoData[] SceneNoData { get; private set; }

            [JsonProperty("item_type")]
            public ItemTypeData[] ItemTypeData { get; private set; }

            [JsonProperty("room_item")]
            public FurnitureData[] Furnitures { get; private set; }

            [JsonProperty("circle_history_type")]
            public CircleHistoryData[] CircleHistoryCodeData { get; private set; }

            /// <summary>
            /// Unlike most members here, this one and the next have public setters.
            /// </summary>
            [JsonProperty("set_item")]
            public ItemSetExchangeOptionData[] ItemSetExchangeOptionData { get; set; }

            [JsonProperty("set_item_detail")]
            public ItemSetExchangeDetailData[] ItemSetExchangeDetailData { get; set; }

            [JsonProperty("shop_no")]
            public ShopNo[] ShopNo { get; private set; }

            [JsonProperty("shop_icon")]
            public ShopIcon[] ShopIcon { get; private set; }
        }

        /// <summary>
        /// The id is stored in Session for the later agree call, and the description is returned as
        /// the agreement text.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        class AgreementResult
        {
            [JsonProperty("id")]
            public int Id { get; private set; }

            [JsonProperty("description")]
            public string Content { get; private set; }
        }

        /// <summary>
        /// Only the message text is read from the maintenance response.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        class MaintenanceMessageResult
        {
            [JsonProperty("message")]
            public string Message { get; private set; }
        }
        #endregion
    }
}
