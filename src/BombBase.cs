/*
 * Runs a timed bomb. Start creates a countdown label that follows the bomb on screen and, if none
 * exists yet, a shared background overlay, then loops a burning sound. Update lowers LastTime
 * about once a second and plays the countdown sound once at five seconds or less. At zero it
 * spawns the explosion and a UI effect, then destroys the bomb with its label and overlay.
 * OnDestroy stops the sound loop and removes any label or overlay still left.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BombBase : MonoBehaviour
{
    public GameObject currentDetonator;
    public Transform bombTime,bombBg,bombEffect;
    public int LastTime { get; set; }
    private float currentTime;
    private Text lb_time;
    private GameObject mainCamera,cvs_Main;
    private Transform _bombTime,_bombBg, go_CoinEffect;
    private Animator am_BombTime;
    private AudioClip bomb_burning,  bomb_countdown, bomb_explosion;
    private bool isPlayCountDown;

    private bool burning=true;
    // Use this for initialization
    void Start()
    {
        // Zero means no time was set before Start, so the configured BombTime is used.
        if (LastTime == 0)
        {
            LastTime = XmlConfigManager.Init._XmlConfig.Common.BombTime;
        }
        bomb_burning = Resources.Load<AudioClip>("Audios/bomb_burning");
        bomb_countdown = Resources.Load<AudioClip>("Audios/bomb_countdown");
        mainCamera = GameObject.Find("Main Camera");
        Vector3 tagPoint = mainCamera.GetComponent<Camera>().WorldToScreenPoint(transform.position);

        cvs_Main = GameObject.Find("cvs_Main");
        go_CoinEffect = cvs_Main.transform.Find("cvs_UI/go_CoinEffect");
        

        // VB.Init.BombBg holds the single overlay. Only the bomb that finds it null creates and
        // owns one. Bombs started before PlayBurning clears it after one second share that overlay
        // without owning it.
        if (VB.Init.BombBg == null)
        {
            _bombBg = Transform.Instantiate<Transform>(bombBg);
            _bombBg.transform.SetParent(cvs_Main.transform);
            RectTransform bgRect = _bombBg.GetComponent<RectTransform>();
            bgRect.offsetMin = new Vector2(0f, 0f);
            bgRect.offsetMax = new Vector2(0f, 0f);
            _bombBg.transform.localScale = Vector3.one;
            VB.Init.BombBg = _bombBg.gameObject;
            // Placed first among cvs_Main's children so it draws behind the rest of the canvas.
            _bombBg.SetAsFirstSibling();
        }

        _bombTime = Transform.Instantiate<Transform>(bombTime);
        _bombTime.SetParent(go_CoinEffect);
        // This is a screen point 60 pixels above the bomb, and Update recomputes it every frame.
        _bombTime.position = tagPoint + new Vector3(0, 60, 0);
        am_BombTime = _bombTime.GetComponent<Animator>();
        lb_time = _bombTime.Find("lb_BombTime").GetComponent<Text>();
        lb_time.text = LastTime.ToString();

        burning = true;
        StartCoroutine(PlayBurning());

    }

    IEnumerator PlayBurning()
    {
        yield return new WaitForSeconds(1);
        VB.Init.BombBg = null;
        while (burning)
        {
            AudioManager.Init.PlayOneShot(bomb_burning);
            yield return new WaitForSeconds(bomb_burning.length);
        }

    }

    // Update is called once per frame
    void Update()
    {
        Vector3 tagPoint = mainCamera.GetComponent<Camera>().WorldToScreenPoint(transform.position);
        _bombTime.position = tagPoint + new Vector3(0, 60, 0);
        currentTime += Time.deltaTime;
        // Example with LastTime 8: the label shows 7, 6, then 5 with the countdown sound, then 4
        // down to 1. The tick that reaches 0 explodes instead of showing a number.
        if (currentTime > 1)
        {
            currentTime = 0;
            LastTime -= 1;
            if (!isPlayCountDown&& LastTime <=5)
            {

                AudioManager.Init.PlayOneShot(bomb_countdown);
                isPlayCountDown = true;
            }
            if (LastTime > 0)
            {
                lb_time.text = LastTime.ToString();
                am_BombTime.SetTrigger("IsShake");
            }
            else
            {
                // The detonator is spawned before Destroy so it uses the bomb's current position;
                // Destroy only takes effect at the end of the frame.
                InitDetonator(tagPoint);
                Destroy(this.gameObject);

                Destroy(_bombTime.gameObject);
                _bombTime = null;
                // Only an owning bomb holds _bombBg, so the other bombs leave the shared overlay
                // alone.
                if (_bombBg != null)
                {
                    Destroy(_bombBg.gameObject);
                }
                _bombBg = null;
            }
        }

    }
    private void InitDetonator(Vector3 pos)
    {

        GameObject detonator = (GameObject)Transform.Instantiate(currentDetonator, transform.position, Quaternion.identity);
        Detonator script = detonator.GetComponent<Detonator>();
        // The explosion uses low detail and the configured BombSize. The UI effect is placed at
        // the bomb's screen point under go_CoinEffect.
        script.detail = 1;
        script.size = XmlConfigManager.Init._XmlConfig.Common.BombSize;

        Transform effect = Transform.Instantiate<Transform>(bombEffect);
        effect.SetParent(go_CoinEffect);
        effect.localScale = Vector3.one;
        effect.position = pos;

    }
    private void OnDestroy()
    {
        // Ends the burning loop after its current wait. This also covers cleanup when the bomb is
        // removed before it explodes.
        burning = false;
        if (_bombTime != null)
        {
            Destroy(_bombTime.gameObject);
        }
        _bombTime = null;
        if (_bombBg != null)
        {
            Destroy(_bombBg.gameObject);
        }
        _bombBg = null;

    }
}
