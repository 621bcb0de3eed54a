/*
 * Starts Google Play billing with the app's public key and routes taps by the tapped object's tag.
 * "shop" proceeds only when the listener reports billing status "ok", and "buy1" to "buy5" each
 * show the loading state and start the purchase of one product. Any other tag does nothing, and
 * the billing service is unbound on quit.
 */
using UnityEngine;
using Prime31;

public class PuzzleIABUIManager : MonoBehaviourGUI
{
	public bool openFlg;
	public GameObject GUI;
	public GoogleIABEventListener listener;

	// Use this for initialization
	void Start () {
		string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
		GoogleIAB.init(base64EncodedPublicKey);
		// tap reads this listener, so tap must not run before Start.
		listener = GUI.GetComponent<GoogleIABEventListener>();
	}
	
	public void tap(GameObject piece){
		print (piece.tag + "!!!!!");
		switch(piece.tag){
		case "shop":
			if (listener.checkBillingStatus != "ok"){
				return;
			}
			GoogleIAB.setAutoVerifySignatures (true);
			break;
			
		case "buy1":
			listener.setLoading(true);
			GoogleIAB.purchaseProduct("jp.co.robot.puzzle8bit.000001");
			break;
			
		case "buy2":
			listener.setLoading(true);
			GoogleIAB.purchaseProduct("jp.co.robot.puzzle8bit.000002");
			break;
			
		case "buy3":
			listener.setLoading(true);
			GoogleIAB.purchaseProduct("jp.co.robot.puzzle8bit.000003");
			break;
			
		case "buy4":
			listener.setLoading(true);
			GoogleIAB.purchaseProduct("jp.co.robot.puzzle8bit.000004");
			break;
			
		case "buy5":
			listener.setLoading(true);
			GoogleIAB.purchaseProduct("jp.co.robot.puzzle8bit.000005");
			break;
		
		default:
			break;
		}
	}
	
	void OnApplicationQuit()
	{
		GoogleIAB.unbindService();
	}
	
}
