// The start. It does the engine's part and nothing more: it builds the objects of the first
// scene (SplashScene) that the scripts look up by name or component, starts the game's servers
// stand-in and points http_proxy at it, runs frames until GardenScene is the active scene, then
// sends OnApplicationQuit and prints what happened.
using System;
using System.IO;
using System.Linq;
using ServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static int Main()
    {
        Application.persistentDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "coin-pusher");
        using (var servers = GameServers.StartAsProxy())
        {
            Console.WriteLine("[host] game servers stand-in on " + servers.ProxyUrl);
            FirstScene.Build();
            var tips = GameObject.Find("tips").GetComponent<Text>();
            string tip = string.Empty, scene = null;
            int step = -1;
            bool reached = Player.RunUntil(() =>
            {
                if (tips != null && tips.text != tip)
                    Console.WriteLine("[host] splash tip: " + (tip = tips.text));
                if (LoadingOrder.Instance.LoadingStep != step)
                {
                    step = LoadingOrder.Instance.LoadingStep;
                    Console.WriteLine("[host] loading step " + step + ", progress " + LoadingOrder.Instance.Progress);
                }
                if (SceneManager.GetActiveScene().name != scene)
                    Console.WriteLine("[host] active scene: " + (scene = SceneManager.GetActiveScene().name));
                return scene == "GardenScene";
            }, 120f);
            var festival = FestivalConfigManager.Init;
            Console.WriteLine("[host] festival " + (festival.Festival == null ? "not loaded" : festival.Festival.Key + ", assets "
                + festival.Assets.Count(a => a.Value != null) + "/" + festival.Assets.Count + ", rewards "
                + string.Join(" ", GameDataManager.GameData.Festival.Items.Select(i => i.Type + " x" + i.Count))));
            var offer = OfferConfigManager.Init;
            Console.WriteLine("[host] offer " + offer.State + ": " + (offer.FirstItem != null ? "first purchase " + offer.FirstItem.Key
                : offer.LimitItem != null ? "limited bonus " + offer.LimitItem.Key : "none"));
            // GardenScene's objects are not written, so PlayScene.Start, which sets the reports working, does not run.
            if (reached)
                ReportScript.Init.Working();
            Player.Run(1f);
            Console.WriteLine("[host] launch count " + GameDataManager.GameData.LaunchCount
                + ", coins " + GameDataManager.GameData.PlayerCoins + ", level " + GameDataManager.GameData.PlayerLevel);
            Player.Quit();
            Player.Frame();
            foreach (var line in servers.Log)
                Console.WriteLine("[host] served " + line);
            Console.WriteLine(reached ? "[host] reached GardenScene" : "[host] did not reach GardenScene");
            return reached ? 0 : 1;
        }
    }
}
