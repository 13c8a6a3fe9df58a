/*
 * Runs the game's shop on the client. It reads exchange catalogs from the local game database and
 * calls the shop and market server endpoints. It drives store purchases and restores through a
 * billing interface resolved from the service locator. Each exchange posts an option id, applies
 * the returned player info, and reports diamond spending by comparing the balances read before the
 * update with those read after it. Two session flags, birth date entry and the monthly purchase
 * limit, are refreshed each time the market item list loads, and callers reach the shared instance
 * through Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Beltelio;
using Beltelio.Data;
using Beltelio.Net.Http;
using Beltelio.Practices.ServiceLocation;
using Beltelio.Util.Specialized;
using Newtonsoft.Json;

using UnityEngine;

namespace Solnelix.Models
{
	/// <summary>
	/// Sealed and reached through Instance; its constructor must run before any billing call
	/// because it is what sets _iapInterface.
	/// </summary>
	public sealed class ShopModel : ModelBase
	{
		/// <summary>
		/// Registers the billing interface with the service locator only when it is not already
		/// there, so a second construction reuses the existing registration, then keeps the
		/// resolved instance and initializes it with false.
		/// </summary>
		public ShopModel()
		{
			ServiceLocator serviceLocator = ServiceLocator.Current;
			Debug.Log ("ShopModel()");
			if (!serviceLocator.IsRegistered<GooglePlayIABInterface>()){
				serviceLocator.Register<GooglePlayIABInterface>();
			}
			_iapInterface = serviceLocator.GetInstance<GooglePlayIABInterface>();
			_iapInterface.Init(false);
		}

		public bool NeedEnterBirthDate
		{
			// Uses true as the fallback while no value is stored, so the birth date prompt is
			// assumed needed until GetAvailableItemsImpl or ConfirmBirthDateAsync writes the flag.
			get { return Session.GetValue(NeedEnterBirthDateSessionKey, true); }
		}

		public bool ReachedMonthlyPurchaseLimit
		{
			// Uses false as the fallback until GetAvailableItemsImpl stores the result; true means
			// the last list response had ok equal to 0.
			get { return Session.GetValue(ReachedMonthlyPurchaseLimitSessionKey, false); }
		}

		[Obsolete("Not used anymore")]
		public IEnumerable<PlayerAgeGroupData> AgeGroups
		{
			get { return Enumerable.Empty<PlayerAgeGroupData>(); }
		}

		public IEnumerable<CoinExchangeOptionData> CoinExchangeOptions
		{
			get
			{
				// Sorted by RequiredDiamond ascending, so the cheapest option comes first; OrderBy
				// is deferred, so the sort runs each time the result is enumerated.
				return GameDb.From<CoinExchangeOptionData>().OrderBy(o => o.RequiredDiamond);
			}
		}

		public IEnumerable<ItemExchangeOptionData> ItemExchangeOptions
		{
			get
			{
				// Sorted by Id, the same ordering used by the set item, detail, shop number and
				// icon tables below.
				return GameDb.From<ItemExchangeOptionData>().OrderBy(o => o.Id);
			}
		}
        
        public IEnumerable<ItemSetExchangeOptionData> ItemSetExchangeOptions
		{
			get
			{
				return GameDb.From<ItemSetExchangeOptionData>().OrderBy(o => o.Id);
			}
		}

        public IEnumerable<ItemSetExchangeDetailData> ItemSetExchangeDetail
		{ 
			get
			{
				return GameDb.From<ItemSetExchangeDetailData>().OrderBy(o => o.Id);
			}
		}

        public IEnumerable<ShopNo> ShopNoData
		{ 
			get
			{
				return GameDb.From<ShopNo>().OrderBy(o => o.Id);
			}
		}
		public IEnumerable<ShopIcon> ShopIconData
		{ 
			get
			{
				return GameDb.From<ShopIcon>().OrderBy(o => o.Id);
			}
		}

		public Operation ExchangeCoinAsync(CoinExchangeOptionData option)
		{
			// The continuation captures both diamond balances before the returned user is applied
			// and compares them afterwards, which is how the spend amounts are derived.
			return ApiExchangeCoin(option.Id).ContinueWith(api =>
				{
					int pre_paid_diamond = ProfileModel.Instance.CurrentPlayer.BasicInfo.PaidDiamond;
					int pre_free_diamond = ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond;

					MetapsAnalyticsScript.TrackEvent("Shop", "Coin" + option.Id.ToString(), 1);
					Session.CurrentPlayer.UpdatePlayerInfo(api.Result.Result.User);

					// Only a changed balance is reported, as previous minus current: 100 paid
					// diamonds before and 70 after sends a paid spend of 30, while an unchanged
					// free balance sends nothing.
					if( pre_paid_diamond != ProfileModel.Instance.CurrentPlayer.BasicInfo.PaidDiamond ){
						MetapsAnalyticsScript.TrackSpend("Shop", "paid", pre_paid_diamond - ProfileModel.Instance.CurrentPlayer.BasicInfo.PaidDiamond);
					}
					if( pre_free_diamond != ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond ){
						MetapsAnalyticsScript.TrackSpend("Shop", "free", pre_free_diamond - ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond);
					}
				});
		}

		public Operation ExchangeItemAsync(ItemExchangeOptionData option)
		{
			// Same flow as ExchangeCoinAsync, plus storing the previous equipment and furniture
			// capacities from the response.
			return ApiExchangeItem(option.Id).ContinueWith(api =>
				{
					int pre_paid_diamond = ProfileModel.Instance.CurrentPlayer.BasicInfo.PaidDiamond;
					int pre_free_diamond = ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond;

					MetapsAnalyticsScript.TrackEvent("Shop", "Item" + option.Id.ToString(), 1);
					Session.CurrentPlayer.UpdatePlayerInfo(api.Result.Result.User);
					// Capacity objects are optional in the response; when one is absent, the
					// matching _old field keeps its earlier value.
					if (api.Result.Result.PurchaseResultCapacity != null) {
						Session.CurrentPlayer.BasicInfo.EquipmentCapacity_old = api.Result.Result.PurchaseResultCapacity.old;
					}
					if (api.Result.Result.PurchaseResultRoomCapacity != null) {
						Session.CurrentPlayer.BasicInfo.FurnitureCapacity_old = api.Result.Result.PurchaseResultRoomCapacity.old;
					}

					if( pre_paid_diamond != ProfileModel.Instance.CurrentPlayer.BasicInfo.PaidDiamond ){
						MetapsAnalyticsScript.TrackSpend("Shop", "paid", pre_paid_diamond - ProfileModel.Instance.CurrentPlayer.BasicInfo.PaidDiamond);
					}
					if( pre_free_diamond != ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond ){
						MetapsAnalyticsScript.TrackSpend("Shop", "free", pre_free_diamond - ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond);
					}
				});
		}
        
		public Operation<SetItemResult> ExchangeSetItemAsync(ItemSetExchangeOptionData option)
		{
			// Uses Reduce so the caller receives the parsed SetItemResult, whose Status shows
			// whether a limit blocked the exchange, after the same balance tracking as the other
			// exchanges.
			return ApiExchangeSetItem(option.Id).Reduce(api =>
				{
					int pre_paid_diamond = ProfileModel.Instance.CurrentPlayer.BasicInfo.PaidDiamond;
					int pre_free_diamond = ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond;

					MetapsAnalyticsScript.TrackEvent("Shop", "SetItem" + option.Id.ToString(), 1);
					Session.CurrentPlayer.UpdatePlayerInfo(api.Result.Result.User);

					if( pre_paid_diamond != ProfileModel.Instance.CurrentPlayer.BasicInfo.PaidDiamond ){
						MetapsAnalyticsScript.TrackSpend("Shop", "paid", pre_paid_diamond - ProfileModel.Instance.CurrentPlayer.BasicInfo.PaidDiamond);
					}
					if( pre_free_diamond != ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond ){
						MetapsAnalyticsScript.TrackSpend("Shop", "free", pre_free_diamond - ProfileModel.Instance.CurrentPlayer.BasicInfo.FreeDiamond);
					}

					return Operation<SetItemResult>.Complete(api.Result.Result);
				});
		}
        
		public Operation<ShopModel.SetItemStatusData> ExchangeSetItemStatusAsync()
		{
			// Passes the server's per set item purchase counts through unchanged.
			return ApiExchangeSetItemStatus().Reduce(api => {
				return Operation<ShopModel.SetItemStatusData>.Complete(api.Result.Result);
			});
		}

		public Operation ConfirmBirthDateAsync(int year, int month)
		{
			// Clears the birth date flag after the sign_birth call, so NeedEnterBirthDate reads
			// false until the next item list writes it again.
			return ApiSignBirth(year, month).ContinueWith(_ =>
				{
					Session.SetValue(NeedEnterBirthDateSessionKey, false);
				});
		}

		public Operation<IEnumerable<ShopItem>> GetAvailableItemsAsync()
		{
			// Wraps the coroutine below, so callers get an operation that carries the filtered
			// item list.
			return ScriptRunner.Run<IEnumerable<ShopItem>>(GetAvailableItemsImpl());
		}

		/// <summary>
		/// Coroutine that loads the market list for the current store and stores the two session
		/// flags. It then asks the billing interface about the listed product ids and yields the
		/// filtered items only after the store answers.
		/// </summary>
		private IEnumerator GetAvailableItemsImpl()
		{
			string platform;
			// Platforms other than iOS and Android yield an empty sequence and stop without
			// calling the server.
			if (!TryGetPlatformName(out platform))
			{
				yield return Enumerable.Empty<ShopItem>();
				yield break;
			}
			var listApi = ApiListInfo(platform);
			yield return listApi.AsCoroutine();
			// A failed list call ends the coroutine with OperationCanceledException and leaves the
			// session flags untouched.
			if (!listApi.Success)
			{
				throw new OperationCanceledException();
			}

			var listResult = listApi.Result.Result;
			// Only items inside their time window are kept; Where is lazy, so this filter runs
			// again when the ids are selected and when the result is yielded.
			var result = listResult.Items.Where(i => i.WithinTimeWindow);
			// A nonzero is_popup means the birth date must be entered; ok equal to 0 means the
			// monthly limit is reached, so ok 0 stores true.
			Session.SetValue(NeedEnterBirthDateSessionKey, listResult.NeedBirthDate != 0);
			Session.SetValue(ReachedMonthlyPurchaseLimitSessionKey, listResult.CanPurchase == 0);

			// 0 means the coroutine is waiting for the billing callback, 1 means store items were
			// returned, and 2 means a store error; the loop below yields one frame at a time until
			// the callback changes the value.
			int status = 0;
			NativeGetProducts(result.Select(item => item.ProductId), success =>
				{
					status = success ? 1 : 2;
				});
			while (status == 0)
			{
				yield return null;
			}

			// A store error cancels the operation, so the list is returned only when the store
			// query succeeded.
			if (status != 1)
			{
				throw new OperationCanceledException();
			}

			yield return result;
		}
		/// <summary>
		/// Attaches the result and error handlers before calling GetStoreItem and turns them into
		/// true or false; the returned store item details are not used.
		/// </summary>
		private void NativeGetProducts(IEnumerable<string> productIds, Action<bool> callback ){
			_iapInterface.onGetStoreItems += delegate(List<StoreItemDetailData> queriedSkus) {
				callback(true);
			};
			_iapInterface.onErrorGetStoreItems += delegate (string errorMessage) {
				callback(false);
			};

			_iapInterface.GetStoreItem (productIds);
		}

		/// <summary>
		/// Sends the chosen age group id. The tuple holds the negation of ok, so ok 1 gives false
		/// (limit not reached) and ok 0 gives true.
		/// </summary>
		public Operation<Tuple<bool>> ReachMontylyPurchaseLimitAsync(PlayerAgeGroupData age)
		{
			return ApiAge(age.Id).Reduce(api =>
				{
					var result = api.Result.Result;
					return Operation<Tuple<bool>>.Complete(Tuple.Create(!result.Ok));
				});
		}

		public Operation PurchaseAsync(ShopItem item)
		{
			// The server check comes before any store request. When check reports ok false,
			// ShopReachPurchaseLimit is posted and the sequence ends in a faulted operation, so
			// billing is never started.
			return ApiCheck(item.Id).Reduce(check =>
				{
					if (!check.Result.Result.Ok)
					{
						return OperationSequence.Run(
							_ => SolnelixErrorContext.PostError(Error.ShopReachPurchaseLimit),
							_ => Operation.Faulted
						);
					}
					return ScriptRunner.Run(ProcessPurchase(item));
				});
		}

		public Operation RestoreAsync()
		{
			return ScriptRunner.Run(ProcessRestore());
		}

		/// <summary>
		/// Coroutine behind RestoreAsync that sends store purchases to the server again and applies
		/// the returned player info; platforms other than iOS and Android do nothing.
		/// </summary>
		private IEnumerator ProcessRestore()
		{

			if (Application.platform == RuntimePlatform.IPhonePlayer) {

				Debug.Log("===============================================");
				Debug.Log("Restore Start");

				List<string> receipt_list = null;

				receipt_list = ProcessAppStoreYet();

				if( null==receipt_list || receipt_list.Count==0 ){
					Debug.Log("Restore No Data");
					yield break;
				}


				int idx = 0;
				while( receipt_list.Count > idx ){
					var purchase = ApiPurchaseAppStore(receipt_list[idx]);
					Debug.Log(receipt_list[idx]);
					while (!purchase.IsCompleted)
					{
						yield return 1;
					}
					var result = purchase.Result.Result;
					ProfileModel.Instance.CurrentPlayer.UpdatePlayerInfo(result.User);

					CallBackRelease();
					ProcessAppStoreYetConsume(receipt_list[idx]);

					++idx;
				}
			}
			else
			if(Application.platform == RuntimePlatform.Android )
			{

				Debug.Log("===============================================");
				Debug.Log("Restore Start");
				// Asks the billing interface for unprocessed receipts, then starts the restore and
				// waits frame by frame for its callback, which passes null on error.
				ProcessGooglePlayGetUnprocessedPurchadedReceipt();

				bool  done = false;
				List<PurchasedItemData> restoreList = null;
				ProcessGooglePlayRestore (delegate(List<PurchasedItemData> list) {
					Debug.Log("Restore Done");
					done = true;
					restoreList = list;
				});

				while (!done)
				{
					yield return null;
				}
				// Delegates are reset right after the restore callback and again after each
				// consume, before the next helper adds its own handlers.
				CallBackRelease();

				// A null list from a restore error and an empty list both end the restore without
				// an error.
				if( null==restoreList || restoreList.Count==0 ){
					Debug.Log("Restore No Data");
					yield break;
				}

				int idx = 0;
				while( restoreList.Count > idx ){
					PurchasedItemData pid = restoreList[idx];
					// Every backslash character is removed before posting, so the text a\"b is
					// sent as a"b.
					string receipt = pid.receipt.Replace ("\\", string.Empty);
					Debug.Log(receipt);

					// Each receipt is posted with its signature and awaited; the purchase is
					// consumed only after that server call completes and the returned user is
					// applied.
					var purchase = ApiPurchaseGooglePlay(receipt,pid.signature);
					while (!purchase.IsCompleted)
					{
						yield return 1;
					}
					var result = purchase.Result.Result;
					ProfileModel.Instance.CurrentPlayer.UpdatePlayerInfo(result.User);

					bool is_restore_consume_done = false;
					// The consume callback gets an empty string on success or the error text,
					// which is only logged; either way the loop moves to the next purchase once it
					// fires.
					ProcessGooglePlayRestoreConsume (pid,delegate(string error) {
						if( error.Length>0 )Debug.Log(error);
						is_restore_consume_done = true;
					});
					while (!is_restore_consume_done)
					{
						yield return 1;
					}

					CallBackRelease();
					++idx;
				}

			}
		}
		/// <summary>
		/// Resets the billing interface's delegates; the restore and purchase flows call it after
		/// the callbacks they waited for have fired.
		/// </summary>
		private void CallBackRelease(){
			_iapInterface.DelegateReset ();
		}
		private List<string> ProcessAppStoreYet(){
			return null;
		}
		private void ProcessAppStoreYetConsume(string receipt){
		}

		private void ProcessGooglePlayGetUnprocessedPurchadedReceipt ()
		{
			_iapInterface.GetUnprocessedPurchadedReceipt ();
		}

		/// <summary>
		/// Hands the restored purchases to the callback, or null when the interface reports a
		/// restore error.
		/// </summary>
		private void ProcessGooglePlayRestore (Action<List<PurchasedItemData>> dataRestoreCallback)
		{
			_iapInterface.RestoreTransaction ();
			_iapInterface.onRestoredTransactions += delegate(List<PurchasedItemData> pItem) {
				dataRestoreCallback(pItem);
			};
			_iapInterface.onErrorRestoredTransactions += delegate(string error){
				dataRestoreCallback(null);
			};

		}

		/// <summary>
		/// Consumes one restored purchase and reports an empty string on success or the error text
		/// on failure.
		/// </summary>
		private void ProcessGooglePlayRestoreConsume (PurchasedItemData item,Action<string> restoreConsumeCallback)
		{
			_iapInterface.ConsumeRestored(item);
			_iapInterface.onConsumed += delegate(PurchasedItemData pItem) {
				restoreConsumeCallback(string.Empty);
			};
			_iapInterface.onErrorConsumed += delegate(string error){
				restoreConsumeCallback(error);
			};
		}


		/// <summary>
		/// Coroutine behind PurchaseAsync, run only after the server check has passed.
		/// </summary>
		private IEnumerator ProcessPurchase(ShopItem item)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				bool done = false;
				string receipt = null;
				ProcessAppStorePurchase(item, r =>
				{
					done = true;
					receipt = r;
				});

				while (!done)
				{
					yield return null;
				}

				if (string.IsNullOrEmpty(receipt))
				{
					yield return SolnelixErrorContext.PostError(Error.ShopInvalidReceipt).AsCoroutine();
					throw new OperationCanceledException();
				}

				var purchase = ApiPurchaseAppStore(receipt);
				yield return purchase.AsCoroutine();
				var result = purchase.Result.Result;
				if (purchase.Success)
				{
					MetapsAnalyticsScript.TrackEvent("PurchaseCount", "Paid", item.PaidAmount);
					MetapsAnalyticsScript.TrackPurchase(item.ProductId, item.Price, "JPY");
				}
				ProfileModel.Instance.CurrentPlayer.UpdatePlayerInfo(result.User);

				CallBackRelease();
			} else 
			if (Application.platform == RuntimePlatform.Android) {
				bool done = false;
				string data = null;
				string signature = null;
				PurchasedItemData purchaseItem = null;
				// Any outcome other than a completed purchase (cancel, error or already owned)
				// calls back with null, which leaves data and signature null.
				ProcessGooglePlayPurchase (item, delegate(PurchasedItemData pItem) {
					done = true;
					if (null != pItem) {
						data = pItem.receipt;
						signature = pItem.signature;
						purchaseItem = pItem;
					}
				});

				while (!done)
				{
					yield return null;
				}
				// Purchase handlers are reset before the server call, so the consume step adds its
				// handlers to a freshly reset interface.
				CallBackRelease();

				// A missing receipt or signature posts ShopInvalidReceipt, waits for that error to
				// finish, then cancels, so nothing is sent to the server or consumed.
				if (string.IsNullOrEmpty (data) || string.IsNullOrEmpty (signature)) {
					yield return SolnelixErrorContext.PostError (Error.ShopInvalidReceipt).AsCoroutine ();
					throw new OperationCanceledException ();
				}


				var purchase = ApiPurchaseGooglePlay (data, signature);
				yield return purchase.AsCoroutine ();
				var result = purchase.Result.Result;
				// Analytics are sent only when the server call succeeds, recording the item's paid
				// amount and its price in JPY.
				if (purchase.Success) {
					MetapsAnalyticsScript.TrackEvent ("PurchaseCount", "Paid", item.PaidAmount);
					MetapsAnalyticsScript.TrackPurchase (item.ProductId, item.Price, "JPY");
				}
				ProfileModel.Instance.CurrentPlayer.UpdatePlayerInfo (result.User);

				bool consume_done = false;
				// The purchase is consumed after the server call; a consume error is logged and
				// does not fail the operation.
				ProcessGooglePlayConsume (purchaseItem, delegate(string error) {
					consume_done = true;
					if (error.Length > 0) {
						Debug.Log ("ProcessGooglePlayConsume Error: "+error);
					}
				});
				while (!consume_done)
				{
					yield return 1;
				}

				CallBackRelease();
			} else {
				// Other platforms only log the item name and product id, and no purchase takes
				// place.
				Debug.Log (string.Format("Purchase {0} {1}", item.Name, item.ProductId));
			}
		}

		private void ProcessAppStorePurchase(ShopItem item, Action<string> receiptCallback)
		{
		}

		/// <summary>
		/// Starts the purchase request and sends all four outcomes to one callback: the purchased
		/// data on success, and null on cancel, error or an already owned item.
		/// </summary>
		private void ProcessGooglePlayPurchase(ShopItem item, Action<PurchasedItemData> dataSignatureCallback )
		{
			_iapInterface.RequestPurchase (item.ProductId);
			_iapInterface.onPurchased += delegate (PurchasedItemData pItem) {
				dataSignatureCallback(pItem);
			};
			_iapInterface.onCanceledPurchase += delegate() {
				dataSignatureCallback(null);
			};
			_iapInterface.onErrorPurchased += delegate(string error) {
				Debug.Log("onErrorPurchased");
				Debug.Log(error);
				dataSignatureCallback(null);
			};
			_iapInterface.onItemAlreadyOwned += delegate() {
				Debug.Log("onItemAlreadyOwned");
				dataSignatureCallback(null);
			};
		}

		/// <summary>
		/// Consumes a purchase and reports an empty string on success or the error text on failure.
		/// </summary>
		private void ProcessGooglePlayConsume(PurchasedItemData item, Action<string> consumeCallback)
		{
			_iapInterface.ConsumePurchased(item);
			_iapInterface.onConsumed += delegate(PurchasedItemData pItem) {
				 consumeCallback(string.Empty);
			};
			_iapInterface.onErrorConsumed += delegate(string error){
				consumeCallback(error);
			};
		}

		/// <summary>
		/// Maps the running platform to the platform_type value sent to list_info; on any other
		/// platform it returns false with an empty name.
		/// </summary>
		private bool TryGetPlatformName(out string platformName)
		{
			platformName = string.Empty;
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				platformName = AppStorePlatformName;
				return true;
			}
			if (Application.platform == RuntimePlatform.Android)
			{
				platformName = GooglePlayPlatformName;
				return true;
			}
			return false;
		}
		// IAP
		private GooglePlayIABInterface  _iapInterface;

		/// <summary>
		/// Picks the coin or diamond endpoint from NeedItem; any other value returns null instead
		/// of an operation, so callers must check for null.
		/// </summary>
		public Operation<ItemExchangeResult> ExchangeRoomItemAsync(RoomItemExchange item)
		{
			switch (item.NeedItem)
			{
				case ShopItemExchangeTypeEnum.Coin:
					return ApiRoomItemBuyCoin(item.Id).Reduce(api => {
						return Operation<ItemExchangeResult>.Complete(api.Result.Result);
					});
				case ShopItemExchangeTypeEnum.Diamond:
					return ApiRoomItemBuyDiamond(item.Id).Reduce(api => {
						return Operation<ItemExchangeResult>.Complete(api.Result.Result);
					});
			}

			return null;
        }

		/// <summary>
		/// Same selection as ExchangeRoomItemAsync, but for avatar equipment, with the same null
		/// result for other NeedItem values.
		/// </summary>
		public Operation<ItemExchangeResult> ExchangeAvaterItemAsync(AvaterItemExchange item)
		{
			switch (item.NeedItem)
			{
				case ShopItemExchangeTypeEnum.Coin:
					return ApiAvaterItemBuyCoin(item.Id).Reduce(api => {
						return Operation<ItemExchangeResult>.Complete(api.Result.Result);
					});
				case ShopItemExchangeTypeEnum.Diamond:
					return ApiAvaterItemBuyDiamond(item.Id).Reduce(api => {
						return Operation<ItemExchangeResult>.Complete(api.Result.Result);
					});
			}

			return null;
        }

        public Operation<List<ShopBanner>> GetExchangeBannerList()
        {
            // Copies the returned array into a new List for the caller; the room item and avatar
            // lists below do the same.
            return ApiGetExchangeBannerList().Reduce(api => {
                return Operation<List<ShopBanner>>.Complete( new List<ShopBanner>(api.Result.Result) );
            });
        }
        
        public Operation<List<RoomItemExchange>> GetExchangeRoomitemList()
        {
            return ApiGetExchangeRoomitemList().Reduce(api => {
                return Operation<List<RoomItemExchange>>.Complete( new List<RoomItemExchange>(api.Result.Result) );
            });
        }

        public Operation<List<AvaterItemExchange>> GetExchangeAvaterItemList()
        {
            return ApiGetExchangeAvaterItemList().Reduce(api => {
                return Operation<List<AvaterItemExchange>>.Complete( new List<AvaterItemExchange>(api.Result.Result) );
            });
        }

		/// <summary>
		/// Values sent as platform_type by TryGetPlatformName.
		/// </summary>
		private const string AppStorePlatformName = "AppStore";
		private const string GooglePlayPlatformName = "GooglePlay";
		/// <summary>
		/// Session keys shared by the two flag properties, GetAvailableItemsImpl and
		/// ConfirmBirthDateAsync.
		/// </summary>
		private const string NeedEnterBirthDateSessionKey = "NeedEnterBirthDate";
		private const string ReachedMonthlyPurchaseLimitSessionKey = "ReachedMonthlyPurchaseLimit";
        
		/// <summary>
		/// Response of the purchase and exchange endpoints; because of OptIn, only the properties
		/// marked JsonProperty are read.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		private class PurchaseResult
		{
			[JsonProperty("user")]
            public PlayerInfo User { get; private set; }

            /// <summary>
            /// Both capacity objects may be missing from a response, which is why ExchangeItemAsync
            /// checks them for null.
            /// </summary>
            [JsonProperty("avatar_equipment_capacity")] 
            public PurchaseResultCapacity PurchaseResultCapacity { get; private set; }

            [JsonProperty("room_item_capacity")] 
            public PurchaseResultCapacity PurchaseResultRoomCapacity { get; private set; }
		}
        
        /// <summary>
        /// Holds the current and old capacity; only old is copied into the player info.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class PurchaseResultCapacity
        {
            [JsonProperty("current")]
            public int current { get; set; }

            [JsonProperty("old")]
            public int old { get; set; }
        }
        
		/// <summary>
		/// Shared by the age and check endpoints; any nonzero ok counts as true.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		private class AgeValidationResult
		{
			[JsonProperty("ok")]
			private int _ok;

			public bool Ok
			{
				get { return _ok != 0; }
			}
		}

		/// <summary>
		/// Market list response; GetAvailableItemsImpl turns its integer flags into the session
		/// booleans.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
		private class ItemListResult
		{
			[JsonProperty("market_item")]
			public ShopItem[] Items { get; private set; }
			[JsonProperty("is_popup")]
			public int NeedBirthDate { get; private set; }
			[JsonProperty("ok")]
			public int CanPurchase { get; private set; }
		}
        
		/// <summary>
		/// Returned to callers of ExchangeSetItemAsync, together with the updated user.
		/// </summary>
		[JsonObject(MemberSerialization.OptIn)]
        public class SetItemResult
        {
			[JsonProperty("user")]
            public PlayerInfo User { get; private set; }

            [JsonProperty("status")] 
            public eSetItemStatus Status { get; private set; }
        }

        /// <summary>
        /// NO_ERROR and NONE share the value 0, so both names mean the same status.
        /// </summary>
        public enum eSetItemStatus
        {
            SOLNELIX_SHOP_SETITEM_NG_STATUS_NO_ERROR      = 0x00,  // OK 正常処理
            SOLNELIX_SHOP_SETITEM_NG_NONE                 = 0x00,
            SOLNELIX_SHOP_SETITEM_NG_STATUS_LIMIT_A_DAY   = 0x01,  // NG 1日制限
            SOLNELIX_SHOP_SETITEM_NG_STATUS_LIMIT_A_TOTAL = 0x02,  // NG 永続制限
        };

        /// <summary>
        /// Per set item purchase counts; the parameterless constructor marks an unset entry with
        /// SetItemID -1 and zero counts.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class ExchangeSetItemStatusData
        {
            public ExchangeSetItemStatusData()
            {
                SetItemID = -1;
                TotalBuyCount = 0;
                ToDayBuyCount = 0;
            }

            /// <summary>
            /// Both counts default to 1, so new ExchangeSetItemStatusData(5) records one total and
            /// one today purchase for set item 5.
            /// </summary>
            public ExchangeSetItemStatusData(int item_id,int total=1,int day=1)
            {
                SetItemID = item_id;
                TotalBuyCount = total;
                ToDayBuyCount = day;
            }

            [JsonProperty("buy_num")]
            public int TotalBuyCount {get;set;}

            [JsonProperty("today_buy_num")]
            public int ToDayBuyCount {get;set;}

            /// <summary>
            /// The private setter is still filled from set_item_id, because Json.NET writes
            /// non-public setters on members marked JsonProperty.
            /// </summary>
            [JsonProperty("set_item_id")]
            public int SetItemID {get;private set;}
        }

		[JsonObject(MemberSerialization.OptIn)]
        public class SetItemStatusData
        {
            [JsonProperty("setitem_data")] 
            public List<ExchangeSetItemStatusData> SetItemData { get; private set; }
        }

		[JsonObject(MemberSerialization.OptIn)]
		public class ItemExchangeResult
		{
			[JsonProperty("status")]
			public ItemExchangeStatusEnum Status { get; private set; }
		}

		public enum ItemExchangeStatusEnum
		{
			SOLNELIX_SHOP_ROOMITEM_NG_STATUS_NO_ERROR      = 0,         // OK 正常処理
			SOLNELIX_SHOP_ROOMITEM_NG_STATUS_NEED_ITEM_NOT_MATCH = 1,         // NG 交換に必要なもの足りない
		};
        
		/// <summary>
		/// Posts the receipt text as a form field; the response carries the updated user.
		/// </summary>
		[UseApi("POST", "/api/market/purchase_appstore")]
		private Operation<JsonResponse<PurchaseResult>> ApiPurchaseAppStore(string receipt)
		{
			var r = new HttpFormUrlEncodedContent();
			r.Data["receipt"] = receipt;
			return ModelBase.CallApi(r).DeserializeAs<PurchaseResult>();
		}

		/// <summary>
		/// Sends the signed data and signature as separate form fields and logs the signed data.
		/// </summary>
		[UseApi("POST", "/api/market/purchase_googleplay")]
		private Operation<JsonResponse<PurchaseResult>> ApiPurchaseGooglePlay(string data, string signature)
		{
			var r = new HttpFormUrlEncodedContent();
			r.Data["signed_data"] = data;
			r.Data["signature"] = signature;
			Debug.Log(r.Data["signed_data"]);
			return ModelBase.CallApi(r).DeserializeAs<PurchaseResult>();
		}

		/// <summary>
		/// A GET request with the age group id as a query string parameter.
		/// </summary>
		[UseApi("GET", "/api/market/age")]
		private Operation<JsonResponse<AgeValidationResult>> ApiAge(int marketAgeVerificationId)
		{
			var r = new HttpQueryString();
			r["market_age_verification_id"] = marketAgeVerificationId.ToString();
			return ModelBase.CallApi(r).DeserializeAs<AgeValidationResult>();
		}

		/// <summary>
		/// Asks whether the market item may be bought now; PurchaseAsync treats ok 0 as the
		/// purchase limit.
		/// </summary>
		[UseApi("GET", "/api/market/check")]
		private Operation<JsonResponse<AgeValidationResult>> ApiCheck(int marketItemId)
		{
			var r = new HttpQueryString();
			r["market_item_id"] = marketItemId.ToString();
			return ModelBase.CallApi(r).DeserializeAs<AgeValidationResult>();
		}

		[UseApi("GET", "/api/market/list_info")]
		private Operation<JsonResponse<ItemListResult>> ApiListInfo(string platform)
		{
			var r = new HttpQueryString();
			r["platform_type"] = platform;
			return ModelBase.CallApi(r).DeserializeAs<ItemListResult>();
		}

		[UseApi("POST", "/api/shop/exchange/coin")]
		private Operation<JsonResponse<PurchaseResult>> ApiExchangeCoin(int coinExchangeId)
		{
			var r = new HttpFormUrlEncodedContent();
			r.Data["coin_exchange_id"] = coinExchangeId.ToString();
			return ModelBase.CallApi(r).DeserializeAs<PurchaseResult>();
		}

		[UseApi("POST", "/api/shop/exchange/item")]
		private Operation<JsonResponse<PurchaseResult>> ApiExchangeItem(int itemExchangeId)
		{
			var r = new HttpFormUrlEncodedContent();
			r.Data["item_exchange_id"] = itemExchangeId.ToString();
			return ModelBase.CallApi(r).DeserializeAs<PurchaseResult>();
		}

		[UseApi("POST", "/api/shop/exchange/setitem")]
		private Operation<JsonResponse<SetItemResult>> ApiExchangeSetItem(int itemExchangeId)
		{
			var r = new HttpFormUrlEncodedContent();
			r.Data["set_item_exchange_id"] = itemExchangeId.ToString();
			return ModelBase.CallApi(r).DeserializeAs<SetItemResult>();
		}

		/// <summary>
		/// Only server errors are handled and no body is parsed, so ConfirmBirthDateAsync gets no
		/// result value.
		/// </summary>
		[UseApi("POST", "/api/market/sign_birth")]
		private Operation ApiSignBirth(int year, int month)
		{
			var r = new HttpFormUrlEncodedContent();
			r.Data["birth_year"] = year.ToString();
			r.Data["birth_month"] = month.ToString();

			return ModelBase.CallApi(r).HandleServerError();
		}


		/// <summary>
		/// A GET request with no parameters; the response lists counts per set item.
		/// </summary>
		[UseApi("GET", "api/shop/exchange/setitem_status")]
		private Operation<JsonResponse<SetItemStatusData>> ApiExchangeSetItemStatus() 
		{
			return ModelBase.CallApi().DeserializeAs<SetItemStatusData>();
		}

		/// <summary>
		/// The room and avatar endpoints differ only in path and field name, and the same id field
		/// is sent whether the exchange is paid in coins or diamonds.
		/// </summary>
		[UseApi("POST", "/api/shop/exchange/roomitem/buy_coin")]
		private Operation<JsonResponse<ItemExchangeResult>> ApiRoomItemBuyCoin(int roomItemExchangeId)
		{
			var r = new HttpFormUrlEncodedContent();
			r.Data["room_item_exchange_id"] = roomItemExchangeId.ToString();
			return ModelBase.CallApi(r).DeserializeAs<ItemExchangeResult>();
		}

		[UseApi("POST", "/api/shop/exchange/roomitem/buy_diamond")]
		private Operation<JsonResponse<ItemExchangeResult>> ApiRoomItemBuyDiamond(int roomItemExchangeId)
		{
			var r = new HttpFormUrlEncodedContent();
			r.Data["room_item_exchange_id"] = roomItemExchangeId.ToString();
			return ModelBase.CallApi(r).DeserializeAs<ItemExchangeResult>();
		}

		[UseApi("POST", "/api/shop/exchange/avatarequipment/buy_coin")]
		private Operation<JsonResponse<ItemExchangeResult>> ApiAvaterItemBuyCoin(int avaterItemExchangeId)
		{
			var r = new HttpFormUrlEncodedContent();
			r.Data["avatar_equipment_exchange_id"] = avaterItemExchangeId.ToString();
			return ModelBase.CallApi(r).DeserializeAs<ItemExchangeResult>();
		}

		[UseApi("POST", "/api/shop/exchange/avatarequipment/buy_diamond")]
		private Operation<JsonResponse<ItemExchangeResult>> ApiAvaterItemBuyDiamond(int avaterItemExchangeId)
		{
			var r = new HttpFormUrlEncodedContent();
			r.Data["avatar_equipment_exchange_id"] = avaterItemExchangeId.ToString();
			return ModelBase.CallApi(r).DeserializeAs<ItemExchangeResult>();
        }

        /// <summary>
        /// The banner, room item and avatar list endpoints take no parameters and return JSON
        /// arrays.
        /// </summary>
        [UseApi("GET", "/api/shop/exchange/banner_list")]
        private Operation<JsonResponse<ShopBanner[]>> ApiGetExchangeBannerList()
        {
            return ModelBase.CallApi().DeserializeAs<ShopBanner[]>();
        }
        
        [UseApi("GET", "/api/shop/exchange/roomitem/list")]
        private Operation<JsonResponse<RoomItemExchange[]>> ApiGetExchangeRoomitemList()
        {
            return ModelBase.CallApi().DeserializeAs<RoomItemExchange[]>();
        }
        
        [UseApi("GET", "/api/shop/exchange/avatarequipment/list")]
        private Operation<JsonResponse<AvaterItemExchange[]>> ApiGetExchangeAvaterItemList()
        {
            return ModelBase.CallApi().DeserializeAs<AvaterItemExchange[]>();
        }
        
        /// <summary>
        /// The Instance getter returns this field as a ShopModel, so it relies on a conversion from
        /// AutoSingleton&lt;ShopModel&gt; to ShopModel.
        /// </summary>
        private static AutoSingleton<ShopModel> _sInstance = new AutoSingleton<ShopModel>();

		public static ShopModel Instance
		{
			get { return _sInstance; }
		}
	}
}
