/*
 * Plays looping background music and one-shot sound effects from a single persistent AudioSource,
 * following the music and sound switches in GameDataManager.GameData. Update polls every half
 * second of real time and reacts only when the music switch has changed since the last poll.
 * ChangeMusic, ChangePlay and ContinueMusic apply the switch at once through SetState(true).
 * currentMusicIndex stops the same track from restarting until ResetMusicIndex clears it.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour {

    public static AudioManager Init;

    public AudioClip au_Splash;
    public AudioClip au_Menu;
    public AudioClip au_Play;

    public AudioClip au_BtnClick;
    public AudioClip au_StartClick;

    int currentMusicIndex = -1;

    private bool isMusicOpen;
    private float delayTime;

    private AudioSource audioSource;

    void Awake()
    {
        if (Init == null)
        {
            DontDestroyOnLoad(gameObject);
            Init = this;
        }
        else if (Init != this)
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled time keeps the half-second poll running even while Time.timeScale is 0.
        delayTime += Time.unscaledDeltaTime;
        if(delayTime < 0.5f) { return; }
        delayTime = 0.0f;
        SetState(false);
    }

    void ChangeMusic(int index)
    {
        // Repeat calls with the current index do nothing; an index outside 0–2 changes no clip but
        // is still recorded.
        if (currentMusicIndex != index)
        {
            GetComponent<AudioSource>().loop = true;
            switch (index)
            {
                case 0:
                    audioSource.clip = au_Splash;
                    SetState(true);
                    break;
                case 1:
                    audioSource.clip = au_Menu;
                    SetState(true);
                    break;
                case 2:
                    audioSource.clip = au_Play;
                    SetState(true);
                    break;
                default:
                    break;
            }
            currentMusicIndex = index;
        }
    }

    public void PauseMusic()
    {
        audioSource.Pause();
    }

    public void ContinueMusic()
    {
        SetState(true);
    }

    private void SetState(bool isforce)
    {
        // Forced mode plays or pauses the current clip according to the music switch; nothing
        // happens while GameData is null.
        if(isforce)
        {
            if (GameDataManager.GameData != null)
            {
                if (GameDataManager.GameData.IsMusicOpen)
                {
                    audioSource.Play();
                }
                else
                {
                    audioSource.Pause();
                }
            }
        }
        else if (GameDataManager.GameData != null && isMusicOpen != GameDataManager.GameData.IsMusicOpen)
        {
            // Non-forced mode acts only when the switch differs from the cached isMusicOpen, which
            // starts false: switching on loads au_Play and plays it, and switching off clears the
            // clip.
            isMusicOpen = GameDataManager.GameData.IsMusicOpen;
            if (isMusicOpen)
            {
                audioSource.clip = au_Play;
                audioSource.Play();
            }
            else
            {
                audioSource.clip = null;
            }
        }
    }

    public void ResetMusicIndex()
    {
        // -1 matches no track index, so the next ChangeMusic call loads its clip whatever index it
        // gets.
        currentMusicIndex = -1;
    }

    public void ChangePlay(int index)
    {
        // The index argument is not read: au_Splash plays once without looping.
        audioSource.loop = false;
        audioSource.clip = au_Splash;
        SetState(true);
    }

    #region Audio Method
    public void PlayOneShot(AudioClip _clip)
    {
        // Requires GameDataManager.GameData to be set; effects are skipped while sound is off.
        if (GameDataManager.GameData.IsSoundOpen)
        {
            audioSource.PlayOneShot(_clip);
        }
    }

    public void PlayOneShot(string path)
    {
        if (GameDataManager.GameData.IsSoundOpen)
        {
            // Loads the clip from a Resources folder named Audios, so "Btn" becomes "Audios/Btn".
            PlayOneShot(Resources.Load<AudioClip>("Audios/" + path));
        }
    }

    public IEnumerator PlayShot(AudioClip _clip, int count)
    {
        int played = 0;
        // Plays the clip count times, waiting the clip's length between plays; a count of 0 or
        // less plays nothing.
        while (played < count)
        {
            PlayOneShot(_clip);
            yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(_clip.length));
            played += 1;
        }
    }

    public void PlayBtnClick()
    {
        PlayOneShot(au_BtnClick);
    }

    public void PlayStartClick()
    {
        PlayOneShot(au_StartClick);
    }
    #endregion

}
