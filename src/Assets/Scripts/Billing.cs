/*
 * Handles in-app purchases through OpenIAB for the Google store and turns bought SKUs into changes
 * on Main.instance.userVO. Start maps each SKU and calls OpenIAB.init. Once billing is reported as
 * supported, all ten SKUs are queried, and owned SKU_BUY_REMOVE_AD, SKU_BUY_MULT_TWO and
 * SKU_BUY_SMART_BONUS items are restored as flags. UI buttons call the public buy methods, which
 * all go through buyOnClick. Results come back as OpenIABEventManager events that grant rewards
 * and consume repeatable items, and the shared _processingPayment flag allows only one purchase
 * request at a time.
 */
using UnityEngine;
using OnePF;

public class Billing : MonoBehaviour
{
	/// <summary>
	/// Each constant is also its own store SKU, because Start maps every one to itself for the
	/// Google store.
	/// </summary>
	public const string SKU_BUY_MONEY_200 = "200gold";
	public const string SKU_BUY_MONEY_400 = "400gold";
	public const string SKU_BUY_MONEY_1000 = "1000gold";
	public const string SKU_BUY_MONEY_3000 = "3000gold";
	public const string SKU_BUY_MONEY_7500 = "7500gold";
	public const string SKU_BUY_MONEY_15000 = "15000gold";
	public const string SKU_BUY_ROLL = "koleso";
	public const string SKU_BUY_SMART_BONUS = "nabor_umnika";
	public const string SKU_BUY_MULT_TWO = "lifes";
	public const string SKU_BUY_REMOVE_AD = "ads_off";
	
	/// <summary>
	/// Set by buyOnClick when a purchase starts and cleared by the purchase or consume result
	/// handlers; while it is true, further buy clicks only show an alert.
	/// </summary>
	private bool _processingPayment = false;
	
	void Start()
	{
		// Map skus for different stores
		OpenIAB.mapSku (SKU_BUY_MONEY_200  , OpenIAB_Android.STORE_GOOGLE, SKU_BUY_MONEY_200);
		OpenIAB.mapSku (SKU_BUY_MONEY_400  , OpenIAB_Android.STORE_GOOGLE, SKU_BUY_MONEY_400);
		OpenIAB.mapSku (SKU_BUY_MONEY_1000 , OpenIAB_Android.STORE_GOOGLE, SKU_BUY_MONEY_1000);
		OpenIAB.mapSku (SKU_BUY_MONEY_3000 , OpenIAB_Android.STORE_GOOGLE, SKU_BUY_MONEY_3000);
		OpenIAB.mapSku (SKU_BUY_MONEY_7500 , OpenIAB_Android.STORE_GOOGLE, SKU_BUY_MONEY_7500);
		OpenIAB.mapSku (SKU_BUY_MONEY_15000, OpenIAB_Android.STORE_GOOGLE, SKU_BUY_MONEY_15000);
		OpenIAB.mapSku (SKU_BUY_ROLL       , OpenIAB_Android.STORE_GOOGLE, SKU_BUY_ROLL);
		OpenIAB.mapSku (SKU_BUY_SMART_BONUS, OpenIAB_Android.STORE_GOOGLE, SKU_BUY_SMART_BONUS);
		OpenIAB.mapSku (SKU_BUY_MULT_TWO   , OpenIAB_Android.STORE_GOOGLE, SKU_BUY_MULT_TWO);
		OpenIAB.mapSku (SKU_BUY_REMOVE_AD  , OpenIAB_Android.STORE_GOOGLE, SKU_BUY_REMOVE_AD);

		string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";
		
		// Create options you need to configure OpenIAB
		var options = new Options
		{
			checkInventoryTimeoutMs = 20000,
			discoveryTimeoutMs = 10000,
			checkInventory = true,
			verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING,
			prefferedStoreNames = new [] { OpenIAB_Android.STORE_GOOGLE }, //  specify this line if you need to choose preferred store
			availableStoreNames = new [] { OpenIAB_Android.STORE_GOOGLE }, //  specify this line for restrict the store choice list
			storeKeys = new System.Collections.Generic.Dictionary<string, string> {
				{OpenIAB_Android.STORE_GOOGLE, base64EncodedPublicKey},
			},
			storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT,
		};
		// Unity calls OnEnable before Start, so the handlers are already subscribed when events
		// follow this init call.
		OpenIAB.init(options);
	}
		
	/// <summary>
	/// Subscribes to the static OpenIABEventManager events; OnDisable removes the same set so that
	/// a disabled or destroyed object is no longer called.
	/// </summary>
	void OnEnable()
	{
		// Listen to all events for illustration purposes
		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		OpenIABEventManager.transactionRestoredEvent += transactionRestoredEvent;
		OpenIABEventManager.restoreSucceededEvent += restoreSucceededEvent;
		OpenIABEventManager.restoreFailedEvent += restoreFailedEvent;
	}
	
	void OnDisable()
	{
		// Remove all event handlers
		OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		OpenIABEventManager.transactionRestoredEvent -= transactionRestoredEvent;
		OpenIABEventManager.restoreSucceededEvent -= restoreSucceededEvent;
		OpenIABEventManager.restoreFailedEvent -= restoreFailedEvent;
	}
	
	private bool VerifyDeveloperPayload(string developerPayload)
	{
		return true;
	}
	
	void billingSupportedEvent() {
		Debug.Log("Billing is supported");
		// Asks for all ten SKUs so that queryInventorySucceededEvent can look up any owned item.
		OpenIAB.queryInventory (new string[] { 
			SKU_BUY_MONEY_200, SKU_BUY_MONEY_400, 
			SKU_BUY_MONEY_1000, SKU_BUY_MONEY_3000, SKU_BUY_MONEY_7500, SKU_BUY_MONEY_15000,
			SKU_BUY_ROLL, SKU_BUY_SMART_BONUS,
			SKU_BUY_MULT_TWO, SKU_BUY_REMOVE_AD});
	}

	void billingNotSupportedEvent(string error) {
		Debug.Log("Billing not supported: " + error);
	}
	
	/// <summary>
	/// Restores items that were never consumed: each of the three SKUs the store still reports as
	/// purchased sets its userVO flag, and changeBuyContent then runs once. For smart bonus only
	/// the flag is restored, because its money and life grant happens only in
	/// purchaseSucceededEvent.
	/// </summary>
	void queryInventorySucceededEvent(Inventory inventory) {
		Debug.Log("Query inventory succeeded: " + inventory);
		
		Purchase purchase;
		
		purchase = inventory.GetPurchase(SKU_BUY_REMOVE_AD);
		if (purchase != null && VerifyDeveloperPayload(purchase.DeveloperPayload)) {
			Main.instance.userVO.hasRemoveAd = true;
		}

		purchase = inventory.GetPurchase(SKU_BUY_MULT_TWO);
		if (purchase != null && VerifyDeveloperPayload(purchase.DeveloperPayload)) {
			Main.instance.userVO.hasMultTwo = true;
		}
		
		purchase = inventory.GetPurchase(SKU_BUY_SMART_BONUS);
		if (purchase != null && VerifyDeveloperPayload(purchase.DeveloperPayload)) {
			Main.instance.userVO.hasSmartBonus = true;
		}
		
		Main.instance.userVO.changeBuyContent();
	}
	
	void queryInventoryFailedEvent(string error) {
		Debug.Log("Query inventory failed: " + error);
	}
	
	void purchaseSucceededEvent(Purchase purchase) {
		Debug.Log ("Purchase succeded: " + purchase.Sku + "; Payload: " + purchase.DeveloperPayload);
		if (!VerifyDeveloperPayload(purchase.DeveloperPayload)) {
			return;	
		}
		
		// Money and roll SKUs are granted and then consumed so they can be bought again. The other
		// three are left unconsumed, so they stay in the inventory and are restored by the next
		// query.
		switch (purchase.Sku) {
		case SKU_BUY_MONEY_200:
			buyMoney (200);
			OpenIAB.consumeProduct (purchase);
			break;
		case SKU_BUY_MONEY_400:
			buyMoney (400);
				OpenIAB.consumeProduct (purchase);
			break;
		case SKU_BUY_MONEY_1000:
			buyMoney (1000);
				OpenIAB.consumeProduct (purchase);
			break;
		case SKU_BUY_MONEY_3000:
			buyMoney (3000);
				OpenIAB.consumeProduct (purchase);
			break;
		case SKU_BUY_MONEY_7500:
			buyMoney (7500);
				OpenIAB.consumeProduct (purchase);
			break;
		case SKU_BUY_MONEY_15000:
			buyMoney (15000);
				OpenIAB.consumeProduct (purchase);
			break;
		case SKU_BUY_ROLL:
			// Each roll purchase adds 3, so a count of 2 becomes 5.
			Main.instance.userVO.bonusWhellCount += 3;
			Main.instance.userVO.change();
				OpenIAB.consumeProduct (purchase);
			break;
		case SKU_BUY_SMART_BONUS:
			// One purchase grants 1000 money and 100 life in addition to the flag.
			Main.instance.userVO.money += 1000;
			Main.instance.userVO.life += 100;
			Main.instance.userVO.hasSmartBonus = true;
			Main.instance.userVO.change();
			Main.instance.userVO.changeBuyContent();
			break;
		case SKU_BUY_MULT_TWO:
			Main.instance.userVO.hasMultTwo = true;
			Main.instance.userVO.changeBuyContent();
			break;
		case SKU_BUY_REMOVE_AD:
			Main.instance.userVO.hasRemoveAd = true;
			Main.instance.userVO.changeBuyContent();
			break;
		default:
			Debug.LogWarning ("Unknown SKU: " + purchase.Sku);
			break;
		}
		
		// Cleared right after consumeProduct is requested; the consume result handlers clear it
		// again.
		_processingPayment = false;
	}
	
	/// <summary>
	/// A failed purchase releases the lock so the user can try again.
	/// </summary>
	void purchaseFailedEvent(int errorCode, string error) {
		Debug.Log("Purchase failed: " + error);
		_processingPayment = false;
	}
	
	void consumePurchaseSucceededEvent(Purchase purchase) {
		Debug.Log("Consume purchase succeded: " + purchase.ToString());
		_processingPayment = false;
	}
	
	void consumePurchaseFailedEvent(string error) {
		Debug.Log("Consume purchase failed: " + error);
		_processingPayment = false;
	}
	
	void transactionRestoredEvent(string sku) {
		Debug.Log("Transaction restored: " + sku);
	}
	
	void restoreSucceededEvent() {
		Debug.Log("Transactions restored successfully");
	}
	
	void restoreFailedEvent(string error) {
		Debug.Log("Transaction restore failed: " + error);
	}
	
	#region buyOnClick
	/// <summary>
	/// Starts a purchase with an empty developer payload only when none is in progress; otherwise
	/// it shows an alert and sends no request.
	/// </summary>
	private void buyOnClick(string purchaseProduct) {
		if (!_processingPayment) {
			_processingPayment = true;
			OpenIAB.purchaseProduct (purchaseProduct, "");
		} else {
			Dialogs.instance.alert ("Подождите завершения покупки", "oк");
		}
	}
	
	/// <summary>
	/// Button entry points, one per SKU, each passing its constant to buyOnClick.
	/// </summary>
	public void buyMoney200() {	
		buyOnClick (SKU_BUY_MONEY_200);
	}
	public void buyMoney400() {	
		buyOnClick (SKU_BUY_MONEY_400);
	}
	public void buyMoney1000() {	
		buyOnClick (SKU_BUY_MONEY_1000);
	}
	public void buyMoney3000() {	
		buyOnClick (SKU_BUY_MONEY_3000);
	}
	public void buyMoney7500() {	
		buyOnClick (SKU_BUY_MONEY_7500);
	}
	public void buyMoney15000() {	
		buyOnClick (SKU_BUY_MONEY_15000);
	}
	public void buyRoll() {	
		buyOnClick (SKU_BUY_ROLL);
	}
	public void buySmartBonus() {	
		buyOnClick (SKU_BUY_SMART_BONUS);
	}
	public void buyMultTwo() {	
		buyOnClick (SKU_BUY_MULT_TWO);
	}
	public void buyRemoveAd() {	
		buyOnClick (SKU_BUY_REMOVE_AD);
	}
	#endregion	
	
	#region buy
	/// <summary>
	/// Adds the amount to userVO.money and calls change; for example, the 7500 SKU adds 7500.
	/// </summary>
	public void buyMoney(int money) {
		Main.instance.userVO.money += money;
		Main.instance.userVO.change();
	}
	#endregion
}
