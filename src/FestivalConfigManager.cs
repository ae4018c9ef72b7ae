/*
 * Runs the festival-event startup as one persistent instance. InitStart finds the UI pieces and
 * calls CheckFestival. CheckFestival resets the run and then calls InitCom, either at once or
 * after a splash-scene reload; InitCom enters the LoadConfig state. The config comes from
 * CryptoPrefs or is downloaded, decrypted and cached, and LoadAsset then fills the Assets
 * dictionary from a saved or downloaded asset bundle. Failures generally clear Festival and go to
 * Completed, which sets up rewards and loads LevelName. Update tracks the request in flight for
 * progress, errors and timeout, and outside scene 0 it builds the countdown text.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Text;
using UnityEngine.SceneManagement;
using System.Security.Cryptography;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public class FestivalConfigManager : MonoBehaviour {
    /// <summary>
    /// CryptoPrefs key under which the decrypted config text is cached between launches, so later
    /// runs can skip the download.
    /// </summary>
    private const string Key = "Festival";
    /// <summary>
    /// Lower bound of the progress bar during asset loading. Update maps download progress p to
    /// p*0.8+0.2, so 0.5 shows as 0.6 and a finished download reaches 1.0.
    /// </summary>
    private const float FDot = 0.2f;
    private const string Ext = "Android/";

    /// <summary>
    /// Encrypted config, fetched only when there is no usable cached copy under Key.
    /// </summary>
    public const string ConfigUrl = "http://www.festival-host.example/GardenDozerSettings/festival.bytes";
    /// <summary>
    /// Base address. LoadAssetSever appends the bundle name taken from Festival.AssetName.
    /// </summary>
    public const string DataUrl = "http://www.festival-host.example/GardenDozerSettings/Android/";

    /// <summary>
    /// Keyed by asset item name. SetAsset adds null placeholders, and the loaders replace each one
    /// with the bundle object found at that item's Path.
    /// </summary>
    public Dictionary<string, UnityEngine.Object> Assets = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// Single instance, set in Awake; later copies destroy themselves.
    /// </summary>
    public static FestivalConfigManager Init;

    public FestivalConfig Festival {
        get;
        private set;
    }

    public FestivalState State {
        get;
        private set;
    }

    public bool IsGetAsset {
        get;
        private set;
    }

    public bool IsEndFest {
        get;
        private set;
    }

    public string FestName {
        get;
        private set;
    }

    public int GiftBoxProbSum {
        get;
        private set;
    }

    public string LastTime {
        get;
        private set;
    }

    /// <summary>
    /// Request currently in flight. Update reads its progress and error, and ChangeState disposes
    /// it and sets it to null on every transition.
    /// </summary>
    WWW www;

    private Image im_progress;
    private Text tips;
    private MessagePanel msgPanel;
    private GameObject go_cvs;
    private FestivalScript festivalScript;

    /// <summary>
    /// Counts unscaled time in scene 0 only from frames shorter than 0.05s, so a long hitch during
    /// loading doesn't count. Once it passes 1 second, the deferred InitCom runs.
    /// </summary>
    private float delayInitCom;
    /// <summary>
    /// Timeout counter, reset by ChangeState and CheckFestival. When it passes HttpRequestTime, the
    /// run is forced to Completed.
    /// </summary>
    private float delayChange = 0;
    private float lastChange;

    /// <summary>
    /// Set when CheckFestival reloads the splash scene, so Update calls InitCom exactly once later.
    /// </summary>
    private bool isDelay = false;

    [HideInInspector]
    public bool IsAddFest = false;
    /// <summary>
    /// True when the config came from CryptoPrefs. It decides whether a cached festival outside its
    /// time window triggers a server refetch, and whether DeleteAsset completes the run itself.
    /// </summary>
    private bool isLocal;

    public GameObject Effect;
    
    /// <summary>
    /// Localized strings loaded in InitCom. leftime is a format string with one placeholder, filled
    /// with either a day count or an HH:MM:SS text.
    /// </summary>
    private string leftime;
    private string days;
    TimeSpan span;
    string format;
    string festend;

    public string LevelName;

    /// <summary>
    /// Keeps the first instance alive across scene loads and destroys any later copy.
    /// </summary>
    private void Awake() {
        if (Init == null) {
            DontDestroyOnLoad(this.gameObject);
            Init = this;
        } else if (Init != this) {
            Destroy(this.gameObject);
        }
    }


    void Start() {
    }

    /// <summary>
    /// Finds the UI by object name, caching each reference after the first lookup. "tips" and
    /// "progress" come from the scene, and "Canvas" and "panel" from this object's children. It
    /// must run before any state change, because the LoadAsset state writes to tips and
    /// im_progress.
    /// </summary>
    public void InitStart() {
        if (tips == null) {
            tips = GameObject.Find("tips").GetComponent<Text>();
        }
        if (im_progress == null) {
            im_progress = GameObject.Find("progress").GetComponent<Image>();
        }
        if (go_cvs == null) {
            go_cvs = transform.Find("Canvas").gameObject;
        }
        if (msgPanel == null) {
            msgPanel = go_cvs.transform.Find("panel").GetComponent<MessagePanel>();
        }

        msgPanel.Init();
        go_cvs.SetActive(false);
        SetLevelName(false);
        CheckFestival(false);
    }

    void Update() {
        if (im_progress != null) {
            // SmoothStep with t = 1 returns the target, so the bar snaps to LoadingOrder's
            // progress each frame. During asset loading the block below then overrides it with
            // download progress.
            im_progress.fillAmount = Mathf.SmoothStep(im_progress.fillAmount, LoadingOrder.Instance.Progress, 1);
        }

        // Nothing below runs until LoadingOrder has passed step 5.
        if (LoadingOrder.Instance.LoadingStep <= 5) {
            return;
        }

        #region 网络请求
        if (www != null) {
            if (!www.isDone) {
                if (State == FestivalState.LoadAsset) {
                    im_progress.fillAmount = www.progress * 0.8f + FDot;
                }
            } else {
                // A finished request with an error forces Completed. ChangeState then disposes the
                // request and sets it to null, so this fires only once.
                if (!string.IsNullOrEmpty(www.error)) {
                    Debug.LogError(www.error.ToString());
                    Festival = null;
                    ChangeState(FestivalState.Completed);
                }
            }
        }
        #endregion

        if (SceneManager.GetActiveScene().buildIndex == 0) {
            if (Time.unscaledDeltaTime < 0.05f) {
                delayInitCom += Time.unscaledDeltaTime;
            }

            if (delayInitCom > 1) {
                if (isDelay) {
                    isDelay = false;
                    InitCom();
                }
            }

            delayChange += Time.unscaledDeltaTime;
            // If the state doesn't change within HttpRequestTime seconds, the festival is dropped
            // and loading continues without it. For example, with 10, a stalled download is
            // abandoned after 10 real seconds.
            if (delayChange > XmlConfigManager.Init._XmlConfig.Common.HttpRequestTime && State != FestivalState.Completed) {
                Debug.LogError(string.Format("Time out in {0}",delayChange));
                Festival = null;
                ChangeState(FestivalState.Completed);
            }
        }
        
        
        
        // More than one day left shows whole days: 3.7 days gives 3 in leftime plus the days
        // suffix. Otherwise HH:MM:SS is built from the span's parts. At zero or below, festend is
        // shown and IsEndFest stops further updates.
        if (SceneManager.GetActiveScene().buildIndex != 0) {
            if (!IsEndFest && Festival != null) {
                if ((Festival.EndTime - TimeManager.Init.UtcNow()).TotalDays > 1) {
                    LastTime = string.Format(leftime,(int)(Festival.EndTime - TimeManager.Init.UtcNow()).TotalDays) + days;
                } else {
                    this.span = (Festival.EndTime - TimeManager.Init.UtcNow());
                    this.format = string.Format("{0:D2}:{1:D2}:{2:D2}",this.span.Hours,this.span.Minutes,this.span.Seconds);
                    this.LastTime = string.Format(leftime,format);
                    if (this.span.TotalSeconds <= 0) {
                        this.LastTime = this.festend;
                        this.IsEndFest = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Button index 0 closes the message canvas and clears its text.
    /// </summary>
    public void OnClick(int index) {
        AudioManager.Init.PlayBtnClick();
        switch (index) {
            case 0:
                msgPanel.Content.Text.text = string.Empty;
                go_cvs.SetActive(false);
                break;
        }
    }

    public void ChangeState(FestivalState _state) {
        // A repeated Completed request is ignored, so the scene load and the panel coroutine start
        // only once. Other states can be entered again.
        if (_state == FestivalState.Completed && State == _state) return;
        State = _state;
        // Dropping the request on every transition stops Update from tracking it and restarts the
        // timeout from zero.
        if (www != null) {
            www.Dispose();
        }
        www = null;
        delayChange = 0;
        switch (_state) {
            case FestivalState.LoadConfig:
                LoadConfigLocal();
                break;
            case FestivalState.LoadAsset:
                tips.text = Language.LanguageService.Instance.GetFromFile("Common","CheckAsset");
                im_progress.fillAmount = FDot;
                // The festival is used only more than 1 second after BeginTime and more than 1
                // second before EndTime. Outside that window, the cached config and the saved
                // bundle are removed. A cached config then leads to a fresh server fetch;
                // otherwise DeleteAsset completes the run.
                if ((TimeManager.Init.UtcNow() - Festival.BeginTime).TotalSeconds > 1) {
                    if ((Festival.EndTime - TimeManager.Init.UtcNow()).TotalSeconds > 1) {
                        // Must come before loading, because the loaders only fill keys that
                        // already exist in Assets.
                        SetAsset();
                        LoadAsset(DataUrl,Festival.AssetName);
                    } else {
                        CryptoPrefs.DeleteKey(Key);
                        DeleteAsset(Festival.AssetName);
                        Festival = null;
                        if (isLocal) {
                            StartCoroutine(LoadConfigServer(ConfigUrl));
                        }
                    }
                } else {
                    CryptoPrefs.DeleteKey(Key);
                    DeleteAsset(Festival.AssetName);
                    Festival = null;
                    if (isLocal) {
                        StartCoroutine(LoadConfigServer(ConfigUrl));
                    }
                }
                break;
            case FestivalState.Completed:
                // Reached on success and on failure. A null Festival means no festival this run,
                // but the target scene still loads.
                LoadingOrder.Instance.Progress = 1;
                if (Festival != null) {
                    Debug.Log("Completed 2");
                    if (Festival.Asset != null && ExtensionHelper.Init.IsNotEmpty(Festival.Asset.AsItem)) {
                        FestName = Festival.Asset.AsItem[0].Name;
                    }

                    // A different festival key replaces the saved per-festival progress with a
                    // fresh object.
                    if (GameDataManager.GameData.FestivalKey != Festival.Key) {
                        GameDataManager.GameData.Festival = new Festival();
                        GameDataManager.GameData.FestivalKey = Festival.Key;
                    }

                    // Total weight used by RdmReward. It must be set before InitReward, which
                    // draws rewards.
                    GiftBoxProbSum = Festival.GiftBox.GbItem.Sum(item => item.Prob);
                    InitReward();
                }
                Transform t_fest = transform.Find("cvs_Festival");
                t_fest.gameObject.SetActive(false);
                festivalScript = t_fest.GetComponent<FestivalScript>();
                // Scene loading and the delayed panel start only while the message canvas is
                // hidden; InitStart hides it.
                if (!go_cvs.activeSelf) {
                    StartCoroutine(DelayShowPanel(5));
                    SyncComplete();
                }
                break;
        }
    }

    #region LoadConfig
    /// <summary>
    /// Uses the cached config without downloading. A failure while reading or deserializing it
    /// falls back to the server fetch.
    /// </summary>
    private void LoadConfigLocal() {
        if (CryptoPrefs.HasKey(Key)) {
            try {
                this.isLocal = true;
                var json = CryptoPrefs.GetString(Key,string.Empty);
                SerializeHelper<FestivalConfig> ser = new SerializeHelper<FestivalConfig>();
                Festival = ser.DeserializeObjectToString(json);
                ChangeState(FestivalState.LoadAsset);
            } catch {
                StartCoroutine(LoadConfigServer(ConfigUrl));
            }
        } else {
            StartCoroutine(LoadConfigServer(ConfigUrl));
        }
    }

    /// <summary>
    /// Steps: download, decrypt, decode as UTF-8, deserialize, cache the decrypted text, then enter
    /// LoadAsset. Any failed step goes to Completed with Festival null.
    /// </summary>
    IEnumerator LoadConfigServer(string path) {
        isLocal = false;
        tips.text = Language.LanguageService.Instance.GetFromFile("Common","LoadConfig");
        using(www = new WWW(path)) {
            yield return www;
            if (www != null && string.IsNullOrEmpty(www.error)) {
                if (www.bytes != null) {
                    print("#### fest : " + path);
                    print("#### fest : " + www.bytes.Length);
                    byte[] bytesDecrypt = null;
                    try {
                        bytesDecrypt = GameDataManager.Decrypt(www.bytes,"YOUR_FEST_KEY_16");
                        print("#### fest : " + bytesDecrypt.Length);
                    } catch (Exception e) {
                        Festival = null;
                        ChangeState(FestivalState.Completed);
                        Debug.Log("##### Festival Error:" + e.Message);
                    }
                    if (bytesDecrypt != null) {
                        try {
                            var strDecrypt = UTF8Encoding.UTF8.GetString(bytesDecrypt,0,bytesDecrypt.Length);
                            SerializeHelper<FestivalConfig> config = new SerializeHelper<FestivalConfig>();
                            Festival = config.DeserializeObjectToString(strDecrypt);
                            // The text is cached only after it deserialized, so a payload that
                            // fails to parse is never stored.
                            CryptoPrefs.SetString(Key,strDecrypt);
                            CryptoPrefs.Save();
                            ChangeState(FestivalState.LoadAsset);
                        } catch (Exception e) {
                            Festival = null;
                            ChangeState(FestivalState.Completed);
                            print(e.Message);
                        }
                    } else {
                        Festival = null;
                        ChangeState(FestivalState.Completed);
                    }
                } else {
                    Festival = null;
                    ChangeState(FestivalState.Completed);
                }
            } else {
                Festival = null;
                ChangeState(FestivalState.Completed);
            }
        }
    }
    #endregion

    #region LoadAsset

    /// <summary>
    /// Prefers a bundle already saved in persistentDataPath. IsInFolder rejects a name that
    /// resolves outside that folder, for example one starting with "../".
    /// </summary>
    public void LoadAsset(string path,string name) {
        string url = GetPlatformUrl(Application.persistentDataPath,name,true);
        if (!string.IsNullOrEmpty(Application.persistentDataPath) && File.Exists(url) && IsInFolder(Application.persistentDataPath,url)) {
            StartCoroutine(LoadAssetLocal(name));
        } else {
            StartCoroutine(LoadAssetSever(path,name));
        }
    }

    //加载网络资源
    IEnumerator LoadAssetSever(string path,string name) {
        tips.text = Language.LanguageService.Instance.GetFromFile("Common","LoadAsset");
        var local = GetPlatformUrl(Application.persistentDataPath,name,true);
        var url = path + name;
        Debug.Log("### loading asset:" + url);
        using(www = new WWW(url)) {
            yield return www;
            try {
                if (www != null && string.IsNullOrEmpty(www.error) && www.isDone) {
                    // The download is saved only when no file exists yet, so the next launch takes
                    // the local path in LoadAsset.
                    if (!File.Exists(local) && IsInFolder(Application.persistentDataPath,local))
                        File.WriteAllBytes(local,www.bytes);

                    // Keys are copied into a list first, so entries can be reassigned while
                    // looping.
                    var names = new List<string>(this.Assets.Keys);
                    foreach (var item in names) {
                        var assetPath = string.Empty;
                        // A name with no matching asset item leaves assetPath empty.
                        foreach (var assetItem in Festival.Asset.AsItem) {
                            if (assetItem.Name == item) {
                                assetPath = assetItem.Path;
                                break;
                            }
                        }
                        var asset = www.assetBundle.LoadAsset(assetPath);
                        this.Assets[item] = asset;
                    }
                    // Unload(false) frees the bundle but keeps the objects already loaded, which
                    // Assets still holds.
                    www.assetBundle.Unload(false);
                    IsGetAsset = true;
                    ChangeState(FestivalState.Completed);
                } else {
                    www = null;
                    Festival = null;
                    ChangeState(FestivalState.Completed);
                }
            } catch {
                www = null;
                Festival = null;
                ChangeState(FestivalState.Completed);
            }
        }
    }

    //加载应用沙盒资源
    IEnumerator LoadAssetLocal(string name) {
        var url = GetPlatformUrl(Application.persistentDataPath,name,false);
        using(www = new WWW(url)) {
            yield return www;
            try {
                if (www != null && string.IsNullOrEmpty(www.error) && www.isDone) {
                    var names = new List<string>(this.Assets.Keys);
                    foreach (var item in names) {
                        var assetPath = string.Empty;
                        foreach (var assetItem in Festival.Asset.AsItem) {
                            if (assetItem.Name == item) {
                                assetPath = assetItem.Path;
                                break;
                            }
                        }
                        var asset = www.assetBundle.LoadAsset(assetPath);
                        this.Assets[item] = asset;
                    }
                    www.assetBundle.Unload(false);
                    IsGetAsset = true;
                    ChangeState(FestivalState.Completed);
                } else {
                    Festival = null;
                    ChangeState(FestivalState.Completed);
                }
            } catch {
                Festival = null;
                ChangeState(FestivalState.Completed);
            }
        }
    }

    public string GetPlatformUrl(string path,string name,bool isget) {
        string PathName = null;
        if (isget) {
            PathName = Path.Combine(path,name);
        } else {
            PathName = "file:///" + path + "/" + name;
        }

        return PathName;
    }

    /// <summary>
    /// Resolves both paths to full form and tests for an ordinal prefix match. The separator added
    /// to the root keeps "/data/app" from matching "/data/apple/x". An empty folder means the
    /// current directory, and any exception, such as invalid characters, yields false.
    /// </summary>
    private static bool IsInFolder(string folder,string file) {
        try {
            var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(file).StartsWith(root,StringComparison.Ordinal);
        } catch {
            return false;
        }
    }

    #endregion

    #region ClearAsset

    /// <summary>
    /// Dictionary.Add throws on a duplicate name; CheckFestival clears Assets before each run, so
    /// only duplicates within one config would fail.
    /// </summary>
    public void SetAsset() {
        var names = Festival.Asset.AsItem.Select(item => item.Name).ToArray();
        foreach (var item in names) {
            Assets.Add(item,null);
        }
    }

    /// <summary>
    /// Deletes the saved bundle. It then sets to null, rather than removes, every coin entry in the
    /// three scene lists whose name contains the first asset item's name, so list positions stay
    /// the same. Afterwards it clears Festival and completes the run, unless the config came from
    /// the cache, in which case the caller refetches.
    /// </summary>
    public void DeleteAsset(string name) {
        var path = GetPlatformUrl(Application.persistentDataPath,name,true);
        if (IsInFolder(Application.persistentDataPath,path)) {
            File.Delete(path);
        }
        if (Festival != null && Festival.Asset != null && ExtensionHelper.Init.IsNotEmpty(Festival.Asset.AsItem)) {
            var fest = Festival.Asset.AsItem[0].Name;
            if (ExtensionHelper.Init.IsNotEmpty(GameDataManager.GameData.HouseCoins)) {
                for (int i = 0; i < GameDataManager.GameData.HouseCoins.Count; i++) {
                    if (GameDataManager.GameData.HouseCoins[i] != null && GameDataManager.GameData.HouseCoins[i].name.Contains(fest)) {
                        GameDataManager.GameData.HouseCoins[i] = null;
                    }
                }
            }

            if (ExtensionHelper.Init.IsNotEmpty(GameDataManager.GameData.CourtyardCoins)) {
                for (int i = 0; i < GameDataManager.GameData.CourtyardCoins.Count; i++) {
                    if (GameDataManager.GameData.CourtyardCoins[i] != null && GameDataManager.GameData.CourtyardCoins[i].name.Contains(fest)) {
                        GameDataManager.GameData.CourtyardCoins[i] = null;
                    }
                }
            }

            if (ExtensionHelper.Init.IsNotEmpty(GameDataManager.GameData.GardenCoins)) {
                for (int i = 0; i < GameDataManager.GameData.GardenCoins.Count; i++) {
                    if (GameDataManager.GameData.GardenCoins[i] != null && GameDataManager.GameData.GardenCoins[i].name.Contains(fest)) {
                        GameDataManager.GameData.GardenCoins[i] = null;
                    }
                }
            }
        }
        Festival = null;
        if (!isLocal) {
            ChangeState(FestivalState.Completed);
        }
    }
    #endregion

    #region InitCom

    /// <summary>
    /// Resets all per-run state. With isgotoSplash, it remembers the current scene as the return
    /// target (unless that is already the splash scene), loads SplashScene and defers InitCom to
    /// Update. Otherwise it starts at once.
    /// </summary>
    public void CheckFestival(bool isgotoSplash) {
        delayChange = 0;
        www = null;
        Festival = null;
        IsGetAsset = false;
        IsAddFest = false;
        FestName = string.Empty;
        SetLevelName(false);
        Assets.Clear();

        if (isgotoSplash) {
            if (SceneManager.GetActiveScene().name != "SplashScene") {
                SetLevelName(true);
            }
            SceneManager.LoadScene("SplashScene");
            delayInitCom = 0;
            isDelay = true;
            // Resetting the step holds back Update's network section until loading passes step 5
            // again.
            LoadingOrder.Instance.LoadingStep = 0;
        } else {
            isDelay = false;
            InitCom();
        }
    }

    /// <summary>
    /// Loads the localized texts before starting the config load, so Update's countdown has its
    /// formats ready.
    /// </summary>
    public void InitCom() {
        leftime = Language.LanguageService.Instance.GetFromFile("Common","TimeLeft");
        days = Language.LanguageService.Instance.GetFromFile("Common","Days");
        festend  = Language.LanguageService.Instance.GetFromFile("Common","FestEnd");
        ChangeState(FestivalState.LoadConfig);
    }

    public void ShowFestivalPanel(bool isshowreport) {
        festivalScript.gameObject.SetActive(true);
        festivalScript.Init(isshowreport);
    }

    /// <summary>
    /// After the wait, shows the festival panel once per saved festival; the IsShow flag blocks
    /// later automatic showings.
    /// </summary>
    public IEnumerator DelayShowPanel(float time) {
        yield return StartCoroutine(GameHelper.Init.WaitForRealSeconds(time));
        if (GameDataManager.GameData.Festival != null && !GameDataManager.GameData.Festival.IsShow) {
            GameDataManager.GameData.Festival.IsShow = true;
            ShowFestivalPanel(true);
        }
    }

    private void SyncComplete() {
        StartCoroutine(LoadScene());
    }

    /// <summary>
    /// Waits one second, then loads LevelName asynchronously.
    /// </summary>
    IEnumerator LoadScene() {
        yield return new WaitForSeconds(1f);
        var async = SceneManager.LoadSceneAsync(LevelName);
        yield return async;
    }
    #endregion

    #region Reward
    /// <summary>
    /// Rerolls the reward list when none exists, or when the count of collected items reaches
    /// RdmPuzzleCount. For example, with RdmPuzzleCount 3 and three items collected, a new list of
    /// FestivalScript.Count items is drawn. Returns whether a reroll happened.
    /// </summary>
    public bool InitReward() {
        var isRenewed = false;
        if (GameDataManager.GameData.Festival != null) {
            var count = 0;
            if (GameDataManager.GameData.Festival.Items != null) {
                foreach (var item in GameDataManager.GameData.Festival.Items) {
                    if (item != null) {
                        if (item.IsGet) {
                            count++;
                        }
                    }
                }
                if (count >= Festival.RdmPuzzleCount)
                    isRenewed = true;
            } else {
                isRenewed = true;
            }

            if (isRenewed) {
                GameDataManager.GameData.Festival.Items = new List<FestivalRewadItem>();
                for (int i = 0; i < FestivalScript.Count; i++) {
                    GameDataManager.GameData.Festival.Items.Add(RdmReward());
                }
            }
        }
        return isRenewed;
    }

    /// <summary>
    /// Weighted pick. The roll is in [0, sum), and weights are subtracted until it drops below
    /// zero. With weights 5, 3, 2 and roll 6: 6 - 5 = 1, then 1 - 3 = -2, so the second item is
    /// picked. The first item is the fallback.
    /// </summary>
    public FestivalRewadItem RdmReward() {
        var list = Festival.GiftBox.GbItem;
        var roll = UnityEngine.Random.Range(0,GiftBoxProbSum);
        var picked = list[0];
        for (int i = 0; i < list.Count; i++) {
            roll -= list[i].Prob;
            if (roll < 0) {
                picked = list[i];
                break;
            }
        }
        return new FestivalRewadItem {
            Type = picked.Type,
            Count = picked.Value,
            IsGet = false
        };
    }
    #endregion

    public void Log(string msg) {
        msg = string.Format("{0}---{1}---{2}",msg,VB.Init.AndroidVersion,VB.Init.Country);
    }

    /// <summary>
    /// True keeps the current scene as the scene to load after completion; false falls back to
    /// GardenScene.
    /// </summary>
    private void SetLevelName(bool isrest) {
        if (isrest) {
            LevelName = SceneManager.GetActiveScene().name;
        } else {
            LevelName = "GardenScene";
        }
    }
}
