/*
 * Keeps two mini bombs going in two slots. Whenever a slot's bomb is not in "miniBombAnim",
 * showBomb moves a bomb to a random spot and plays it; after 36 launches the object destroys
 * itself.
 */
using UnityEngine;

public class defeatEffect : MonoBehaviour {
	
	public GameObject[] bombs;
	public Animator[] bombAnims;
	
	private int count;
	
	private int[] selectedNum = new int[2];
	
	// Use this for initialization
	void Start () {
		bombAnims = new Animator[3];
		for(int i = 0; i< 3;i++){
			GameObject bos = bombs[i].transform.FindChild("b").gameObject;
			bombAnims[i] = bos.GetComponent<Animator>();
		}
		selectedNum[0] = 1;
		selectedNum[1] = 1;
	}
	
	private void showBomb(int key){
		
		int hoge;
		int counter = 0;
		int[] selecters = new int[2];
		for(hoge = 0;hoge < 3;hoge++){
			if(hoge != selectedNum[0] && hoge != selectedNum[1]){
				selecters[counter] = hoge;
			}
		}
		// Each free index overwrites selecters[0], and the int Random.Range excludes its max, so
		// the highest index held by neither slot is used; from 1 and 1, slot 0 gets bomb 2.
		int key2 = UnityEngine.Random.Range(0,1);
		int numBomb = selecters[key2];
		
		Vector2 pos = bombs[numBomb].transform.position;
		
		// The int ranges give x from -1.0 to 0.9 and y from 2.9 to 4.1, in steps of 0.1.
		float posX = UnityEngine.Random.Range(-10,10);
		float posY = UnityEngine.Random.Range(29,42);
		
		pos.x =  posX/10;
		pos.y = posY/10;
		bombs[numBomb].transform.position = pos;
		
		
		selectedNum[key] = numBomb;
		
		bombAnims[numBomb].Play("miniBombAnim");
	}
	
	// Update is called once per frame
	void Update () {
		
		for(int key = 0; key < 2;key++){
			int num = selectedNum[key];
			if(!bombAnims[num].GetCurrentAnimatorStateInfo(0).IsName("miniBombAnim")){
				showBomb(key);
				count++;
			}
		}
		
		
		if(count >= 36){
			Destroy(gameObject);
		}
	}
}
