/*
 * Shows a panel for buying gold and runs each purchase through a confirmation dialog and the
 * billing service. The panel builds one tile per product the first time it opens. A tile click
 * calls SetSelectedIAP, which opens the Buy/Cancel dialog. Buy calls ShowPaymentWindow, which
 * starts the billing purchase. A successful purchase is consumed, then PaymentSuccess adds the
 * gold, saves and logs it before calling OnClose. The alreadySelected flag blocks a second
 * selection until the flow cancels, fails or succeeds. The showDialog flag blocks opening and
 * closing while Update waits to show the success dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BelviriaIAPController : MonoBehaviour {
	// ===================================== Payment ===========================

	public UIPanel _panel;
	public BelviriaIAPItem itemGO;
	public GameObject _parent;	
	public static BelviriaIAPController core;

	/// <summary>
	/// These five arrays are parallel: index i describes one product, and Init walks them by the
	/// length of itemID, so the other four must be at least that long.
	/// </summary>
	string[] itemID = {"purchaseGoldTypeA", "purchaseGoldTypeB", "purchaseGoldTypeC", "purchaseGoldTypeD"};
	string[] itemName = {"10,000 Gold", "30,000 Gold", "75,000 Gold", "200,000 Gold"};
	int[] itemValue = {10000, 30000, 75000, 200000};
	string[] itemPrice = {"1.99", "4.99", "9.99", "19.99"};
	double[] itemUSD = {1.99, 4.99, 9.99, 19.99};
	bool inited = false;
	BelviriaIAPItem selectedIAP;
	List<BelviriaIAPItem> iapItem = new List<BelviriaIAPItem>();
	/// <summary>
	/// Tiles sit in a row, tile i at x = -241 + 154 * i, so the four tiles land at -241, -87, 67
	/// and 221.
	/// </summary>
	Vector3 startPosition = new Vector3(-241, 35, 0);
	float xOffset = 154;

	// ======================================= Anim In Out ======================
	float showDelay = .3f;
	float showElapsed = 0;
	bool alreadySelected = false;
	bool paymentSuccess = false;

	bool showDialog = false;
	float dialogDelay = .1f;
	float dialogElapsed = 0;

	public bool isShowing = false;

	// =================================== Wait ===================
	bool waiting = false;
	string message = string.Empty;

	// =================================== Init =================================
	void Awake()
	{
		core = this;
	}

	/// <summary>
	/// Runs its body only once because of inited, so later opens reuse the same tiles. Activate is
	/// called after every product id has been added.
	/// </summary>
	void Init()
	{
		if (inited)
			return;
			
		inited = true;

		for (int i = 0, iLen = itemID.Length; i < iLen; i++)
		{
			var container = NGUITools.AddChild(_parent, itemGO.gameObject).GetComponent<BelviriaIAPItem>();
			// The id is lowercased, so "purchaseGoldTypeA" becomes "purchasegoldtypea";
			// PaymentSuccess compares the returned SKU against this lowered form.
			container.id = itemID[i].ToLower();
			container.name.text = itemName[i];
			container.price.text = "$" + itemPrice[i];
			container.value = itemValue[i];
			container.usd = itemUSD[i];

			container.transform.localPosition = new Vector3(startPosition.x + (i * xOffset), startPosition.y, startPosition.z);
			iapItem.Add(container);
			BelviriaServiceBilling.core.AddProduct(container.id);
		}

		BelviriaServiceBilling.core.Activate();
	}

	/// <summary>
	/// Ignored while the success dialog is pending, while any dialog is open, or while a tile is
	/// already selected.
	/// </summary>
	public void SetSelectedIAP(BelviriaIAPItem item)
	{
		if (showDialog)
			return;

		if (BelviriaDialogController.core.GetDialogLength() != 0 || alreadySelected)
			return;

		alreadySelected = true;
		selectedIAP = item;

		BelviriaResource.instance.PlayOKSound();

		Debug.Log("Open Purchase : " + selectedIAP.name.text + " (" + selectedIAP.id + ")");
		// Buy leads to ShowPaymentWindow and Cancel leads to CancelPayment, which only clears
		// alreadySelected.
		BelviriaDialogController.core.AddDialog(2, "Purchase Gold", "Purchase " + selectedIAP.name.text + " for " + selectedIAP.price.text + " ?", 2, ShowPaymentWindow, CancelPayment, "Buy", "Cancel");
	}

	void CancelPayment()
	{
		alreadySelected = false;
	}

	public void ShowPaymentWindow()
	{
		if (showDialog)
			return;

		if (selectedIAP != null)
		{
			Debug.Log("Buy SKU ID : " + selectedIAP.id);
			BelviriaServiceBilling.core.Purchase(selectedIAP.id, PaymentPurchase, ConsumePurchase);
		}
	}

	/// <summary>
	/// A successful purchase is passed to Consume with ConsumePurchase as its callback. A failed
	/// one clears the selection.
	/// </summary>
	void PaymentPurchase(BillingResult result)
	{
		Debug.Log("Payment Purchase Callback : " + result.purchase.SKU + " - " + result.isSuccess);
		if (result.isSuccess) {
			BelviriaServiceBilling.core.Consume(result.purchase.SKU, ConsumePurchase);
		}
		else {
			PaymentFailed();
		}
	}

	void ConsumePurchase(BillingResult result)
	{
		Debug.Log("Consume Purchase Callback : " + result.purchase.SKU + " - " + result.isSuccess);
		if (result.isSuccess) {
			PaymentSuccess(result.purchase.SKU);
		}
		else {
			PaymentFailed();
		}
	}

	void PaymentSuccess(string id)
	{
		// If the SKU differs from the selected tile's id, an error is shown and no state is reset.
		if (selectedIAP.id != id){
			AndroidMessage.Create("Error", "Purchase Failed");
			return;
		}
			
		BelviriaServiceCenterNative.core.ReportAchievement("YOUR_ACHIEVEMENT_ID");
		BelviriaResource.instance.PlayBuyThings();

		// Adds the tile's value, e.g. 30000 for the second product.
		BelviriaUserData.core.userGold += selectedIAP.value;
		BelviriaUserData.core.BuyIAP(selectedIAP.id);
		BelviriaUserData.core.SaveData();
		BelviriaServiceAnalytic.core.Log("BuyGold_" + selectedIAP.id);
		Analytics.gua.sendTransactionHit(selectedIAP.id, "None", selectedIAP.usd, 0, 0, "USD");

		selectedIAP = null;
		alreadySelected = false;
		// Setting this before OnClose lets OnClose skip the open-dialog check and the cancel
		// sound, and schedule the confirmation instead of hiding the panel.
		paymentSuccess = true;

		if (BelviriaMenuController.core.currentIndex == 2) {
			BelviriaMenuSkill.core.Show();
		}

		OnClose();
	}

	void PaymentFailed()
	{
		alreadySelected = false;
		selectedIAP = null;
		paymentSuccess = false;
	}

	public void OnClose()
	{
		if (showDialog)
			return;

		// Closing is refused while another dialog is open, except right after a successful
		// payment.
		if (BelviriaDialogController.core.GetDialogLength() != 0 && !paymentSuccess)
			return;

		isShowing = false;

		if (!paymentSuccess)
			BelviriaResource.instance.PlayCancelSound();

		selectedIAP = null;
		alreadySelected = false;

		// After a success the panel stays active; Update queues the confirmation, and its OK
		// button calls PaymentDone, which hides the panel.
		if (paymentSuccess) {
			dialogElapsed = 0;
			paymentSuccess = false;
			showDialog = true;
		}
		else
			NGUITools.SetActive(gameObject, false);
	}

	void PaymentDone()
	{
		NGUITools.SetActive(gameObject, false);
	}

	void Update()
	{
		// Fades the panel in linearly, e.g. 0.15 s into a 0.3 s delay gives alpha 0.5. The final
		// step can overshoot, so alpha is set to exactly 1.
		if (showElapsed < showDelay)
		{
			showElapsed += Time.deltaTime;
			_panel.alpha = showElapsed/showDelay;

			if (showElapsed >= showDelay)
				_panel.alpha = 1;
		}

		// Waits dialogDelay (0.1 s) after OnClose before queuing the confirmation, whose text
		// depends on InGameAds.
		if (showDialog && dialogElapsed < dialogDelay)
		{
			dialogElapsed += Time.deltaTime;
			if (dialogElapsed >= dialogDelay)
			{
				if (BelviriaGameData.InGameAds)
				BelviriaDialogController.core.AddDialog(2, "Purchase Confirmation", "Purchase Gold Successful!\n(All Ads have been removed)", 1, PaymentDone, null, "OK", "Cancel");
				else
					BelviriaDialogController.core.AddDialog(2, "Purchase Confirmation", "Purchase Gold Successful!", 1, PaymentDone, null, "OK", "Cancel");

				showDialog = false;
			}
		}
	}

	/// <summary>
	/// Refused while the success dialog is pending. Setting alpha and showElapsed to 0 restarts the
	/// fade on every open.
	/// </summary>
	public void OpenIAPWindow()
	{
		if (BelviriaGameData.showLogs)
			Debug.Log("Opening Billing Window !!");

		if (showDialog)
			return;

		isShowing = true;
		Init();
		_panel.alpha = 0;
		showElapsed = 0;
		NGUITools.SetActive(gameObject, true);
	}
}
