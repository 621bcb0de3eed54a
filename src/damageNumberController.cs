/*
 * Shows a damage value as digit sprites. setDamage stores the number, position, colour and size,
 * and Update then spawns one digit every 10 frames from left to right. Each digit comes from the
 * damageNumberObj prefab with the NumS_ sprite for that character. About 60 frames after the last
 * digit, the digits and this object are destroyed.
 */
using UnityEngine;
using System;

public class damageNumberController : MonoBehaviour {

	private GameObject damageNumber;
	private Sprite[] NumS;
	private GameObject[] numbers;
	private int damage;
	private string damageString;
	private int len;
	private int count;
	private float startX;
	private int time;
	private float randX;
	private float randY;

	private int duration = 10;
	private Color color;
	private float scale;
	
	// Use this for initialization
	void Start () {
		damageNumber = Resources.Load ("Prefabs/damageNumberObj") as GameObject;
		NumS = Resources.LoadAll<Sprite>("Prefabs/NumS");
	}
	
	private void createDamageNumber(float x,string n,int i){
		
		GameObject numberObj = Instantiate(damageNumber,new Vector3(randX + x,randY,0),Quaternion.identity) as GameObject;
		
		
		SpriteRenderer num = numberObj.GetComponent<SpriteRenderer>();
		
		//色を変更する
		num.color = color;
		
		
		Sprite spirit = Array.Find<Sprite>(
			NumS,
			delegate(Sprite sprite)
			{
				return sprite.name.Equals("NumS_" + n.Substring(i,1));
			}
		);
		
		num.sprite = spirit;
		
		//スケールを変更する
		Vector3 vec;
		vec = numberObj.transform.localScale;
		vec.x = scale;
		vec.y = scale;
		numberObj.transform.localScale = vec;
		
		numbers[count] = numberObj;
		
	}
	
	/// <summary>
	/// Must be called before anything shows. Attacker 0 to 3 picks a colour, and any other value
	/// gives white.
	/// </summary>
	public void setDamage(int num,float x,float y,int attacker){
		
		this.damage = num;
		
		randX = x;
		randY = y;
		damageString = this.damage.ToString();
		len = damageString.Length;
		
		int lenHalf = len / 2;
		numbers = new GameObject[len];

		
		switch(attacker){
		case 0:
			color = new Color(1f,0.4f,0.6f);
			break;
		case 1:
			color = new Color(0.4f,0.8f,1f);
			break;
		case 2:
			color = new Color(1f,1f,0.5f);
			break;
		case 3:
			color = new Color(0.5f,1f,0.5f);
			break;
		
		default:
			color = new Color(1f,1f,1f);
			break;
		}
		
		// Size grows with damage: 2500 gives scale 1.25, and anything above 10000 gives 2.
		if(num < 1000){
			//1000未満
			scale = 1f;
			
		}else if(num > 10000){
			//10000より上
			scale = 2f;
			
		}else{
			//1000以上10000以下
			scale = 1f + ((float)num)/10000f;
		}
		
		// Digits sit 0.31 × scale apart. Three digits at scale 1 give startX -0.465, placing them
		// at -0.465, -0.155 and 0.155 from x; two digits sit at -0.31 and 0.
		if(len % 2 == 0){
			//偶数の場合
			startX =  - (0.31f * scale) * lenHalf;
			
		}else{
			//奇数の場合
			startX = - (0.31f * scale) * lenHalf - (0.155f * scale);
			
		}
		
	}
	// Update is called once per frame
	void Update () {
		// A damage of zero or below never starts the sequence. time resets with each digit, so
		// once count reaches len it climbs on to 60.
		if(damage > 0){
			time++;
			
			if(duration == time){
				if(count < len){
					time = 0;
					createDamageNumber(startX+(0.31f * scale)*count,damageString,count);
					count++;
				}
			}
			
			if(time >= 60){
				for(int i = 0; i < len;i++){
					Destroy(numbers[i]);
				}
				Destroy(gameObject);
			}
		}
	}
}
