/*
 * Plays sound effects by name: play maps a string to a clip assigned in the inspector and fires it
 * with PlayOneShot on the first AudioSource. A few names instead put a clip on a second
 * AudioSource and start it, and stop halts only that source. Awake must run before play, since it
 * picks both sources, reads the mute setting and fetches the BgmController.
 */
using UnityEngine;

public class bakuhaSE : MonoBehaviour {

    public AudioClip puzzleTap;
    public AudioClip missTap;
    public AudioClip burstTap;
    public AudioClip fullCharge;
    public AudioClip puzzleHit;
    public AudioClip defeat;
    public AudioClip skillActive;
    public AudioClip win;
    public AudioClip openTresure;
    public AudioClip dispTresure;
    public AudioClip shakin;
    public AudioClip commonTap;
    public AudioClip commonClick;
    public AudioClip yatta;
    public AudioClip tap;
    public AudioClip click;

    /// <summary>
    /// Indexed by the numeric suffix of names such as "attackVoice2". play reads up to four attack
    /// and skill voices, five attack and skill sounds and eight puzzleTaps, so shorter arrays throw
    /// IndexOutOfRangeException for the higher names.
    /// </summary>
    public AudioClip[] attackVoices;
    public AudioClip[] skillVoices;
    public AudioClip[] skillSounds;

    public AudioClip hit;
    public AudioClip smash;
    public AudioClip biribiri;
    public AudioClip[] attackSounds;

    private AudioSource[] audioSources;

    private AudioSource audioSource;
    private AudioSource audioSourceLoop;

    private BgmController bgm;

    public AudioClip[] puzzleTaps;
    public AudioClip winBGM;
    public AudioClip bogan;

    /// <summary>
    /// A value of 1 silences every call to play, including the loop starts. It is read from the
    /// SEMute preference only in Awake.
    /// </summary>
    public int mute;


    void Awake()
    {
        // The first AudioSource on this object plays one-shots. A second one, if present, is the
        // loop source used by skillSound2, winBGM and stop.
        audioSources = gameObject.GetComponents<AudioSource>() as AudioSource[];
        if(audioSources.Length > 1 && audioSources[1] != null)
        {
            audioSource = audioSources[0];
            audioSourceLoop = audioSources[1];
        }
        else
        {
            audioSource = audioSources[0];
        }
        mute = PlayerPrefs.GetInt("SEMute");

        // Needs a SoundController object in the scene to reach the BgmController that "win" stops.
        var so = GameObject.Find("SoundController");
        var sc = so.GetComponent<SoundController>();
        bgm = sc.bgmController;
    }

    public void play(string name)
    {
        if(mute == 1)
        {
            return;
        }

        // Unrecognized names keep this default and play the tap clip.
        AudioClip a = tap;
        switch(name){
            case "bogan":
                a = bogan;
                break;
            case"puzzleTap":
                a = puzzleTap;
                break;
            case"puzzleTap1":
                a = puzzleTaps[0];
                break;
            case"puzzleTap2":
                a = puzzleTaps[1];
                break;
            case"puzzleTap3":
                a = puzzleTaps[2];
                break;
            case"puzzleTap4":
                a = puzzleTaps[3];
                break;
            case"puzzleTap5":
                a = puzzleTaps[4];
                break;
            case"puzzleTap6":
                a = puzzleTaps[5];
                break;
            case"puzzleTap7":
                a = puzzleTaps[6];
                break;
            case"puzzleTap8":
                a = puzzleTaps[7];
                break;
            case"biribiri":
                a = biribiri;
                break;
            case"shakin":
                a = shakin;
                break;
            case"missTap":
                a = missTap;
                break;
            case"burstTap":
                a = burstTap;
                break;
            case"fullCharge":
                a = fullCharge;
                break;
            case"skillActive":
                a = skillActive;
                break;
            case"win":
                a = win;
                // Also stops the background music before the win clip plays.
                bgm.StopBgm();
                break;
            case"defeat":
                a = defeat;
                break;
            case"openTresure":
                a = openTresure;
                break;
            case"dispTresure":
                a = dispTresure;
                break;
            case"yatta":
                a = yatta;
                break;
            case "attackVoice0":
                a = attackVoices[0];
                break;
            case "attackVoice1":
                a = attackVoices[1];
                break;
            case "attackVoice2":
                a = attackVoices[2];
                break;
            case "attackVoice3":
                a = attackVoices[3];
                break;
            case "attackSound0":
                a = attackSounds[0];
                break;
            case "attackSound1":
                a = attackSounds[1];
                break;
            case "attackSound2":
                a = attackSounds[2];
                break;
            case "attackSound3":
                a = attackSounds[3];
                break;
            case "attackSound4":
                a = attackSounds[4];
                break;
            case "skillVoice0":
                a = skillVoices[0];
                break;
            case "skillVoice1":
                a = skillVoices[1];
                break;
            case "skillVoice2":
                a = skillVoices[2];
                break;
            case "skillVoice3":
                a = skillVoices[3];
                break;
            case "skillSound0":
                a = skillSounds[2];
                break;
            case "skillSound1":
                a = skillSounds[1];
                break;
            case "skillSound2":
                // Puts skillSounds[0] on the loop source and returns, so this name plays no
                // one-shot. The clip runs there until stop is called or another loop clip replaces
                // it.
                audioSourceLoop.clip = skillSounds[0];
                audioSourceLoop.Play();
                return;
            case "skillSound3":
                a = skillSounds[3];
                break;
            case "skillSound4":
                a = skillSounds[4];
                break;
            case "hit":
                a = hit;
                break;
            case "smash":
                a = smash;
                break;
            case "tap":
                a = tap;
                break;
            case "commonTap":
                a = commonTap;
                break;
            case "commonClick":
                a = commonClick;
                break;
            case "winBGM":
                audioSourceLoop.clip = winBGM;
                audioSourceLoop.Play();
                break;


        }

        // PlayOneShot layers the clip over sounds already playing on this source instead of
        // replacing them.
        audioSource.PlayOneShot(a);
    }

    /// <summary>
    /// Stops only the loop source; one-shots already playing finish.
    /// </summary>
    public void stop()
    {
        audioSourceLoop.Stop();
    }
}
