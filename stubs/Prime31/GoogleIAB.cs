// Stand-in for the Google Play billing plug-in (Prime31 GoogleIAB): answers unpaid unless a test sets testPurchasePays.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void BillingNotSupported(string e) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(e); }
		internal static void PurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
		internal static void PurchaseFailed(string e, int code) { if (purchaseFailedEvent != null) purchaseFailedEvent(e, code); }
		internal static void ConsumeSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
		internal static void ConsumeFailed(string e) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }
	}

	public static class GoogleIAB
	{
		// Test switches: billing is there by default; a purchase pays only when a test sets testPurchasePays.
		public static bool testBillingSupported = true;
		public static bool testPurchasePays = false;
		// Every call, e.g. "init", "purchaseProduct jp.co.robot.puzzle8bit.000001".
		public static readonly List<string> Calls = new List<string>();

		public static void init(string publicKey)
		{
			Calls.Add("init");
			bool supported = testBillingSupported;
			Engine.Post(() =>
			{
				if (supported) GoogleIABManager.BillingSupported();
				else GoogleIABManager.BillingNotSupported("Billing not supported");
			});
		}

		public static void setAutoVerifySignatures(bool verify) { Calls.Add("setAutoVerifySignatures " + verify); }

		public static void unbindService() { Calls.Add("unbindService"); }

		public static void purchaseProduct(string sku)
		{
			Calls.Add("purchaseProduct " + sku);
			bool pays = testPurchasePays;
			Engine.Post(() =>
			{
				// No Play Store flow runs. Success depends only on testPurchasePays as it was at
				// the call, and a failure is always "unpaid" with code 1.
				if (!pays) { GoogleIABManager.PurchaseFailed("unpaid", 1); return; }
				GoogleIABManager.PurchaseSucceeded(new GooglePurchase { productId = sku });
			});
		}

		public static void consumeProduct(string sku)
		{
			Calls.Add("consumeProduct " + sku);
			// Consuming always succeeds here, even for a product that was never bought.
			Engine.Post(() => GoogleIABManager.ConsumeSucceeded(new GooglePurchase { productId = sku }));
		}
	}
}
