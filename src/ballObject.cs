/*
 * Drives one puzzle panel: which colour sprite it shows, how it falls and lands, its landing
 * bounce and its count of same-coloured neighbours. When called, updateBall either steps a falling
 * panel down through fallPanel until it rests on the ground row or one row above bottomBall, or it
 * checks whether that support is gone and sets match3 from the neighbors list filled through
 * addNeighbor. Landing plays a bounce clip that hides the static sprite. updateBall then walks
 * boundState from 1 to 2 to 0 while watching the animator, and shows the sprite again once the
 * clip ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class ballObject : MonoBehaviour
{
    public int panelSize;
    public string color = "";
    public int id;
    public GameObject ball;

    public List<ballObject> neighbors = new List<ballObject>();
    public int touchEnableCnt = 0;

    public float positionY;
    public bool fall = false;

    public bool isGround = false;
    public ballObject bottomBall = null;
    private float bottomPositionY;

    public int xLine;

    public bool match3 = false;
    public GameObject noticeLight;
    public bool isNoticed = false;

    private GameSettings data;
    public float positionX;

    public GameObject[] images;

    private Transform[] imageSprites;

    private bool burst = false;

    private Animator bound;

    private Transform myTransform;

    private bool missFlg = false;

    /// <summary>
    /// 0 means idle, 1 bounce requested, 2 bounce clip entered; updateMatch repaints neighbors only
    /// at 0.
    /// </summary>
    public int boundState = 0;

    private bool isMiyaPanel = false;

    /// <summary>
    /// Clears per-round state for reuse; color, id, position and isMiyaPanel are kept. neighbors
    /// gets a fresh list, so the old list is left untouched.
    /// </summary>
    public void reset()
    {
        hideNotice();
        touchEnableCnt = 0;
        fall = false;
        isGround = false;
        bottomBall = null;
        match3 = false;
        neighbors = new List<ballObject>();
        burst = false;
        boundState = 0;
    }


    public void showNotice()
    {
        isNoticed = true;
        noticeLight.SetActive(true); 
    }
    public void hideNotice()
    {
        isNoticed = false;
        noticeLight.SetActive(false);
    }

    private GameObject getObject(string name)
    {
        GameObject a = GameObject.Find(name);

        return a;
    }

    public Vector3 getMyPosition()
    {
        return myTransform.position;
    }

    /// <summary>
    /// Needs an object named GameSettings; panelSize and the ground y are copied once here. The
    /// bound animator stays frozen at speed 0 until setBoundSetting starts a bounce.
    /// </summary>
    void Awake()
    {
        var so = GameObject.Find("GameSettings");
        data = so.GetComponent<GameSettings>();
        panelSize = data.panelSize;
        bottomPositionY = data.positionY;

        var b = transform.FindChild("bound").gameObject;
        bound = b.GetComponent<Animator>();
        bound.speed = 0;

        imageSprites = new Transform[images.Length];
        for(int i = 0; i < images.Length; i++)
        {
            imageSprites[i] = images[i].transform;
        }

        myTransform = transform;
    }

    public GameObject getParent()
    {
        return myTransform.parent.gameObject;
    }

    /// <summary>
    /// Shows only the sprite whose key matches the resolved key and hides the rest. "miss" becomes
    /// "g" plus the current color. Otherwise, while bursting, any color other than "005" shows
    /// color plus "s" whatever key was passed.
    /// </summary>
    public void setColor(string key)
    {
        string colorKey = key;
        if(key == "miss")
        {
            key = "g" + color;
        }
        else if (color != "005")
        {
            if(burst == true)
            {
                key = color + "s";
            }
        }

        // i from 1 to 5 gives "001"–"005", 6 to 10 gives "g001"–"g005", and 11 to 14 gives
        // "001s"–"004s"; for example i = 12 gives "002s".
        for (int i = 1; i < 15; i++)
        {
            string c = "";
            if (i > 10) {
                c = "00" + (i-10) + "s";
            }else if (i > 5)
            {
                c = "g00" + (i-5);
            }else
            {
                c = "00" + i;
            }

            if (c != key)
            {
                setRedererEnabled(c, false);
            }
            else
            {
                bound.Play("empty");
                setRedererEnabled(c, true);
            }
        }
    }

    public void setBoundToEmpty()
    {
        bound.Play("empty");
        isMiyaPanel = true;
        boundState = 0;
    }

    /// <summary>
    /// setColor runs before color is assigned, so a "miss" key resolves against the previous color.
    /// </summary>
    public void init(string key,int y,int panelId)
    {
        id = panelId;

        // 色の初期化
        setColor(key);
        this.color = key;

        bottomBall = null;
    }

    public void addNeighbor(ballObject b)
    {
        neighbors.Add(b);
    }

    public void removeNeighbor(ballObject b)
    {
        neighbors.Remove(b);
    }

    public void setX(float x)
    {
        Vector2 pos = myTransform.position;
        pos.x = x;
        myTransform.position = pos;
    }

    /// <summary>
    /// Maps a key to its imageSprites index: "001"–"005" parse to 0–4 (for example "003" gives 2),
    /// "g001"–"g005" map to 5–9 and "001s"–"004s" to 10–13. Any other key makes int.Parse throw
    /// FormatException.
    /// </summary>
    private void setRedererEnabled(string color,bool enable)
    {
        int num;
        switch (color)
        {
            case "g001":
                num = 5;
                break;
            case "g002":
                num = 6;
                break;
            case "g003":
                num = 7;
                break;
            case "g004":
                num = 8;
                break;
            case "g005":
                num = 9;
                break;
            case "001s":
                num = 10;
                break;
            case "002s":
                num = 11;
                break;
            case "003s":
                num = 12;
                break;
            case "004s":
                num = 13;
                break;
            default:
                num = int.Parse(color) - 1;
                break;
        }

        imageSprites[num].renderer.enabled = enable;
    }

    public bool getRedererEnabled()
    {
        int key = int.Parse(color) - 1;
        return imageSprites[key].renderer.enabled;
    }

    private void setBoundSetting()
    {
        // Skipped for panels marked by setBoundToEmpty. Otherwise it plays "f" plus color (plus
        // "s" when bursting), unfreezes the animator and hides the static sprite so only the clip
        // shows.
        if (!isMiyaPanel)
        {
            string num = color;

            string c = "";
            if (burst == true)
            {
                c = "f" + color + "s";
                num = color + "s";
            }
            else
            {
                c = "f" + color;
            }

            bound.speed = 1;
            bound.Play(c);
            boundState = 1;

            setRedererEnabled(num,false);
        }
    }

    public void fallPanel()
    {
        // Falls 19 units per second, capped at 0.6 per call. At 60 fps a step is about -0.32,
        // while a 0.05 s frame gives -0.95 and is clamped to -0.6.
        float v = -19 * Time.deltaTime;
        if (v < -0.6f)
        {
            v = -0.6f;
        }
        myTransform.Translate(0, v, 0);

        Vector3 pos = myTransform.position;

        // A panel that passes its landing height snaps back to it. The ground row is 0.9 above the
        // stored bottom y, and a stacked panel sits 0.9 above bottomBall.
        if (isGround)
        {
            float y = bottomPositionY + 0.9f;
            if (pos.y <= y)
            {
                fall = false;
                positionY = y;
                pos.y = y;

                if(touchEnableCnt == 0)
                {
                    setBoundSetting();
                }
            }
        }
        else if (bottomBall != null)
        {
            if (pos.y <= bottomBall.getY() + 0.9f)
            {
                fall = false;
                positionY = bottomBall.getY() + 0.9f;
                pos.y = bottomBall.getY() + 0.9f;

                if(touchEnableCnt == 0)
                {
                    setBoundSetting();
                }
            }
        }

        positionY = pos.y;
        myTransform.position = pos;
    }

    public void setPosition(int x, int y)
    {
        Vector2 pos = myTransform.position;

        // x and y go through integer division by panelSize, snapping to whole cells. With
        // panelSize 100 and x 250, 250 / 100 = 2, so x becomes (2 - 1) * 0.9 + 0.5 - 3.2 = -1.8.
        float calcX = (x / panelSize - 1) * 0.9f + 0.5f - 3.2f;
        float calcY = bottomPositionY + y / panelSize * 0.9f;

        this.positionX = calcX;
        this.positionY = calcY;

        pos.x = calcX;
        pos.y = calcY;

        myTransform.position = pos;
    }

    public float getY()
    {
        Vector2 pos = myTransform.position;
        return pos.y;
    }

    /// <summary>
    /// Takes the first two non-falling neighbors of another color, only while this panel is not
    /// bouncing, repaints both to this color and returns them. With fewer than two, nothing is
    /// repainted and the returned array of length cnt is left unfilled.
    /// </summary>
    public ballObject[] updateMatch()
    {
        ballObject[] fn = new ballObject[neighbors.Count];
        ballObject[] hn = new ballObject[2];
        int cnt = 0;

        for (int i = 0; i < neighbors.Count; i++)
        {
            if (neighbors[i].color != this.color && neighbors[i].fall == false && this.boundState == 0 )
            {
                fn[cnt] = neighbors[i];
                hn[cnt] = neighbors[i];

                cnt++;

                if(cnt == 2)
                {
                    break;
                }
            }
        }

        ballObject[] result = new ballObject[cnt];

        if (cnt < 2){
            return result;
        }

        for (int i = 0; i < cnt; i++)
        {
            hn[i].color = this.color;
            hn[i].setColor(this.color);

            result[i] = fn[i];
        }

        return result;
    }

    /* バースト開始 */
    public void setBurst()
    {
        if (color != "005")
        {
            burst = true;
            setColor(color);
        }
    }

    public bool getBurst()
    {
        return burst;
    }

    public void updateBall()
    {
        if (data.skip == true)
        {
            return;
        }

        if (fall)
        {
            fallPanel();
        }
        else
        {
            bool h = false;
            // Starts at 1 to count this panel itself, so two same-colored neighbors make 3 and set
            // match3.
            int cnt = 1;
            for (int i = 0; i < neighbors.Count; i++)
            {
                // The panel is still supported if bottomBall is a neighbor no more than 0.91 below
                // it. Resting panels sit 0.9 apart, which leaves 0.01 of slack.
                if (bottomBall != null && neighbors[i] == bottomBall)
                {
                    float dy = bottomBall.ball.transform.position.y - myTransform.position.y;
                    if (!(dy < -0.91f))
                    {
                        h = true;
                    }
                }

                if (color == neighbors[i].color)
                {
                    cnt++;
                }
            }

            if (!h && !isGround )
            {
                fall = true;
            }

            if (cnt >= 3)
            {
                match3 = true;
            }
            else
            {
                match3 = false;
            }
        }

        string b = "f" + color;
        if (burst)
        {
            b += "s";
        }

        if( boundState == 1)
        {
            if (bound.GetCurrentAnimatorStateInfo(0).IsName(b))
            {
                boundState = 2;
            }
        }
        else if ( boundState == 2)
        {
            // At state 2, the sprite returns once the animator has left the bounce clip, and
            // boundState drops to 0 when the animator reaches empty.
            if (!bound.GetCurrentAnimatorStateInfo(0).IsName(b))
            {
                if (touchEnableCnt == 0)
                {
                    if (burst)
                    {
                        setRedererEnabled(color + "s",true);

                    }
                    else
                    {
                        setRedererEnabled(color, true);
                    }
                }
            }
            if(bound.GetCurrentAnimatorStateInfo(0).IsName("empty"))
            {
                boundState = 0;
            }
        }
    }
}
