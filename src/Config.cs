/// <summary>
/// Holds game-wide constants and screen-ratio helpers. Layout math works against a 480×800
/// reference whose width/height ratio is NormalAspect, 0.6. ScreenWidthS and ScreenHeightS start at
/// that reference, and the derived properties compare them with it each time they are read. Lookup
/// tables give preset positions for each favo slot and colors for coin kinds. The Set Info fields
/// hold mutable size and scale choices.
/// </summary>
public static class Config
{
    #region Config Value
    public const string Config_URL = "http://www.config-host.example/GardenDozerSettings";
    public const string Config_KEY = "YOUR_CONFIG_KEY";

    #endregion
    
    #region Const Values

    public const int DATA_VERSION_ID = 11;
    public const string Config_Version_ID = "131";

    /// <summary>
    /// Each name here also keys an entry in CoinColor.
    /// </summary>
    public static readonly System.Collections.Generic.List<string> ValueCoin = new System.Collections.Generic.List<string>()
    {
        "Coin_2",
        "Coin_3",
        "Coin_4",
        "Coin_5"
    };

    public const int ScreenWidth = 480;
    public const int ScreenHeight = 800;
    public const float NormalAspect = 0.6f;
    /// <summary>
    /// Writable actual screen sizes: the S fields are ints and the R fields are floats, and each
    /// starts at the reference size.
    /// </summary>
    public static int ScreenWidthS = ScreenWidth;
    public static float ScreenWidthR = ScreenWidth;
    public static int ScreenHeightS = ScreenHeight;
    public static float ScreenHeightR = ScreenHeight;
    /// <summary>
    /// Half of the 480×800 reference size.
    /// </summary>
    public static readonly UnityEngine.Vector2 ScreenCenter = new UnityEngine.Vector2(240, 400);

    // Sun distribute coin random from args
    public const int RandomMultiple = 100;

    // Max coin
    public const int MaxCoinInHand = 5;

    // Favo count
    public const int FavCount = 9;

    // Level reward 
    public const int LevelReward = 5;

    // Mode count
    public const int ModeCount = 3;

    // Wall move speed
    public const int WallMoveSpeed = 30;

    // Achieve Count
    public const int AchieveCount = 22;

    // Task Count
    public const int TaskCount = 6;

    // Star Count
    public const int StarCount = 3;

    // Reward Count
    public const int RewardCount = 6;

    /// <summary>
    /// Keys follow Favo{a}_Set{b}_{c}, with a from 0 to 2, b from 0 to 1 and c from 0 to 8, giving
    /// 54 entries. Each set has nine positions, the same number as FavCount, laid out roughly as a
    /// 3×3 grid with x near -120, 0 and 120.
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<string, UnityEngine.Vector2> FavoPos = new System.Collections.Generic.Dictionary<string, UnityEngine.Vector2>
    {
        {"Favo0_Set0_0", new UnityEngine.Vector2(-120, 110)},
        {"Favo0_Set0_1", new UnityEngine.Vector2(0f, 112f)},
        {"Favo0_Set0_2", new UnityEngine.Vector2(120, 115)},
        {"Favo0_Set0_3", new UnityEngine.Vector2(-120, -25f)},
        {"Favo0_Set0_4", new UnityEngine.Vector2(0f, -38)},
        {"Favo0_Set0_5", new UnityEngine.Vector2(120, -42f)},
        {"Favo0_Set0_6", new UnityEngine.Vector2(-120, -188)},
        {"Favo0_Set0_7", new UnityEngine.Vector2(0f, -185f)},
        {"Favo0_Set0_8", new UnityEngine.Vector2(130f, -170)},
        {"Favo0_Set1_0", new UnityEngine.Vector2(-120, 115)},
        {"Favo0_Set1_1", new UnityEngine.Vector2(0f, 115f)},
        {"Favo0_Set1_2", new UnityEngine.Vector2(120, 110)},
        {"Favo0_Set1_3", new UnityEngine.Vector2(-120, -35f)},
        {"Favo0_Set1_4", new UnityEngine.Vector2(0f, -35f)},
        {"Favo0_Set1_5", new UnityEngine.Vector2(120, -30f)},
        {"Favo0_Set1_6", new UnityEngine.Vector2(-120, -185)},
        {"Favo0_Set1_7", new UnityEngine.Vector2(0f, -175)},
        {"Favo0_Set1_8", new UnityEngine.Vector2(120, -175)},
        {"Favo1_Set0_0", new UnityEngine.Vector2(-120, 120)},
        {"Favo1_Set0_1", new UnityEngine.Vector2(0f, 120)},
        {"Favo1_Set0_2", new UnityEngine.Vector2(120, 113)},
        {"Favo1_Set0_3", new UnityEngine.Vector2(-120, -40)},
        {"Favo1_Set0_4", new UnityEngine.Vector2(0f, -30)},
        {"Favo1_Set0_5", new UnityEngine.Vector2(120, -33)},
        {"Favo1_Set0_6", new UnityEngine.Vector2(-120, -175f)},
        {"Favo1_Set0_7", new UnityEngine.Vector2(0f, -175)},
        {"Favo1_Set0_8", new UnityEngine.Vector2(120, -175)},
        {"Favo1_Set1_0", new UnityEngine.Vector2(-120f, 118f)},
        {"Favo1_Set1_1", new UnityEngine.Vector2(0, 106)},
        {"Favo1_Set1_2", new UnityEngine.Vector2(120f, 125f)},
        {"Favo1_Set1_3", new UnityEngine.Vector2(-120, -38f)},
        {"Favo1_Set1_4", new UnityEngine.Vector2(0f, -35f)},
        {"Favo1_Set1_5", new UnityEngine.Vector2(120f, -38f)},
        {"Favo1_Set1_6", new UnityEngine.Vector2(-120, -182f)},
        {"Favo1_Set1_7", new UnityEngine.Vector2(0, -182)},
        {"Favo1_Set1_8", new UnityEngine.Vector2(120f, -170)},
        {"Favo2_Set0_0", new UnityEngine.Vector2(-127, 114)},
        {"Favo2_Set0_1", new UnityEngine.Vector2(-10, 120f)},
        {"Favo2_Set0_2", new UnityEngine.Vector2(120f, 115f)},
        {"Favo2_Set0_3", new UnityEngine.Vector2(-120, -27f)},
        {"Favo2_Set0_4", new UnityEngine.Vector2(0f, -30f)},
        {"Favo2_Set0_5", new UnityEngine.Vector2(118, -25f)},
        {"Favo2_Set0_6", new UnityEngine.Vector2(-120, -170)},
        {"Favo2_Set0_7", new UnityEngine.Vector2(0f, -173f)},
        {"Favo2_Set0_8", new UnityEngine.Vector2(125f, -160)},
        {"Favo2_Set1_0", new UnityEngine.Vector2(-120, 106)},
        {"Favo2_Set1_1", new UnityEngine.Vector2(0f, 129.5f)},
        {"Favo2_Set1_2", new UnityEngine.Vector2(120f, 101.5f)},
        {"Favo2_Set1_3", new UnityEngine.Vector2(-120, -38f)},
        {"Favo2_Set1_4", new UnityEngine.Vector2(0f, -35f)},
        {"Favo2_Set1_5", new UnityEngine.Vector2(120, -33)},
        {"Favo2_Set1_6", new UnityEngine.Vector2(-120, -167)},
        {"Favo2_Set1_7", new UnityEngine.Vector2(0f, -180f)},
        {"Favo2_Set1_8", new UnityEngine.Vector2(120f, -180)},
    };


    /// <summary>
    /// Channels are written as 0–255 values divided by 255 because Unity's Color takes floats from
    /// 0 to 1; alpha defaults to 1.
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<string, UnityEngine.Color> CoinColor = new System.Collections.Generic.Dictionary<string, UnityEngine.Color>
    {
        {"Coin_Def", new UnityEngine.Color(255f / 255f, 254f / 255f, 220f / 255f) },               // Coin Color
        {"Coin_Big", new UnityEngine.Color(250f / 255f, 203f / 255f, 17f / 255f) },                // Biggest Color
        {"Coin_2", new UnityEngine.Color(41f / 255f, 170f / 255f, 243f / 255f) },                  // First Coin Color
        {"Coin_3", new UnityEngine.Color(124f / 255f, 193f / 255f, 23f / 255f) },                  // Second Coin Color
        {"Coin_4", new UnityEngine.Color(180f / 255f, 123f / 255f, 248f / 255f) },                 // Third Coin Color
        {"Coin_5", new UnityEngine.Color(225f / 255f, 79f / 255f, 147f / 255f) },                  // Fourth Coin Color
        {"Diamond", new UnityEngine.Color(13f / 255f, 192f / 255f, 26f / 255f) }                   // Diamond Color
    };

    /// <summary>
    /// Mid gray, fully opaque; WhiteColor is full white.
    /// </summary>
    public static readonly UnityEngine.Color DarkColor = new UnityEngine.Color(0.5019608f, 0.5019608f, 0.5019608f, 1f);
    public static readonly UnityEngine.Color WhiteColor = new UnityEngine.Color(1f, 1f, 1f, 1f);

    #endregion

    #region Set Info
    public static SizeType SizeType = SizeType.None;
    public static ScaleType ScaleType = ScaleType.None;

    /// <summary>
    /// Both flags start false.
    /// </summary>
    public static bool IsCalcSize = false;

    public static bool IsCalcScale = false;
    #endregion

    #region Const functional method
    // Get Current Aspect
    public static float CurrentAspect
    {
        get
        {
            // The float cast avoids integer division, so 480/800 gives 0.6 rather than 0.
            return (float)ScreenWidthS / ScreenHeightS;
        }
    }

    // Get Size Factor
    public static float SizeFactor
    {
        get
        {
            // Maps aspect to a size multiplier that equals 1 at the reference. With the S sizes
            // set to 1080×1920 the aspect is 0.5625, giving (0.5625 - 0.6) * 1.6 + 1 = 0.94.
            return (CurrentAspect - NormalAspect) * 1.6f + 1f;
        }
    }

    // Calculate Width Aspect
    public static float WidthAspect
    {
        get
        {
            // Reference width over actual width: an actual width of 960 gives 0.5, and the initial
            // 480 gives 1.
            return ScreenWidth / (float)ScreenWidthS;
        }
    }

    // Calculate Height Aspect
    public static float HeightAspect
    {
        get
        {
            // The same ratio for height; an actual height of 1600 gives 0.5.
            return ScreenHeight / (float)ScreenHeightS;
        }
    }

    // Get Scale Factor
    public static float ScaleFactor
    {
        get
        {
            // Like SizeFactor, but it divides by 0.607 instead of multiplying by 1.6: an aspect of
            // 0.5625 gives -0.0375 / 0.607 + 1 ≈ 0.938.
            return (CurrentAspect - NormalAspect) / (0.455f + 0.152f) + 1f;
        }
    }
    #endregion
}
