// Stand-in for the Android plugin's Google Play billing (AndroidInAppPurchaseManager, BillingResult, inventory): it answers unpaid; results arrive on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager> {
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	public AndroidInventory inventory = new AndroidInventory();

	// Only tests call this: the product counts as paid for (owned until consumed).
	public static void MarkBoughtForTest(string sku) { instance.inventory.bought.Add(sku); }

	public void loadStore(string key) {
		Engine.Later(() => ActionBillingSetupFinished?.Invoke(new BillingResult(0, "Setup successful.", null)));
	}

	public void retrieveProducDetails() {
		Engine.Later(() => ActionRetrieveProducsFinished?.Invoke(new BillingResult(0, "Inventory refresh done.", null)));
	}

	public void purchase(string sku) {
		bool paid = inventory.bought.Contains(sku);
		Engine.Print("billing: purchase " + sku + (paid ? ": paid" : ": not paid"));
		// Response 1 is Google Play billing's user-cancelled code, so a product not marked bought
		// reaches the game as a cancelled purchase, not as a payment error.
		BillingResult r = paid ? new BillingResult(0, "Purchase successful.", sku) : new BillingResult(1, "Purchase not paid.", sku);
		Engine.Later(() => ActionProductPurchased?.Invoke(r));
	}

	public void consume(string sku) {
		bool owned = inventory.bought.Remove(sku);
		Engine.Print("billing: consume " + sku + (owned ? ": done" : ": not owned"));
		// Response 8 is Google Play billing's item-not-owned code.
		BillingResult r = owned ? new BillingResult(0, "Consume successful.", sku) : new BillingResult(8, "Item not owned.", sku);
		Engine.Later(() => ActionProductConsumed?.Invoke(r));
	}
}

public class AndroidInventory {
	internal readonly HashSet<string> bought = new HashSet<string>();

	public bool IsProductPurchased(string sku) { return bought.Contains(sku); }
}

public class BillingResult {
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;

	public BillingResult(int response, string message, string sku) {
		this.response = response;
		this.message = message;
		if (sku != null)
			purchase = new GooglePurchaseTemplate { SKU = sku };
	}

	public bool isSuccess { get { return response == 0; } }
}

public class GooglePurchaseTemplate {
	public string SKU;
}
