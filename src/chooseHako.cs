/*
 * A single prize box. At start it looks up its prize in data.prizes by num and shows the opened
 * image if that prize is owned; a click on an unowned box grants it and shows getItem and the next
 * button.
 */
using UnityEngine;

public class chooseHako : MonoBehaviour {
	
	public int num;
	private GameSettings data;
	public GameObject getItem;
	private int itemId;
	private int charaId;
	public GameObject opendImage;
	public bool opend;
	public GameObject nextBtn;
	
	private void Start () {
		GameObject settings = GameObject.Find("GameSettings");
		data = settings.GetComponent<GameSettings>();
		itemId = data.prizes[num];
		charaId = itemId % 4;
		float tmp = (float)itemId / (float)4;
		// The item index is id / 4 rounded down, as in checkTakarabako: id 5 is character 1, item 1.
		if( data.checkCharaItem(charaId,(int)Mathf.Floor(tmp)) == 1 ){
			opend = true;
			opendImage.SetActive(true);
		}
	}
	
	private void OnMouseDown () {
		if(opend){
			return;
		}
		
		getItem.SetActive(true);
		float tmp = (float)itemId / (float)4;
		data.setCharaItem(charaId,(int)Mathf.Floor(tmp));
		// The granted id and the flag are left on the shared GameSettings for other code to read.
		data.itemId = itemId;
		data.getItemFlag = true;
		nextBtn.SetActive(true);

	}

}
