using UnityEngine;

/// <summary>
/// Steps the boot on the splash screen. Step 0 starts the time sync (TimeManager sets 2 when it
/// ends, success or not); step 2 loads the configuration and the save (GameDataManager.InitData
/// sets 6); above 5 FestivalConfigManager checks the festival and leaves the splash for
/// GardenScene, setting Progress to 1. FestivalConfigManager.CheckFestival(true) sets 0 again.
/// </summary>
public class LoadingOrder : MonoBehaviour
{
    public static LoadingOrder Instance;

    public float Progress { get; set; }
    public int LoadingStep { get; set; }

    // The services below are started once; a reload only repeats the steps.
    private bool started;

    void Awake()
    {
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        switch (LoadingStep)
        {
            case 0:
                LoadingStep = 1;
                Progress = 0f;
                TimeManager.Init.InitStart();
                break;
            case 2:
                LoadingStep = 3;
                Progress = 0.1f;
                Debug.Log("Loading configuration and save");
                GameDataManager.Init.InitData();
                break;
            case 6:
                LoadingStep = 7;
                Progress = 0.2f;
                if (!started)
                {
                    started = true;
                    IAPInterface.Init.InitStart();
                    ADController.Init.InitStart();
                    FestivalConfigManager.Init.InitStart();
                }
                break;
        }
    }

    /// <summary>
    /// Restarts the boot from the splash screen, as after a long absence, with the game's state
    /// made anew (VB) so that the reloaded save pays its offline income as at a launch.
    /// </summary>
    public void ReLoad()
    {
        VB.ReloadData();
        FestivalConfigManager.Init.CheckFestival(true);
    }
}
