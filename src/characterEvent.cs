/*
 * Handles a character-select icon. Selecting it hides the four portrait images and shows its own,
 * hides the previously selected character and shows that character's icon again. It then shows
 * this character at the shadow's x with a fall animation and records it as current in the shared
 * Characters controller. The speech bubble is hidden on selection and reappears once Update has
 * counted controller.number down from 100 to zero.
 */
using UnityEngine;

public class characterEvent : MonoBehaviour {

    public GameObject self;
    public GameObject animObject;
    public GameObject character;
    public GameObject ControllerObject;
    public GameObject Image;
    private Characters controller;

    private Animator anim;
    private Animator charaAnim;
    private bool fukidashiFlg = true;

    public float x;
    public float y;

    private bool initFlg = false;

    private SoundController se;

    private float shadowX;

    private GameObject[] Images;

    public GameObject profileBord;

    // Use this for initialization
    void Start()
    {
        Vector2 pos = character.transform.position;
        x = pos.x;
        y = pos.y;

        anim = animObject.GetComponent<Animator>();

        charaAnim = character.GetComponent<Animator>();
        controller = ControllerObject.GetComponent<Characters>();

        var shadow = GameObject.Find("baseShadow");
        Vector3 spos = shadow.transform.position;
        shadowX = spos.x;

        var f = GameObject.Find("charaImageSet");
        Images = new GameObject[4];
        Images[0] = f.transform.FindChild("rima").gameObject;
        Images[1] = f.transform.FindChild("zumi").gameObject;
        Images[2] = f.transform.FindChild("miya").gameObject;
        Images[3] = f.transform.FindChild("yuu").gameObject;

        var so = GameObject.Find("SoundController");
        se = so.GetComponent<SoundController>();
    }

    // Update is called once per frame
    void Update()
    {
        // The icon whose character is named rimaAnim selects itself once, on its first Update.
        if (character.name == "rimaAnim" && initFlg == false)
        {
            initFlg = true;
            changeCharacter();
        }

        // Every active instance of this component decrements the same shared counter, so several
        // of them shorten the 100-frame wait.
        if (controller.number > 0)
        {
            controller.number--;
            if (controller.number == 0)
            {
                controller.fukidashi.SetActive(true);
            }
        }
    }

    void changeCharacter(){
        for(int i=0;i<4;i++)
        {
            Images[i].SetActive(false);
        }

        Image.SetActive(true);

        controller.number = 100;
        controller.fukidashi.SetActive(false);

        // beforeCharacter is null until the first selection, so the first call has nothing to
        // hide.
        if (controller.beforeCharacter != null)
        {
            controller.beforeCharacter.SetActive(false);
            controller.beforeIcon.SetActive(true);
        }

        fukidashiFlg = false;
        character.SetActive(true);

        controller.beforeCharacter = character;
        controller.beforeIcon = self;

        Vector3 pos = character.transform.position;
        pos.y = 0.2f;
        pos.x = shadowX;
        character.transform.position = pos;

        anim.Play(self.name);
        controller.selected = self.name;
        charaAnim.Play("fall");

        self.SetActive(false);

        controller.setName();
    }

    void OnClick(){
        // Clicks are ignored while the profile board is open.
        if( !profileBord.activeSelf)
        {
            se.playSe("tap");

            changeCharacter();
        }
    }
}
