// Stand-in for the Facebook sign-in SDK: initialisation, log in and out, the access token, the
// signed-in user and the friends list, as SocialManager calls them. Sign-in is not rebuilt and
// there are no real accounts here: a login succeeds only into the account a test has set as
// TestUser; while none is set every login fails. Answers come one frame later, as the SDK answers
// asynchronously. The score center stand-in (ServerStandIn) checks access tokens with FindUser.
using System;
using System.Collections.Generic;
using StandIns;

public static class FacebookSignIn
{
    public class User
    {
        public string Id;
        public string Name;
        public List<User> Friends = new List<User>();
    }

    private static readonly Dictionary<string, User> issued = new Dictionary<string, User>();

    /// <summary>Only a test sets this: the account a login signs into. While null, every login fails.</summary>
    public static User TestUser;

    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get { return CurrentUser != null; } }
    /// <summary>The signed-in user; null when signed out.</summary>
    public static User CurrentUser { get; private set; }
    /// <summary>The signed-in user's access token; null when signed out.</summary>
    public static string AccessToken { get; private set; }

    /// <summary>onInitComplete runs next frame. No sign-in dialog is shown here, so the game is
    /// never hidden and onHideUnity is not called.</summary>
    public static void Init(Action onInitComplete, Action<bool> onHideUnity)
    {
        IsInitialized = true;
        NextFrame.Run(onInitComplete);
    }

    /// <summary>Next frame: completed(null) signed into TestUser with a new access token, or
    /// completed(error) when no test account is set.</summary>
    public static void LogIn(string permissions, Action<string> completed)
    {
        NextFrame.Run(() =>
        {
            if (TestUser == null)
            {
                completed("sign-in is not available here: no account");
                return;
            }
            CurrentUser = TestUser;
            AccessToken = Guid.NewGuid().ToString("N");
            lock (issued) issued[AccessToken] = CurrentUser;
            completed(null);
        });
    }

    public static void LogOut()
    {
        CurrentUser = null;
        AccessToken = null;
    }

    /// <summary>Next frame: completed(null, up to limit friends of the signed-in user), or
    /// completed(error, null) when signed out.</summary>
    public static void GetFriends(int limit, Action<string, List<User>> completed)
    {
        User user = CurrentUser;
        NextFrame.Run(() =>
        {
            if (user == null)
                completed("not logged in", null);
            else
                completed(null, user.Friends.GetRange(0, Math.Min(limit, user.Friends.Count)));
        });
    }

    /// <summary>The user an access token was issued to, or null (for the score center stand-in).</summary>
    public static User FindUser(string accessToken)
    {
        User user;
        lock (issued) return accessToken != null && issued.TryGetValue(accessToken, out user) ? user : null;
    }
}
