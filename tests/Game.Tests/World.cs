using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in and the game's singletons are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A fresh engine with an empty save folder, and the errors logged meanwhile.</summary>
    public class World : IDisposable
    {
        public readonly List<string> Errors = new List<string>();
        public readonly string SaveFolder;

        public World()
        {
            Player.Reset();
            // The game's state (VB) is a plain static singleton: each test starts with a new one.
            VB.ReloadData();
            SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = SaveFolder;
            Application.logMessageReceived += OnLog;
        }

        /// <summary>Runs frames until the named scene is the active one (false after maxSeconds).</summary>
        public static bool RunUntilScene(string name, float maxSeconds = 60f)
        {
            return Player.RunUntil(() => SceneManager.GetActiveScene().name == name, maxSeconds);
        }

        /// <summary>Builds the first scene as the host does and boots to GardenScene.</summary>
        public static bool BootToGarden()
        {
            FirstScene.Build();
            return RunUntilScene("GardenScene");
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
                Errors.Add(condition + "\n" + stackTrace);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Player.Reset();
        }
    }
}
