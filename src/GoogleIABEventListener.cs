/*
 * Keeps the results of the Google billing plug-in's events in public fields that other scripts
 * read: whether billing works, the status text, the gems bought and not yet collected, and whether
 * the loading board should show. It subscribes to the plug-in's six events in OnEnable and
 * unsubscribes in OnDisable, so events that come while the object is disabled are missed. A
 * successful purchase adds the product's gems, asks the plug-in to consume the product and clears
 * the loading flag. A failed purchase only logs and clears the flag.
 */
using UnityEngine;
using Prime31;

/// <summary>
/// Google billing events for PurchaseObject. openBord moves gotGem into the wallet and follows
/// purchaseEnable and isLoadingBoardVisible; PuzzleIABUIManager reads checkBillingStatus.
/// </summary>
public class GoogleIABEventListener : MonoBehaviour {
	public bool purchaseEnable;
	/// <summary>
	/// Only grows here, once for each successful purchase of a known product.
	/// </summary>
	public int gotGem;
	/// <summary>
	/// Set to "ok" when billing is supported, and otherwise to the plug-in's error text.
	/// </summary>
	public string checkBillingStatus;
	public bool isLoadingBoardVisible;

	void OnEnable () {
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	void OnDisable () {
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	public void setLoading (bool b) {
		isLoadingBoardVisible = b;
	}

	void billingSupportedEvent () {
		checkBillingStatus = "ok";
		purchaseEnable = true;
	}

	void billingNotSupportedEvent (string error) {
		checkBillingStatus = error;
		purchaseEnable = false;
	}

	void purchaseSucceededEvent (GooglePurchase purchase) {
		// An unknown productId adds no gems, but the product is still consumed and the loading
		// flag cleared.
		switch (purchase.productId) {
		case "jp.co.robot.puzzle8bit.000001": gotGem += 5; break;
		case "jp.co.robot.puzzle8bit.000002": gotGem += 12; break;
		case "jp.co.robot.puzzle8bit.000003": gotGem += 30; break;
		case "jp.co.robot.puzzle8bit.000004": gotGem += 65; break;
		case "jp.co.robot.puzzle8bit.000005": gotGem += 140; break;
		}
		// Consuming the product lets the same consumable be bought again.
		GoogleIAB.consumeProduct (purchase.productId);
		setLoading (false);
	}

	void purchaseFailedEvent (string error, int response) {
		Debug.Log ("purchaseFailedEvent: " + error);
		setLoading (false);
	}

	void consumePurchaseSucceededEvent (GooglePurchase purchase) {
		Debug.Log ("consumePurchaseSucceededEvent: " + purchase.productId);
	}

	void consumePurchaseFailedEvent (string error) {
		Debug.Log ("consumePurchaseFailedEvent: " + error);
	}
}
