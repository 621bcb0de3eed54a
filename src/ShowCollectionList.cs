/*
 * Slides the collection view in or out. Start measures the horizontal gap between the "positionX"
 * marker and the collection. Each click plays a tap sound, toggles the select menu and moves four
 * objects by that gap over 0.9 seconds, leftward in "hide" mode.
 */
using UnityEngine;
using System.Collections;
using MyUtils;

public class ShowCollectionList : MonoBehaviour {
    public GameObject collection;
    public GameObject selectMenu;
    public GameObject scrollView;
    public GameObject bar;
    public GameObject bg;
    public string mode;
    private GameObject scrollBar;
    private UIScrollView sv;
    private UIScrollBar sb;
    private float posX;
    private float moveX;
    private GameObject barPanel;
    private SoundController sc;

    void Start () {
        scrollBar = GameObject.Find("scrollBar");
        sv = scrollView.GetComponent<UIScrollView>();
        sb = scrollBar.GetComponent<UIScrollBar>();

        GameObject sObj = GameObject.Find("SoundController");
        sc = sObj.GetComponent<SoundController>();

        // scrollBar is reused here for the marker. sb was already taken from the real scroll bar
        // above, so this order must stay.
        scrollBar = GameObject.Find("positionX");
        posX = scrollBar.transform.position.x;
        moveX = posX - collection.transform.position.x;
        barPanel = GameObject.Find("barPanel");
    }
    
    private void moveObj(GameObject obj)
    {
        Hashtable tweenArgs = new Hashtable();
        // Example: a marker at x 2 and a collection at x -3 give moveX 5, so show moves +5 and
        // hide moves -5.
        if(mode == "hide"){
            tweenArgs.Add("x", moveX * -1);
        }else{
            tweenArgs.Add("x", moveX);
        }
        tweenArgs.Add("time", 0.9f);
        iTween.MoveBy(obj, tweenArgs);
    }

    void OnClick(){
        sc.playSe("tap");
        if(mode == "hide"){
            sv.SetDragAmount(0, 0, false);
            sb.scrollValue = 0;
            selectMenu.SetActive(true);
        }else{
            selectMenu.SetActive(false);
        }
        moveObj(collection);
        moveObj(scrollView);
        moveObj(barPanel);
        moveObj(bg);
    }
}
