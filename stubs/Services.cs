// Plain stand-ins for outside services the game talks to: BelviriaServiceBilling (store billing:
// every purchase answers unpaid), BelviriaServiceCenterNative (sign-in, leaderboard and
// achievements: logs what it is given) and BelviriaServiceSocialNetwork (sharing: logs).
using System;
using UnityEngine;

public class BillingPurchase {
	public string SKU;
}

public class BillingResult {
	public bool isSuccess;
	public BillingPurchase purchase;
}

public class BelviriaServiceBilling {
	public static BelviriaServiceBilling core = new BelviriaServiceBilling();

	public virtual void AddProduct(string sku) { Debug.Log("[billing] product " + sku); }
	public virtual void Activate() { Debug.Log("[billing] activated"); }

	/// <summary>The store answers every purchase unpaid, and tells the player so in its own window.</summary>
	public virtual void Purchase(string sku, Action<BillingResult> onPurchase, Action<BillingResult> onConsume) {
		Debug.Log("[billing] purchase " + sku + ": not paid");
		AndroidMessage.Create("Store", "Payment not completed: nothing was charged.");
		if(onPurchase != null) onPurchase(new BillingResult { isSuccess = false, purchase = new BillingPurchase { SKU = sku } });
	}
	public virtual void Consume(string sku, Action<BillingResult> onConsume) {
		Debug.Log("[billing] consume " + sku + ": nothing owned");
		if(onConsume != null) onConsume(new BillingResult { isSuccess = false, purchase = new BillingPurchase { SKU = sku } });
	}
}

public class BelviriaServiceCenterNative {
	public static BelviriaServiceCenterNative core = new BelviriaServiceCenterNative();

	public void Activate() { Debug.Log("[services] activated"); }
	public void Connect() { Debug.Log("[services] sign-in requested"); }
	public void SubmitScore(int score, string leaderboardId) { Debug.Log("[services] submit score " + score + (string.IsNullOrEmpty(leaderboardId) ? string.Empty : " to " + leaderboardId)); }
	public void ReportAchievement(string achievementId) { Debug.Log("[services] report achievement " + achievementId); }
	public void LoadLeaderBoard(string leaderboardId) { Debug.Log("[services] show leaderboard " + (string.IsNullOrEmpty(leaderboardId) ? "(all)" : leaderboardId)); }
}

public class BelviriaServiceSocialNetwork {
	public static BelviriaServiceSocialNetwork core = new BelviriaServiceSocialNetwork();

	public void ShareImage() { Debug.Log("[social] share image"); }
	public void ShareScreehshot() { Debug.Log("[social] share screenshot"); }
}
