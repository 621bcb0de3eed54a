/*
 * Pairs two App Store product ids with the gem counts they grant (5 and 12). Awake passes the ids
 * to the StoreKitGUIManager on the same object, and getGemApple looks up a count by id.
 */
using UnityEngine;

public class PurchaseData : MonoBehaviour {
	private AppleProducts  appleProducts;

	void Awake () {
		appleProducts = new AppleProducts();
		appleProducts.products = new AppleProduct[2];
		AppleProduct product;

		product = new AppleProduct();
		product.ObjectID = "jp.co.robot.8bitPuzzle.0001";
		product.Number = 5;
		appleProducts.products[0] = product;

		product = new AppleProduct();
		product.ObjectID = "jp.co.robot.8bitPuzzle.00002";
		product.Number = 12;
		appleProducts.products[1] = product;

		StoreKitGUIManager sk = gameObject.GetComponent<StoreKitGUIManager>();
		sk.productIdentifiers = new string[]{
			appleProducts.products[0].ObjectID,
            appleProducts.products[1].ObjectID
        };
	}
	
	public int getGemApple(string objectId){
		int ii;
		// An id that matches no product returns 0.
		int gem = 0;
		for (ii=0; ii<appleProducts.products.Length; ii++){
			if (appleProducts.products[ii].ObjectID == objectId){
				gem = appleProducts.products[ii].Number;
			}
		}
		return gem;
	}
}
