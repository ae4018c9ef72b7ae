// The start. It does the engine's part and nothing more: it builds the objects of the first
// scene (SplashScene) that the scripts look up by name or component, starts the game's servers
// stand-in and points http_proxy at it, runs frames until GardenScene is the active scene, then
// sends OnApplicationQuit and prints what happened.
using System;
using System.IO;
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
            string tip = null, scene = null;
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
