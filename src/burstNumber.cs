/*
 * Spawns a two-slot number popup from NumL2 sprites, throws it up and sideways with Rigidbody2D
 * forces, and destroys it after 200 frames.
 */
using UnityEngine;

public class burstNumber : MonoBehaviour {

    Rigidbody2D r;

    int num = 0;

    public int number;

    public GameObject n10;
    public GameObject n01;
    public GameObject plus;

    void Start () {
        Sprite[] splist = Resources.LoadAll<Sprite>("Prefabs/NumL2");

        SpriteRenderer s0 = n10.GetComponent<SpriteRenderer>();
        SpriteRenderer s1 = n01.GetComponent<SpriteRenderer>();

        string numString =  number.ToString();
        int numLength = numString.Length;
        // Three-digit numbers show the NumL2_9 sprite in both slots plus the plus sign. Two
        // digits, such as 47, use NumL2_4 and NumL2_7, and a 0 in the ones place keeps whatever
        // sprite n01 already has.
        if ( numLength == 3 )
        {
            Sprite sprite = System.Array.Find(splist, sp => sp.name.Equals("NumL2_9"));
            s0.sprite = sprite;

            Sprite sprite2 = System.Array.Find(splist, sp => sp.name.Equals("NumL2_9"));
            s1.sprite = sprite2;

            plus.SetActive(true);
        }
        else if ( numLength == 2 )
        {
            Sprite sprite = System.Array.Find(splist, sp => sp.name.Equals("NumL2_" + numString.Substring(0,1)) );

            s0.sprite = sprite;

            if (numString.Substring(1, 1) != "0")
            {
                Sprite sprite2 = System.Array.Find(splist, sp => sp.name.Equals("NumL2_" + numString.Substring(1, 1)));
                s1.sprite = sprite2;
            }
        }else
        {
            string s = numString.Substring(0, 1);
            // A single 0 maps to the NumL2_00 sprite name, and one-digit values hide the ones
            // slot.
            if (s == "0")
            {
                s = "00";

            }
            Sprite sprite = System.Array.Find(splist, sp => sp.name.Equals("NumL2_" + s));
            s0.sprite = sprite;

            n01.SetActive(false);
        }

        Vector2 pos = transform.position;

        r = gameObject.GetComponent<Rigidbody2D>();
        r.AddForce(Vector2.up * 500);

        int right = 1;

        // The sideways push aims toward x = -1.1, so a popup to the right of it is pushed left.
        if (pos.x > -1.1)
        {
            right = -1;
        }
        r.AddForce(Vector2.right * 130 *right);
    }

    void Update()
    {
        // Counts frames, not time, so the lifetime varies with frame rate.
        num++;
        if (num > 200)
        {
            Destroy(gameObject);
        }
    }
}
