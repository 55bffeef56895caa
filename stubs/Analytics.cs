// Stand-in for the Google Analytics plugin (Analytics.gua): logs each hit it is sent.
using UnityEngine;

public class Analytics {
	public static readonly Analytics gua = new Analytics();

	/// <summary>
	/// Hits are only logged here, while the plugin itself sends them out.
	/// </summary>
	public void sendEventHit(string category, string action, string label, long value) {
		Debug.Log("[analytics] event " + category + "/" + action + (label != null ? "/" + label : string.Empty) + (value >= 0 ? " " + value : string.Empty));
	}
	public void sendTransactionHit(string transactionId, string affiliation, double revenue, double tax, double shipping, string currencyCode) {
		Debug.Log("[analytics] transaction " + transactionId + " " + revenue.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + currencyCode);
	}
}
