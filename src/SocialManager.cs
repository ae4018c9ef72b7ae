/*
 * Handles Facebook sign-in and a score-center backend for identity binding, scores and friend
 * avatars. Sign-in flows through SocialTokenCheck, which copies the Facebook identity into
 * PlayerData. BelveLioLogin then trades the social token for an AeCenterToken, and BindingCheck
 * asks whether the account already has data bound. With no binding, Query checks whether the local
 * DataID belongs to another account. If it does, a warning panel is shown; if not, Bind is called.
 * Once a binding is confirmed or created, Synchronized becomes true and scores may be uploaded.
 * Friend lists, avatars and friend scores fill FriendSocialIds and FriendsProfile. Failures in the
 * HTTP callbacks are routed through SocialException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Text;
using UnityEngine;
using UnityUtilities.Json;

/// <summary>
/// 社交平台管理器.
/// </summary>
public class SocialManager : MonoBehaviour
{
#region 变量

    private const int FRIENDOFFET = 25;
    private const string HOST = "http://scorecenter.example";
    private const string SCOREMODE = "endless";
    private const string APPID = "YOUR_APP_ID";
    /// <summary>
    /// {0} takes a profile id; the same string is used for downloads and for UserProfile.PicUrl.
    /// </summary>
    private const string AVATARURL = "https://graph.facebook.com/{0}/picture?type=square";
    /// <summary>
    /// {0} takes the player's UserId and {1} the current tick count, so each upload URL differs;
    /// DownloadURL follows the same pattern with a friend id.
    /// </summary>
    private const string UploadURL = "http://storage.example/v2/gardendozer/rank/{0}?{1}";
    private const string DownloadURL = "http://blobstore.example/gardendozer/rank/{0}?t={1}";

    public static SocialManager Init;
    /// <summary>
    /// True only while FacebookSignIn reports a logged-in user, as read in SocialTokenCheck.
    /// </summary>
    public bool IsSocialLogon { get; private set; }
    /// <summary>
    /// Set only after the backend confirms or creates a binding; score submission and upload do
    /// nothing while it is false.
    /// </summary>
    public bool Synchronized { get; private set; }
    public bool IsUseCache { get; private set; }
    public List<string> FriendSocialIds { get; private set; }
    public Dictionary<string, UserProfile> FriendsProfile { get; private set; }

    // 游戏取得授权时使用的权限范围
    public string LoginPermissions = "public_profile,email,user_friends";

    // 数据传输时使用的加密Key
    private readonly byte[] UploadKey = Encoding.UTF8.GetBytes("YOUR_UPLOAD_KEY!");

    /// <summary>
    /// The callbacks start as empty lambdas, so they can be invoked without null checks; listeners
    /// attach with +=.
    /// </summary>
    public Action<Exception> SocialException = (a) => { };
    /// <summary>
    /// Invoked as (1, null) once every friend profile has finished its score download.
    /// </summary>
    public Action<int, List<ScoreData>> FScoreLoaded = (a, b) => { };
    public Action<int, List<ScoreData>> AScoreLoaded = (a, b) => { };

    public Action<bool> LoginChanged = (a) => { };
    public Action<bool> BindChanged = (a) => { };
    public Action FriendsLoaded = () => { };
    public Action CacheLoaded = () => { };

    private SocialPanel socialPanel;
    private string avatarCachePath;

#endregion

#region public

    void Awake()
    {
        if (Init == null)
        {
            DontDestroyOnLoad(this.gameObject);
            Init = this;
        }
        else if (Init != this)
        {
            Destroy(this.gameObject);
        }

        // A child named "Canvas" carrying a SocialPanel is required; it stays hidden until OnQuery
        // finds a conflicting binding.
        socialPanel = transform.Find("Canvas").GetComponent<SocialPanel>();
        socialPanel.gameObject.SetActive(false);

        // Avatar files are stored here, each named after its profile id, with no extension.
        avatarCachePath = Application.persistentDataPath + "/facebook_avatar";
        FriendSocialIds = new List<string>();
        FriendsProfile = new Dictionary<string, UserProfile>();
        SocialException += social_Exception;
    }

    /// <summary>
    /// With a synchronized session and loaded friends, the in-memory state is reused and no network
    /// call is made. Otherwise the Facebook SDK is initialized if needed, and both paths continue
    /// into SocialTokenCheck.
    /// </summary>
    public void CheckInit()
    {
        IsUseCache = Synchronized && FriendsProfile.Count > 0;
        if (IsUseCache) { LoginChanged(true); CacheLoaded(); }
        else if (!FacebookSignIn.IsInitialized) { FacebookSignIn.Init(InitCallback, OnHideUnity); }
        else { InitCallback(); }
    }

    private void InitCallback()
    {
        SocialTokenCheck();
    }

    /// <summary>
    /// Uploads DailyCoins as the score; it runs automatically after a binding is confirmed or
    /// created.
    /// </summary>
    public void Refresh()
    {
        if (Synchronized)
        {
            UploadScore(GameDataManager.GameData.PlayerData.DailyCoins);
        }
    }

    /// <summary>
    /// Freezes game time while the Facebook overlay hides the game and restores it afterwards.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// The provider argument is not used; sign-in always goes through FacebookSignIn, and an error
    /// string is wrapped in AuthenticationException.
    /// </summary>
    public void Login(Provider provider)
    {
        FacebookSignIn.LogIn(LoginPermissions, (string error) =>
        {
            if (error != null) { SocialException(new AuthenticationException(error)); return; }
            SocialTokenCheck();
        });
    }

    /// <summary>
    /// Drops the backend token, sync state and friend data, then reports both login and binding as
    /// false.
    /// </summary>
    public void LoginOut(Provider provider)
    {
        FacebookSignIn.LogOut();
        GameDataManager.GameData.PlayerData.AeCenterToken = null;
        IsSocialLogon = false; Synchronized = false;
        FriendSocialIds.Clear(); FriendsProfile.Clear();
        LoginChanged(false); BindChanged(false);
    }

    /// <summary>
    /// Repeats the binding lookup with the stored AeCenterToken, and only while logged in.
    /// </summary>
    public void GetBinding()
    {
        if (IsSocialLogon) { BindingCheck(); }
    }

#endregion

#region functional

    private void SocialTokenCheck()
    {
        // LoginChanged fires whether or not the user is logged in. The backend login starts only
        // when the user is, with the platform stored as lowercase "facebook".
        IsSocialLogon = FacebookSignIn.IsLoggedIn;
        if (IsSocialLogon)
        {
            var playerData = GameDataManager.GameData.PlayerData;
            playerData.SocialPlatform = Provider.Facebook.ToString().ToLower();
            playerData.SocialToken = FacebookSignIn.AccessToken;
            playerData.UserId = FacebookSignIn.CurrentUser.Id;
            playerData.Name = FacebookSignIn.CurrentUser.Name;
        }
        LoginChanged(IsSocialLogon);
        if (IsSocialLogon) { BelveLioLogin(); }
    }

    private void BelveLioLogin()
    {
        Log("#### do ae logon with the social token");
        // Posts the JSON body {"access_token": token} to HOST/login/{platform}, with no auth
        // header yet.
        Http.DownloadStringAsync(string.Format("{0}/login/{1}", HOST, GameDataManager.GameData.PlayerData.SocialPlatform), OnBelveLioLogon,
            BuildPostData(new Dictionary<string, string>() { { "access_token", GameDataManager.GameData.PlayerData.SocialToken } }), BuildHttpHeader());
    }

    /// <summary>
    /// Logins the on BelveLio completed.
    /// </summary>
    /// <param name="error">Error.</param>
    /// <param name="result">Result.</param>
    private void OnBelveLioLogon(Exception error, string result)
    {
        if (error != null)
        {
            SocialException(error);
            return;
        }

        try
        {
            var jsonObject = JsonConverter.DeserializeObject<Dictionary<string, object>>(result);
            // If the response lacks authenticationToken, the previous AeCenterToken is kept and
            // the binding check still runs.
            if (jsonObject != null && jsonObject.ContainsKey("authenticationToken"))
            {
                GameDataManager.GameData.PlayerData.AeCenterToken = jsonObject["authenticationToken"].ToString();
            }
            Log("#### ae logon, do binding check"); BindingCheck();
        }
        catch (Exception ex) { SocialException(ex); }
    }

    private void BindingCheck()
    {
        // Sends no body and authenticates with X-ZUMO-AUTH carrying the AeCenterToken.
        Http.DownloadStringAsync(string.Format("{0}/binding/v1.0/me", HOST), OnBindingChecked, null, BuildHttpHeader(GameDataManager.GameData.PlayerData.AeCenterToken));
    }

    private void OnBindingChecked(Exception error, string result)
    {
        if (error != null) { SocialException(error); return; }

        try
        {
            // The response is a JSON array of bindings; an empty array means the account has none,
            // so the local DataID is checked next.
            var bindings = JsonConverter.DeserializeObject<List<Dictionary<string, object>>>(result);
            if (bindings.Count == 0) { Log("#### no binding yet"); Query(); return; }
            GameDataManager.GameData.PlayerData.AeCenterDataId = bindings[0]["DataId"].ToString();
            // Only the first binding is used. SocialBound is true only when its DataId equals the
            // local DataID; for example, "42" against local "42" gives true. Synchronized is set
            // either way.
            GameDataManager.GameData.PlayerData.SocialBound = GameDataManager.GameData.PlayerData.AeCenterDataId == GameDataManager.GameData.DataID.ToString();
            Synchronized = true; Refresh(); BindChanged(true);
        }
        catch (Exception ex) { SocialException(ex); }
    }

    private void Query()
    {
        Log("#### 查询本地GUID即DataID是否已有其他绑定");

        Http.DownloadStringAsync(
            string.Format("{0}/binding/v1.0/?appid={1}&dataids={2}", HOST, APPID, 
                          GameDataManager.GameData.DataID.ToString()), OnQuery, 
            null, BuildHttpHeader(GameDataManager.GameData.PlayerData.AeCenterToken)
        );
    }

    private void OnQuery(Exception error, string result)
    {
        if (error != null) { SocialException(error); return; }

        try
        {
            // A plain case-insensitive substring test: any occurrence of the platform name
            // anywhere in the response counts as a match.
            if (result.ToLower().Contains(GameDataManager.GameData.PlayerData.SocialPlatform)) 
            {
                Log("#### 查询本地GUID匹配到了绑定信息，弹出警告信息");
                // Stripping every '[' and ']' turns a one-element array like [{...}] into a single
                // object that can be parsed as a dictionary.
                var jsonObject = JsonConverter.DeserializeObject<Dictionary<string, object>>(
                    result.Replace("[", string.Empty).Replace("]", string.Empty)
                );
                
                if (jsonObject == null || !jsonObject.ContainsKey("user"))
                {
                    SocialException(new FormatException("binding without user: " + result));
                    return;
                }

                // The nested "user" value is converted back to text and parsed again; this depends
                // on its ToString producing JSON.
                var user = JsonConverter.DeserializeObject<Dictionary<string, object>>(jsonObject["user"].ToString());
                var name = user["name"].ToString();
                socialPanel.Name = name;
                socialPanel.gameObject.SetActive(true);

                // The player is warned with the other account's name, and the session stays
                // unsynchronized until a later binding succeeds.
                GameDataManager.GameData.PlayerData.SocialBound = false;
                Synchronized = false; BindChanged(false);
            }
            else 
            { 
                Log("#### 查询本地GUID没有匹配到了绑定信息"); Bind(); 
            }
        }
        catch (Exception ex) { SocialException(ex); }
    }

    private void Bind()
    {
        Log("#### do ae data binding");

        // Prefers the DataId from an earlier binding, then the local DataID. The doubled braces in
        // the format produce literal braces, for example {"DataId":"abc"}. The empty object is
        // sent only when both are empty.
        byte[] postData = Encoding.UTF8.GetBytes("{}");
        if (!string.IsNullOrEmpty(GameDataManager.GameData.PlayerData.AeCenterDataId))
        {
            postData = Encoding.UTF8.GetBytes(string.Format("{{\"DataId\":\"{0}\"}}", GameDataManager.GameData.PlayerData.AeCenterDataId));
        }
        else if (!string.IsNullOrEmpty(GameDataManager.GameData.DataID.ToString())) 
        {
            postData = Encoding.UTF8.GetBytes(string.Format("{{\"DataId\":\"{0}\"}}", GameDataManager.GameData.DataID.ToString()));
        }

        Http.DownloadStringAsync(
            string.Format("{0}/binding/v1.0/", HOST), 
            OnBound, postData, 
            BuildHttpHeader(GameDataManager.GameData.PlayerData.AeCenterToken)
        );
    }

    private void OnBound(Exception error, string result)
    {
        if (error != null) { SocialException(error); return; }

        try
        {
            var jsonObject = JsonConverter.DeserializeObject<Dictionary<string, object>>(result);
            // The server's DataId replaces the stored one; the binding is then marked bound and
            // synchronized, and scores are uploaded at once.
            GameDataManager.GameData.PlayerData.AeCenterDataId = jsonObject["DataId"].ToString();
            GameDataManager.GameData.PlayerData.SocialBound = true;
            Synchronized = true; Refresh(); BindChanged(true);
            GameDataManager.Init.GameDataBound(false);
        }
        catch (Exception ex) { SocialException(ex); }
    }

    /// <summary>
    /// Posts to the rank service with the AeCenterToken. The score is formatted with the invariant
    /// culture, the platform is fixed to "android", the region comes from VB.Init.Country, and the
    /// mode defaults to SCOREMODE.
    /// </summary>
    public void SubmitScore(int score, string mode = SCOREMODE)
    {
        if (!Synchronized)
        {
            Log("#### unsynchronized, can't submit score"); return;
        }

        if (string.IsNullOrEmpty(GameDataManager.GameData.PlayerData.AeCenterToken))
        {
            // A missing token is reported through the same result handler as a failed request.
            Log("#### submit score failed by BelveLioToken is invalid"); OnScoreSubmitted(new AuthenticationException(), null); return;
        }

        Log("#### do score submission");

        string platform = "android";

        byte[] postData = BuildPostData(
            new Dictionary<string, string>()
            {
                {"score", score.ToString(CultureInfo.InvariantCulture)},
                {"platform", platform },
                {"region", VB.Init.Country},
                {"dataType",mode }
            }
        );

        Http.DownloadStringAsync(string.Format("{0}/rank/v1.0/", HOST), 
                                 OnScoreSubmitted, postData,
                                 BuildHttpHeader(GameDataManager.GameData.PlayerData.AeCenterToken)
        );
    }

    /// <summary>
    /// Only logs the outcome; no event is raised for listeners.
    /// </summary>
    private void OnScoreSubmitted(Exception error, string result)
    {
        if (error == null)
        {
            Log("#### score submitted, response is " + result);
        }
        else
        {
            Log("#### score submit failed by " + error.Message);
        }
    }

    /// <summary>
    /// Writes to a storage URL keyed by the Facebook UserId, with no auth header. This path is
    /// separate from SubmitScore. The payload is the score, '@', then the UTC time as yyyy-MM-dd
    /// HH:mm:ss; for example, 1500 becomes "1500@" followed by that timestamp.
    /// </summary>
    public void UploadScore(int score)
    {
        if (!Synchronized)
        {
            Log("#### unsynchronized, can't upload score"); return;
        }

        if (string.IsNullOrEmpty(GameDataManager.GameData.PlayerData.UserId))
        {
            Log("#### upload score failed by BelveLioToken is invalid"); OnScoreSubmitted(new AuthenticationException(), null); return;
        }

        string uploadData = string.Format("{0}@{1}", score, TimeManager.Init.UtcNow().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture.DateTimeFormat));
        Log("#### do score upload:" + uploadData);
        byte[] postData = Encoding.UTF8.GetBytes(uploadData);

        // final result = data + md5(data + key)
        byte[] encrypted = new byte[postData.Length + 16];
        Buffer.BlockCopy(postData, 0, encrypted, 0, postData.Length);
        Buffer.BlockCopy(UploadKey, 0, encrypted, postData.Length, 16);
        byte[] md5 = GameHelper.Init.GetMD5(encrypted);
        Buffer.BlockCopy(md5, 0, encrypted, postData.Length, 16);

        // step 1. Upload
        Http.DownloadStringAsync(
            string.Format(UploadURL, GameDataManager.GameData.PlayerData.UserId, TimeManager.Init.Now().Ticks), 
            OnScoreSubmitted, encrypted, null
        );
    }

    public void DownloadFriendsScore()
    {
        // Starts one coroutine per id, including the player's own id at index 0; all of them run
        // concurrently.
        if (FriendSocialIds.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < FriendSocialIds.Count; i++)
        {
            StartCoroutine(WWWDownloadFriendsScore(string.Format(DownloadURL, FriendSocialIds[i], TimeManager.Init.Now().Ticks), FriendSocialIds[i]));
        }
    }

    private IEnumerator WWWDownloadFriendsScore(string url, string id)
    {
        // step 2.  download
        WWW request = new WWW(url);
        yield return request;

        // A missing, malformed, non-numeric or stale record leaves the score at 0.
        string finalScore = "0";
        // step 3 deal with time offset
        if (string.IsNullOrEmpty(request.error))
        {
            string finalResponseResult = Encoding.UTF8.GetString(request.bytes, 0, request.bytes.Length);
            string[] records = finalResponseResult.Split('@');
            // step 4 seperate the http result into score and datetime
            if (records.Length >= 2)
            {  
                // The timestamp was written in UTC, so it is compared with UtcNow. A record 30
                // hours old keeps finalScore at "0", while one 2 hours old uses its score.
                DateTime actionTime = DateTime.Parse(records[1]);
                if ((TimeManager.Init.UtcNow() - actionTime).TotalHours < 24)
                {
                    finalScore = records[0];
                }
            }

            if (FriendsProfile.ContainsKey(id))
            {
                FriendsProfile[id].Score = finalScore.IsNumeric() ? int.Parse(finalScore) : 0;
                FriendsProfile[id].InitCpld = true;
            }

            Log("#### get " + id + " friends score:" + finalResponseResult);

            // FScoreLoaded fires only once no profile is still pending, so the last download to
            // complete raises it.
            bool isRawFriendProfile = false;
            foreach (var item in FriendsProfile)
            {
                if (!item.Value.InitCpld)
                {
                    isRawFriendProfile = true;
                    break;
                }
            }
            if (!isRawFriendProfile) { FScoreLoaded(1, null); }
        }
        else
        {
            Log("#### get " + id + " friends score failed by " + request.error);
            // A failed download still marks its profile done, so one failure cannot keep
            // FScoreLoaded from firing.
            if (FriendsProfile.ContainsKey(id)) { FriendsProfile[id].InitCpld = true; }
            if (FriendsProfile.Values.All(item => item.InitCpld)) { FScoreLoaded(1, null); }
        }
        request.Dispose();
    }

    public void GetFriends()
    {
        FacebookSignIn.GetFriends(FRIENDOFFET, (string error, List<FacebookSignIn.User> friends) =>
        {
            if (error != null) { SocialException(new AuthenticationException(error)); return; }
            // Each fetch replaces the previous lists. The current user is placed first, so
            // FriendSocialIds[0] is always the player's own id.
            FriendSocialIds.Clear(); FriendsProfile.Clear();
            friends.Insert(0, FacebookSignIn.CurrentUser); // FriendSocialIds[0] is the player's own id
            for (int i = 0; i < friends.Count; i++)
            {
                FriendSocialIds.Add(friends[i].Id);
                FriendsProfile[friends[i].Id] = new UserProfile { ID = friends[i].Id, Name = friends[i].Name, PicUrl = string.Format(AVATARURL, friends[i].Id) };
                // The image callback checks the key because the profiles may have been cleared by
                // a logout or a newer fetch before the image arrives.
                CacheAvatar(Provider.Facebook, i, friends[i].Id, (int index, string id, Texture2D image) => { if (FriendsProfile.ContainsKey(id)) FriendsProfile[id].Pic = image; });
            }
            // Raised before avatars or scores arrive; both fill in later through callbacks.
            FriendsLoaded();
        });
    }

    public void Fanpage(Provider provider)
    {
        // Only Facebook opens a page; every other provider does nothing.
        switch (provider)
        {
            case Provider.Facebook:
                Application.OpenURL("https://www.facebook.com/ExampleGameFanpage/");
                break;
            case Provider.Twitter:
                break;
            case Provider.Google:
                break;
            case Provider.Guest:
                break;
            default:
                break;
        }
    }

    public void CacheAvatar(Provider provider, int index, string profileId, Action<int, string, Texture2D> avatarCached)
    {
        // A cached file is reported at once, but the image is always downloaded again and
        // overwrites the file. The download result reaches the callback only when nothing was
        // cached, so each call reports at most once. Failed downloads leave the cache unchanged,
        // and providers other than Facebook do nothing.
        if (provider == Provider.Facebook)
        {
            if (!Directory.Exists(avatarCachePath))
            {
                Directory.CreateDirectory(avatarCachePath);
            }

            bool isCached = false;
            Texture2D cachedImage = GetCachedAvatar(provider, profileId);
            if (cachedImage != null)
            {
                avatarCached(index, profileId, cachedImage);
                isCached = true;
            }

            Http.DownloadImageAsync(
                string.Format(AVATARURL, profileId),
                (Exception error, Texture2D image) =>
                {
                    if (error != null || image == null)
                    {
                        return;
                    }
                    byte[] data = image.EncodeToJPG();
                    File.WriteAllBytes(string.Format("{0}/{1}", avatarCachePath, profileId), data);
                    if (!isCached)
                    {
                        avatarCached(index, profileId, image);
                    }
                }
            );
        }
    }

    public Texture2D GetCachedAvatar(Provider provider, string profileId)
    {
        string path = string.Format("{0}/{1}", avatarCachePath, profileId);
        if (!File.Exists(path))
        {
            return null;
        }

        // The 1x1 size is only a placeholder; LoadImage resizes the texture to the stored image. A
        // new texture is created on each call.
        Texture2D texture = new Texture2D(1, 1);
        byte[] data = File.ReadAllBytes(path);
        texture.LoadImage(data);

        return texture;
    }

    private byte[] BuildPostData(Dictionary<string, string> postData)
    {
        string json = JsonConverter.SerializeObject(postData);
        return Encoding.UTF8.GetBytes(json);
    }

    /// <summary>
    /// Always asks for and sends JSON. X-ZUMO-AUTH is added only for a non-empty token, so the
    /// initial BelveLioLogin request goes without it.
    /// </summary>
    private Dictionary<string, string> BuildHttpHeader(string belveLioToken = null)
    {
        var settings = new Dictionary<string, string>()
        {
            {"Accept", "application/json"},
            {"Content-Type", "application/json"}
        };

        if (!string.IsNullOrEmpty(belveLioToken))
        {
            settings["X-ZUMO-AUTH"] = belveLioToken;
        }

        return settings;
    }
#endregion

    /// <summary>
    /// Attached to SocialException in Awake, so every reported error is passed to Log.
    /// </summary>
    public void social_Exception(Exception ex)
    {
        Log("#### ERROR" + ex.Message);
    }

    public static void Log(string msg)
    {
    }
}
