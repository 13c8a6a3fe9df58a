// Stand-in for GooglePlayIABInterface (the Google Play billing plug-in's wrapper): no store, nothing is ever paid.
// As the plug-in does, it answers each call on a later frame through its events. A purchase is cancelled unless a
// test sets CompletePurchases, and then it completes with a test receipt.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayIABInterface
{
	public static bool CompletePurchases;

	public event Action<List<StoreItemDetailData>> onGetStoreItems;
	public event Action<string> onErrorGetStoreItems;
	public event Action<PurchasedItemData> onPurchased;
	public event Action onCanceledPurchase;
	public event Action<string> onErrorPurchased;
	public event Action onItemAlreadyOwned;
	public event Action<PurchasedItemData> onConsumed;
	public event Action<string> onErrorConsumed;
	public event Action<List<PurchasedItemData>> onRestoredTransactions;
	public event Action<string> onErrorRestoredTransactions;

	public bool IsInitialized { get; private set; }

	public void Init(bool debugLog)
	{
		IsInitialized = true;
	}

	public void DelegateReset()
	{
		onGetStoreItems = null; onErrorGetStoreItems = null;
		onPurchased = null; onCanceledPurchase = null; onErrorPurchased = null; onItemAlreadyOwned = null;
		onConsumed = null; onErrorConsumed = null;
		onRestoredTransactions = null; onErrorRestoredTransactions = null;
	}

	public void GetStoreItem(IEnumerable<string> productIds)
	{
		var items = new List<StoreItemDetailData>();
		foreach (var id in productIds) items.Add(new StoreItemDetailData { productId = id });
		Later(() => { if (onGetStoreItems != null) onGetStoreItems(items); });
	}

	public void RequestPurchase(string productId)
	{
		if (!CompletePurchases) { Later(() => { if (onCanceledPurchase != null) onCanceledPurchase(); }); return; }
		var item = new PurchasedItemData {
			productId = productId,
			receipt = "{\"productId\":\"" + productId + "\",\"purchaseToken\":\"test-" + Guid.NewGuid().ToString("N") + "\"}",
			signature = "test-signature",
		};
		Later(() => { if (onPurchased != null) onPurchased(item); });
	}

	public void ConsumePurchased(PurchasedItemData item)
	{
		Later(() => { if (onConsumed != null) onConsumed(item); });
	}

	public void ConsumeRestored(PurchasedItemData item)
	{
		ConsumePurchased(item);
	}

	public void GetUnprocessedPurchadedReceipt()
	{
	}

	public void RestoreTransaction()
	{
		Later(() => { if (onRestoredTransactions != null) onRestoredTransactions(new List<PurchasedItemData>()); });
	}

	// The plug-in's answers arrive through a GameObject that receives them on the next frame.
	static void Later(Action answer)
	{
		Receiver.Get().Queue.Add(answer);
	}

	sealed class Receiver : MonoBehaviour
	{
		static Receiver _instance;
		public readonly List<Action> Queue = new List<Action>();

		public static Receiver Get()
		{
			if (_instance == null) _instance = new GameObject("GooglePlayIABManager").AddComponent<Receiver>();
			return _instance;
		}

		void Update()
		{
			if (Queue.Count == 0) return;
			var answers = Queue.ToArray();
			Queue.Clear();
			foreach (var answer in answers) answer();
		}
	}
}

public class PurchasedItemData
{
	public string productId;
	public string receipt;
	public string signature;
}

public class StoreItemDetailData
{
	public string productId;
	public string price;
	public string title;
	public string description;
}
