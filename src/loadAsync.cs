/*
 * Signs the player in to Parse without asking for credentials. On first launch it saves an empty
 * Accounts object and uses its ObjectId as the password, with "user:" plus that id as the user
 * name. It then registers that user and stores the values in PlayerPrefs; later launches log in
 * with the stored pair. Update waits while isLoading is set and drives these steps in order. Only
 * once logged in does it handle taps on the title buttons, nudging them on press and loading a
 * scene on release.
 */
using UnityEngine;
using System.Collections;
using Parse;

public class loadAsync : MonoBehaviour {
	private AsyncOperation async;
	/// <summary>
	/// Position of the last pressed button, saved so the release tween can return it there.
	/// </summary>
	private float iX;
	private float iY;
	public GameObject alert;
	private bool logedIn;
	private string userObjectId = string.Empty;
	private string keyObjectId = string.Empty;
	private string userName = string.Empty;
	private string userPass = string.Empty;
	/// <summary>
	/// Cleared only when a Parse call succeeds; after a failure it stays set and Update does
	/// nothing more while the alert shows.
	/// </summary>
	public bool isLoading = true;

	void createAccountId()
	{

		isLoading = true;

		ParseObject Accounts = new ParseObject ("Accounts");
	
		Accounts.SaveAsync().ContinueWith(t => 
		        {
			if (t.IsFaulted || t.IsCanceled) {
				// The save failed.
				print ("failed:Account");
				alert.SetActive(true);
			} else {
				isLoading = false;
				// The save succeeded.
				print ("success:Account");
				keyObjectId = Accounts.ObjectId;
				userPass = keyObjectId;
				userName = "user:" + userPass;
			}
		}
		                                      );

	}
	
	void Login (string name, string pass)
	{
		isLoading = true;
		
		ParseUser.LogInAsync(name, pass).ContinueWith(t =>
		       {
			if(t.IsFaulted || t.IsCanceled)
			{
				print ("failed:Register");
				alert.SetActive(true);
			}
			else
			{
				isLoading = false;
				print ("success:Register");
				logedIn = true;
				// The id comes from PlayerPrefs, written by an earlier successful Register.
				userObjectId = PlayerPrefs.GetString("userObjectId");
			}
		});
	}
	
	void Register(string name, string pass)
	{
		isLoading = true;

		ParseUser user = new ParseUser() {Username = name, Password = pass};

		user.SignUpAsync().ContinueWith(t => 
		        {
			if(t.IsFaulted || t.IsCanceled)
			{
				print ("failed:Login");
				alert.SetActive(true);
			}
			else
			{
				isLoading = false;
				print ("success:LogIn");
				logedIn = true;
				userObjectId = user.ObjectId;
				PlayerPrefs.SetString("userObjectId", userObjectId);
				PlayerPrefs.SetString("keyObjectId", keyObjectId);
				// With keyObjectId "abc", this stores pass "abc" and name "user:abc", matching
				// what createAccountId built.
				PlayerPrefs.SetString("userPass", keyObjectId);
				PlayerPrefs.SetString("userName", "user:" + userPass);
				PlayerPrefs.Save ();
			}
		});
	}

	void Start () {
		keyObjectId = PlayerPrefs.GetString ("keyObjectId");
		string tmpPass = PlayerPrefs.GetString ("userPass");
		// A stored password means an earlier registration finished, so this logs in directly.
		if (tmpPass.Length == 0) {
			if (keyObjectId.Length == 0) {
				createAccountId ();
			}
		} else {
			userName = PlayerPrefs.GetString ("userName");
			userPass = tmpPass;
			Login (userName, userPass);
		}
	}
	
	void Update () {
		if (isLoading) {
			return;
		}

		// After createAccountId succeeds, the next frame reaches the !logedIn branch and
		// registers.
		if (keyObjectId.Length == 0) {
			createAccountId ();
			return;
		}

		if(!logedIn)
		{
			if (userName.Length == 0) {
				userName = PlayerPrefs.GetString("userName");
			}

			if (userPass.Length == 0) {
				userPass = PlayerPrefs.GetString("userPass");
			}

			// The saved user name is written only by Register, so its absence selects
			// registration.
			if(PlayerPrefs.GetString ("userName").Length == 0)
			{
				Register (userName, userPass);
				return;
			}
			Login (userName, userPass);
			return;
		}

		if (Input.GetMouseButtonDown (0)) {
			Vector3 p = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			Collider2D col2d = Physics2D.OverlapPoint (p);
			if (col2d) {
				GameObject btn = col2d.transform.gameObject;
				Hashtable ht = new Hashtable();
				Vector3 pos = btn.transform.position;
				iX = pos.x;
				iY = pos.y;
				// A press shifts the button 0.06 right and down over 0.2 seconds to give it a
				// pressed look.
				ht.Add("x", iX + 0.06f);
				ht.Add("y", iY - 0.06f);
				ht.Add("time", 0.2f);
				iTween.MoveTo(btn, ht);
			}
		}else if(Input.GetMouseButtonUp(0)) {
			Vector3 p = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			Collider2D col2d = Physics2D.OverlapPoint (p);

			if (col2d) {
				GameObject btn = col2d.transform.gameObject;

				Hashtable ht = new Hashtable();
				ht.Add("x", iX);
				ht.Add("y", iY);
				ht.Add ("time", 0.2f);

				// The scene loads directly by tag; the return tween is still started.
				if (btn.tag == "toGame") {
					Application.LoadLevel("game");
				}else if(btn.tag == "toList"){
					Application.LoadLevel("enemyList");
				}else if(btn.tag == "toCharacters"){
					Application.LoadLevel("characters");
				}

				ht.Add("oncompleteparams", "Complete");
				ht.Add("oncompletetarget", btn);

				iTween.MoveTo(btn, ht);
				
				Debug.Log(btn.name);
			}
		}	
	}

	public void OnCompleteCallback(string message) {
		print (1);
		Application.LoadLevel ("game");
	}

	public void OnCompleteCallbackList(string message) {
		print (2);
		Application.LoadLevel ("enemyList");
	}

	public void OnCompleteCallbackCharacters(string message) {
		print (3);
		Application.LoadLevel ("characters");
	}
}
