// Stand-in for the OpenIAB plug-in (OnePF) and the app store behind it. No payment can be made here: a purchase
// fails as unpaid, unless a test's own call to OpenIAB.payInTest has made that product paid. The store answers
// later, through OpenIABEventManager's object in the scene, as the real plug-in's answers come back through the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace OnePF
{
	public enum OptionsVerifyMode
	{
		VERIFY_EVERYTHING
	}

	public enum SearchStrategy
	{
		INSTALLER_THEN_BEST_FIT
	}

	public class Options
	{
		public int checkInventoryTimeoutMs;
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public string[] prefferedStoreNames;
		public string[] availableStoreNames;
		public Dictionary<string, string> storeKeys;
		public SearchStrategy storeSearchStrategy;
	}

	public class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Purchase
	{
		public string Sku;
		public string DeveloperPayload;

		public override string ToString()
		{
			return "Purchase " + Sku;
		}
	}

	public class Inventory
	{
		private readonly List<Purchase> purchases;

		internal Inventory(List<Purchase> purchases)
		{
			this.purchases = purchases;
		}

		public Purchase GetPurchase(string sku)
		{
			return purchases.FirstOrDefault(p => p.Sku == sku);
		}

		public override string ToString()
		{
			return "{purchases: [" + string.Join(", ", purchases.Select(p => p.Sku)) + "]}";
		}
	}

	public class OpenIABEventManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
		public static event Action<string> transactionRestoredEvent;
		public static event Action restoreSucceededEvent;
		public static event Action<string> restoreFailedEvent;

		internal void answer(float seconds, Action action)
		{
			StartCoroutine(later(seconds, action));
		}

		private IEnumerator later(float seconds, Action action)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}

		internal static void billingSupported() { billingSupportedEvent(); }
		internal static void queryInventorySucceeded(Inventory inventory) { queryInventorySucceededEvent(inventory); }
		internal static void purchaseSucceeded(Purchase purchase) { purchaseSucceededEvent(purchase); }
		internal static void purchaseFailed(int errorCode, string error) { purchaseFailedEvent(errorCode, error); }
		internal static void consumePurchaseSucceeded(Purchase purchase) { consumePurchaseSucceededEvent(purchase); }
	}

	public static class OpenIAB
	{
		private const int BILLING_RESPONSE_RESULT_ERROR = 6;
		private static readonly Dictionary<string, string> skus = new Dictionary<string, string>();
		// Bought and not consumed yet: what the store's inventory holds
		private static readonly List<Purchase> owned = new List<Purchase>();
		private static readonly HashSet<string> paid = new HashSet<string>();

		// Only a test calls this: the player has no way to pay
		public static void payInTest(string sku)
		{
			paid.Add(sku);
		}

		private static void answer(float seconds, Action action)
		{
			UnityEngine.Object.FindObjectOfType<OpenIABEventManager>().answer(seconds, action);
		}

		public static void mapSku(string sku, string storeName, string storeSku)
		{
			// storeName is ignored here, so a SKU keeps only its last mapping; OpenIAB keeps one
			// mapping per store.
			skus[sku] = storeSku;
		}

		public static void init(Options options)
		{
			// The options are ignored and billing is always reported as supported after half a
			// second; the real plug-in can answer with billingNotSupportedEvent.
			answer(0.5f, OpenIABEventManager.billingSupported);
		}

		public static void queryInventory(string[] inAppSkus)
		{
			var purchases = owned.Concat(paid.Select(s => new Purchase { Sku = s, DeveloperPayload = string.Empty })).Where(p => inAppSkus.Contains(p.Sku)).ToList();
			answer(0.5f, () => OpenIABEventManager.queryInventorySucceeded(new Inventory(purchases)));
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			Debug.Log("Store: buying " + skus[sku]);
			answer(2, () =>
			{
				if (!paid.Remove(sku))
				{
					OpenIABEventManager.purchaseFailed(BILLING_RESPONSE_RESULT_ERROR, "Payment declined: no payment method");
					return;
				}
				var purchase = new Purchase { Sku = sku, DeveloperPayload = developerPayload };
				owned.Add(purchase);
				OpenIABEventManager.purchaseSucceeded(purchase);
			});
		}

		public static void consumeProduct(Purchase purchase)
		{
			owned.Remove(purchase);
			answer(0.5f, () => OpenIABEventManager.consumePurchaseSucceeded(purchase));
		}
	}
}
