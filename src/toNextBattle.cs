/*
 * At start, if GameSettings says an item was gained, shows that item's sprite on the prize object;
 * releasing the mouse over this object loads the game scene.
 */
using UnityEngine;

public class toNextBattle : MonoBehaviour {
	public GameObject prise;
	public GameObject nextBtn;

	void Start () {

		GameObject gsObject=GameObject.Find("GameSettings");
		GameSettings gs= gsObject.GetComponent<GameSettings> ();
		int itemId=gs.itemId;

		//ゲットするか判定
		if( gs.getItemFlag ){

			//フィギュアをセット
			Sprite[] itemSprites = Resources.LoadAll<Sprite>("Prefabs/tresuares");
			// Matches by name, so itemId 3 looks for item_image3; with no match the sprite is set
			// to null.
			Sprite item = System.Array.Find<Sprite>  ( itemSprites, 
			                                           delegate(Sprite sprite) {return sprite.name.Equals("item_image"+itemId.ToString());} );
			SpriteRenderer sr=prise.GetComponent<SpriteRenderer>();
			sr.sprite=item;

		}

	}

	void OnMouseUp () {
		Application.LoadLevel("game");
	}

}
