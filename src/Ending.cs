/*
 * Plays the win ending as a timed state machine. Awake makes sure a SoundController object exists,
 * creating it from a prefab if needed, and starts the win BGM. Update then adds the frame time to
 * stepTimer and runs one stateN method per frame. Each state waits on the timer or on the current
 * state name of an Animator. It then starts the next animations or shows and hides objects, and
 * sets state to hand over to the next step. The steps are: hold the win poses, flash white, fade
 * out, nakami lands, the characters fight, nakami leaves, the win poses return with the credits,
 * and finally the scene waits for clicks.
 */
using UnityEngine;

public class Ending : MonoBehaviour {
  GameObject mainThema;
  SoundController sc;

  public GameObject white;
  Animator whiteAnim;

  public GameObject[] characters;
  public GameObject[] charactersWin;
  Animator[] characterAnims;
  Animator[] characterAnimsWin;

  public GameObject monster;
  Animator monsterAnim;

  public GameObject nakami;
  public GameObject nakamiObj;
  Animator nakamiAnim;
  public GameObject ase;
  public GameObject black;
  SpriteRenderer sp;
  public GameObject credit;
  public GameObject robot;

  BgmController bgm;

  int state;
  float stepTimer;
  int state1Counter;

  void Awake() {
    mainThema = GameObject.Find("SoundController");
    // An existing SoundController from an earlier scene is reused. Only when none is found is one
    // created from the Resources prefab and kept across scene loads.
    if(mainThema == null) {
      GameObject p = (GameObject)Resources.Load("Prefabs/SoundController");
      mainThema = (GameObject)Instantiate(p, new Vector3(0.0f, 0.0f, -10.0f), Quaternion.identity);
      // Instantiate adds "(Clone)" to the name, so it is renamed to match the Find lookup above;
      // later scenes then find this copy instead of creating another.
      mainThema.name = "SoundController";
      DontDestroyOnLoad(mainThema);
    }
    sc = mainThema.GetComponent<SoundController>();
    bgm = sc.bgmController;
    bgm.setBgm("winBgm");
    bgm.playBgm();

    // Exactly four entries are read from each inspector array. The scene starts with the win poses
    // shown and the fighting sprites hidden.
    characterAnims = new Animator[4];
    characterAnimsWin = new Animator[4];
    for(int i = 0; i < 4; i ++) {
      characterAnims[i] = characters[i].GetComponent<Animator>();
      characters[i].SetActive(false);

      characterAnimsWin[i] = charactersWin[i].GetComponent<Animator>();
      charactersWin[i].SetActive(true);
    }

    whiteAnim = white.GetComponent<Animator>();
    monsterAnim = monster.GetComponent<Animator>();
    nakamiAnim = nakami.GetComponent<Animator>();
  }

  // Update is called once per frame
  void Update() {
    // stepTimer keeps running across states. Time thresholds count from the last point where a
    // state reset it.
    stepTimer += Time.deltaTime;
    switch(state) {
      case 0:
        state0();
        break;
      case 1:
        state1();
        break;
      case 2:
        state2();
        break;
      case 3:
        state3();
        break;
      case 4:
        state4();
        break;
      case 5:
        state5();
        break;
      case 6:
        state6();
        break;
      case 7:
        state7();
        break;
      case 8:
        state8();
        break;
    }
  }

  void state0() {
    //white
    if(stepTimer > 2.0f) {
      state = 1;
      stepTimer = 0.0f;

      for(int i = 0; i < 4; i ++) {
        characters[i].SetActive(true);
        charactersWin[i].SetActive(false);
        monsterAnim.Play("020_clear");
        nakamiAnim.Play("020_clear");
      }
    }
  }

  void state1() {
    //white
    if(stepTimer > 0.1f) {
      if(white.activeSelf) {
        white.SetActive(false);
      } else {
        white.SetActive(true);
      }
      stepTimer = 0.0f;

      state1Counter ++;
    }
    if(state1Counter == 10) {
      state = 2;
      white.SetActive(true);
    }
  }

  void state2() {
    // state2 lasts a single frame: it starts the fade, switches the monster to its none state and
    // resets the timer for state3.
    whiteAnim.Play("endingWhiteFadeOut");
    state = 3;
    monsterAnim.Play("020_none");
    stepTimer = 0.0f;
  }

  void state3() {
    // Once nakami is still in its clear state and more than 1 s has passed since state2, its
    // landing animation starts. Separately, state3 ends as soon as the white Animator has left the
    // fade state.
    if(nakamiAnim.GetCurrentAnimatorStateInfo(0).IsName("020_clear") && stepTimer > 1.0f) {
      nakamiAnim.Play("020_nakami_chakuchi");
    }
    if(!whiteAnim.GetCurrentAnimatorStateInfo(0).IsName("endingWhiteFadeOut")) {
      state = 4;
    }
  }

  void state4() {
    // This class never plays the stop state itself, so the step waits until the nakami Animator
    // gets there.
    if(nakamiAnim.GetCurrentAnimatorStateInfo(0).IsName("020_nakami_stop")) {
      state = 5;
      stepTimer = 0.0f;

      for(int i = 0; i < 4; i ++) {
        characterAnims[i].Play("fight");
      }
    }
  }

  void state5() {
    if(stepTimer > 1.0f) {
      ase.SetActive(true);
      nakamiAnim.Play("020_nakami_kyorokyoro");
      state = 6;
      stepTimer = 0.0f;
    }
  }

  void state6() {
    // The byebye and jump states are also never played here; the script only reacts when nakami's
    // Animator is in them.
    if(nakamiAnim.GetCurrentAnimatorStateInfo(0).IsName("020_nakami_byebye")) {
      ase.SetActive(false);
    }
    // From 4.7 s after the look-around started, while in the jump state, nakamiObj drops 0.1 units
    // every frame. Once its y goes below -3.0, the fighting sprites swap back to the win poses.
    if(nakamiAnim.GetCurrentAnimatorStateInfo(0).IsName("020_nakami_jump") && stepTimer > 4.7f) {
      Vector3 nakamiPosition = nakamiObj.transform.position;
      nakamiPosition.y -= 0.1f;
      nakamiObj.transform.position = nakamiPosition;
      if(nakamiPosition.y < -3.0f) {
        state = 7;
        stepTimer = 0.0f;

        for(int i = 0; i < 4; i ++) {
          characters[i].SetActive(false);
          charactersWin[i].SetActive(true);
        }
      }
    }
  }

  void state7() {
    if(stepTimer > 2.0f) {
      credit.SetActive(true);
      stepTimer = 0.0f;
      state = 8;
    }
  }

  void state8() {
    // A click is hit-tested with a 2D point overlap at its world position. The credit object is
    // replaced by robot; an object tagged title loads the title scene.
    if(Input.GetMouseButtonDown(0)) {
      Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      Collider2D collition2d = Physics2D.OverlapPoint(mousePosition);
      if(collition2d) {
        GameObject clickObject = collition2d.transform.gameObject;
        if(clickObject.tag == "credit") {
          credit.SetActive(false);
          robot.SetActive(true);
        } else if(clickObject.tag == "title") {
          Application.LoadLevel("title");
        }
      }
    }
  }
}
