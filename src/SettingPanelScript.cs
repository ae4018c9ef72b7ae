/*
 * Drives a slide-out settings panel through one OnClick(index) handler, which opens and closes the
 * panel and handles its toggles and sub-pages. Opening tweens the gear button and the bg panel in,
 * turns on a full-screen click mask and registers a back-key handler. Closing tweens both back to
 * the positions recorded at opening, and only when that tween completes does it hide bg, drop the
 * mask and rescind the handler. While the panel is open, Update closes it after ten seconds
 * without a held mouse button.
 */
using DG.Tweening;
using Language;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingPanelScript : MonoBehaviour
{
    public static SettingPanelScript Instance;

    private Transform bg;
    private Transform gear;
    private Transform setting;

    private Button btn_mask;
    private Button btn_music;
    private Button btn_sound;
    private Button btn_notice;

    /// <summary>
    /// True only while the panel is open; it gates the idle auto-close in Update.
    /// </summary>
    private bool checkTime;

    public Image CountryIcon;

    private Transform cvs_Main;

    public GameObject Help;

    public GameObject selectLanguagePanel;
    private Image im_mask;
    private Text lb_version;

    /// <summary>
    /// Realtime of the opening or of the last press, compared with Time.realtimeSinceStartup so the
    /// timeout still runs when Time.timeScale is zero.
    /// </summary>
    private float openTime = 1f;
    /// <summary>
    /// Resting x of bg and of the setting button, re-read on each opening so that closing returns
    /// both to where they started.
    /// </summary>
    private float posx;
    private float settingposx;

    public RateScript Rate;

    /// <summary>
    /// Key returned by BackKeyManager when the open panel registers, used later to rescind it.
    /// </summary>
    private string Scenekey;

    public Sprite sp_music;
    public Sprite sp_music_on;

    public Sprite sp_sound;
    public Sprite sp_sound_on;

    public Sprite sp_notice;
    public Sprite sp_notice_on;

    public Button btn_resume;

    public Button btn_privacy;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        cvs_Main = transform.parent;
        bg = transform.Find("bg");
        bg.gameObject.SetActive(false);
        posx = bg.position.x;
        btn_mask = GetComponent<Button>();
        btn_mask.interactable = false;
        im_mask = GetComponent<Image>();
        im_mask.enabled = false;
        setting = transform.Find("btn_setting");
        gear = setting.Find("gear");
        settingposx = setting.position.x;

        btn_music = bg.Find("btn_music").GetComponent<Button>();
        GameHelper.Init.SetToggleButton(btn_music, sp_music, null, sp_music_on, null, GameDataManager.GameData.IsMusicOpen);

        btn_sound = bg.Find("btn_sound").GetComponent<Button>();
        GameHelper.Init.SetToggleButton(btn_sound, sp_sound, null, sp_sound_on, null, GameDataManager.GameData.IsSoundOpen);

        btn_notice = bg.Find("btn_notice").GetComponent<Button>();
        GameHelper.Init.SetToggleButton(btn_notice, sp_notice, null, sp_notice_on, null, GameDataManager.GameData.IsNoticeOpen);


        lb_version = bg.Find("lb_version").GetComponent<Text>();
        lb_version.text = "version: " + VB.Init.VersionName;
        Refresh();

        btn_privacy.gameObject.SetActive(false);
    }

    public void Refresh()
    {
        // An empty saved language falls back to the current one and is written back before its
        // name picks the flag sprite under Textures/Setting.
        if (string.IsNullOrEmpty(GameDataManager.GameData.Language)) GameDataManager.GameData.Language = CurrentLanguage.Language;

        CountryIcon.sprite = Resources.Load<Sprite>("Textures/Setting/" + GameDataManager.GameData.Language);
    }

    private bool BackKeyPressed(string key)
    {
        // The handler is registered on opening and rescinded only when the close tween finishes,
        // so while it exists bg is active and case 1 takes the closing branch.
        OnClick(1);
        return false;
    }

    private void Update()
    {
        if (checkTime)
        {
            // Holding any press pushes the deadline back; for example, opened at 100 s and last
            // touched at 104 s, the panel closes once realtime passes 114 s.
            if (Input.GetMouseButton(0)) openTime = Time.realtimeSinceStartup;

            if (Time.realtimeSinceStartup - openTime > 10)
            {
                // Closing clears checkTime at once, so this fires a single time.
                OnClick(1);
            }
        }
    }

    public void OnClick(int index)
    {
        AudioManager.Init.PlayBtnClick();
        switch (index)
        {
            //设置
            case 1:
                if (!bg.gameObject.activeSelf)
                {
                    // Example: with bg resting at x = -200, bg slides to x = 200 and the setting
                    // button to 370. SetUpdate(true) runs these tweens on unscaled time, so they
                    // still play while the game is paused.
                    posx = bg.position.x;
                    settingposx = setting.position.x;
                    //打开设置面板
                    setting.DOMoveX(Mathf.Abs(posx) * 2 - 30, 0.35f).SetEase(Ease.OutExpo).SetUpdate(true);
                    gear.DOLocalRotate(new Vector3(0, 0, -360), 0.4f, RotateMode.LocalAxisAdd).SetUpdate(true);
                    bg.gameObject.SetActive(true);
                    bg.DOMoveX(Mathf.Abs(posx), 0.4f).SetEase(Ease.OutExpo).SetUpdate(true);
                    btn_mask.interactable = true;
                    im_mask.enabled = true;
                    // Drawn last so the panel and its mask sit above sibling UI while open;
                    // closing sends it back to first.
                    transform.SetAsLastSibling();

                    checkTime = true;
                    openTime = Time.realtimeSinceStartup;

                    Scenekey = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed);
                }
                else
                {
                    // Closing also hides the language picker that case 10 opens.
                    selectLanguagePanel.SetActive(false);
                    //关闭设置面板
                    setting.DOMoveX(settingposx, 0.6f).SetEase(Ease.OutExpo).SetUpdate(true);
                    gear.DOLocalRotate(new Vector3(0, 0, 360), 0.4f, RotateMode.LocalAxisAdd).SetUpdate(true);
                    checkTime = false;
                    // bg stays active until this tween completes, so another case 1 call in that
                    // window takes this closing branch again.
                    bg.DOMoveX(posx, 0.4f).SetEase(Ease.OutExpo).SetUpdate(true).OnComplete(() =>
                    {
                        transform.SetAsFirstSibling();
                        bg.gameObject.SetActive(false);
                        btn_mask.interactable = false;
                        im_mask.enabled = false;
                        BackKeyManager.Init.RescindDelegate(Scenekey);
                    });
                }

                break;
            //点击声音
            case 2:
                // Cases 2 to 4 flip the saved flag, then redraw the button from the new value.
                GameDataManager.GameData.IsSoundOpen = !GameDataManager.GameData.IsSoundOpen;
                GameHelper.Init.SetToggleButton(btn_sound, sp_sound, null, sp_sound_on, null, GameDataManager.GameData.IsSoundOpen);
                break;
            //点击音乐
            case 3:
                GameDataManager.GameData.IsMusicOpen = !GameDataManager.GameData.IsMusicOpen;
                GameHelper.Init.SetToggleButton(btn_music, sp_music, null, sp_music_on, null, GameDataManager.GameData.IsMusicOpen);

                break;
            //点击消息
            case 4:
                GameDataManager.GameData.IsNoticeOpen = !GameDataManager.GameData.IsNoticeOpen;
                GameHelper.Init.SetToggleButton(btn_notice, sp_notice, null, sp_notice_on, null, GameDataManager.GameData.IsNoticeOpen);
                break;
            //帮助
            case 5:
                var go = Instantiate(Help);
                // Help and rate pages are parented to this panel's parent canvas, not to the panel
                // itself.
                go.transform.SetParent(cvs_Main.transform, false);
                break;
            //点击反馈
            case 6:
                GameHelper.Init.Feedback();
                break;
            //点击评价
            case 7:
                VB.Init.IsShowRate = true;
                var ratePanel = Instantiate(Rate);
                ratePanel.ReviewType = ReviewType.Menu;
                ratePanel.transform.SetParent(cvs_Main.transform, false);
                break;
            //点击更多游戏
            case 8:
                GameHelper.Init.OpenMoregameURL();
                break;
            case 9:

                break;
            case 10:
                selectLanguagePanel.SetActive(true);
                break;
            case 11:
                Application.OpenURL("http://privacy.example/privacy.html");
                break;
            default:
                break;
        }
    }
}
