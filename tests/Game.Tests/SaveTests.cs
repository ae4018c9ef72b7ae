/*
 * Checks how the save is stored and restored. GameDataManager writes the whole GameData as
 * encrypted XML under one PlayerPrefs key and falls back to a fresh GameData when that value is
 * damaged. Persistence stores JSON encrypted per key. A pause saves, and a resume after a long
 * absence reboots through the splash and pays offline coins once. Plain PlayerPrefs reads and the
 * PlayerPrefs.json file on disk show no plain text, while CryptoPrefs reads it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        // GameDataManager's key for the whole save.
        const string SaveKey = "GardenDozer";

        [Fact]
        public void GameDataSavesEncryptedAndLoadsBackEqual()
        {
            using (var world = new World())
            {
                // The first scene is built before GameDataManager.Init is used.
                FirstScene.Build();
                VB.ReloadData();
                GameDataManager.GameData = new GameData { PlayerCoins = 1234, PlayerDiamond = 56, PlayerLevel = 7 };
                var houseFav = new Dictionary<string, int> { { "Coin_Def", 3 }, { "Diamond", 1 } };
                var newFav = new Dictionary<int, int> { { 1, 4 }, { 2, 0 } };
                var skills = new Dictionary<int, int> { { 1, 2 }, { 3, 0 } };
                // The dictionaries are set through VB, so SaveData has to carry them into GameData
                // for the load below to find them there.
                VB.Init.HouseFav = houseFav;
                VB.Init.NewFavItemList = newFav;
                VB.Init.SkillList = skills;

                GameDataManager.Init.SaveData();
                // The stored value is Base64 ciphertext; CryptoPrefs reads back the XML text.
                Assert.Contains("<PlayerCoins>1234</PlayerCoins>", CryptoPrefs.GetString(SaveKey, null));
                // The raw PlayerPrefs value lacks the tag, so the XML is not stored in the clear.
                Assert.DoesNotContain("<PlayerCoins>", PlayerPrefs.GetString(SaveKey));
                // The file under world.SaveFolder is checked as well, for a field name and for a
                // dictionary key.
                string file = File.ReadAllText(Path.Combine(world.SaveFolder, "PlayerPrefs.json"));
                Assert.DoesNotContain("PlayerCoins", file);
                Assert.DoesNotContain("Coin_Def", file);

                // Clearing GameData first makes sure the compared values come from LoadData and
                // not from the old object.
                GameDataManager.GameData = null;
                GameDataManager.Init.LoadData();
                GameData data = GameDataManager.GameData;
                Assert.Equal(new[] { 1234, 56, 7 }, new[] { data.PlayerCoins, data.PlayerDiamond, data.PlayerLevel });
                // The loaded save holds these as its own list types, converted back to
                // dictionaries for comparison.
                Assert.Equal(houseFav, data.HouseFav.ToDictionary());
                Assert.Equal(newFav, data.NewFavItemList.ToIntDictionary());
                Assert.Equal(skills, data.SkillList.ToIntDictionary());
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void DamagedSaveFallsBackToANewGameData()
        {
            using (var world = new World())
            {
                FirstScene.Build();
                // Not decryptable (edited by hand), and decryptable but cut short.
                PlayerPrefs.SetString(SaveKey, "PlayerCoins=999999");
                GameDataManager.Init.LoadData();
                // The fallback shows as the config's starting coin count instead of 999999.
                Assert.Equal(XmlConfigManager.Init._XmlConfig.Common.SetUpCoinCount, GameDataManager.GameData.PlayerCoins);
                // Written through CryptoPrefs, so it decrypts, but the text is not complete XML
                // and cannot be read as a GameData.
                CryptoPrefs.SetString(SaveKey, "?xml version=\"1.0\"?><GameData><PlayerCoins>999999</Player");
                GameDataManager.Init.LoadData();
                Assert.Equal(XmlConfigManager.Init._XmlConfig.Common.SetUpCoinCount, GameDataManager.GameData.PlayerCoins);
                Assert.Empty(world.Errors);
            }
        }

        [Fact]
        public void PersistenceStoresJsonEncryptedAndReadsItBack()
        {
            using (new World())
            {
                var letters = new Dictionary<string, int> { { "L", 1 }, { "U", 2 } };
                Persistence.Save("Letters", letters);
                // Plain JSON would quote the key "L"; the stored string must not show it.
                Assert.DoesNotContain("\"L\"", PlayerPrefs.GetString("Letters"));
                Assert.Equal(letters, Persistence.Get<Dictionary<string, int>>("Letters"));
                // After RemoveKey, ExistKey must report the key as gone.
                Persistence.RemoveKey("Letters");
                Assert.False(Persistence.ExistKey("Letters"));
            }
        }

        [Fact]
        public void PauseSavesAndResumeAfterALongAbsenceReloadsThroughTheSplashPayingOfflineCoinsOnce()
        {
            using (var world = new World())
            using (var servers = GameServers.StartAsProxy())
            {
                Assert.True(World.BootToGarden());
                // A fresh boot has not saved yet; the key appears only once the game is paused.
                Assert.False(PlayerPrefs.HasKey(SaveKey));
                GameDataManager.GameData.PlayerCoins = 10;
                Player.Pause(true);
                Assert.True(PlayerPrefs.HasKey(SaveKey));

                // Back an hour later (mid-interval, as the server's time is whole seconds): the time
                // server says so, and the absence is past ReCheckNetwork.
                const int away = 3630;
                // The time route answers the current Unix seconds plus away, so the game sees 3630
                // s pass on resume.
                servers.Route("time.example", "/time", r => Response.Text(DateTimeOffset.UtcNow.AddSeconds(away).ToUnixTimeSeconds().ToString()));
                var common = XmlConfigManager.Init._XmlConfig.Common;
                float recheck = common.ReCheckNetwork;
                // ReCheckNetwork is zeroed only around the resume and restored in finally, because
                // the config object is shared.
                common.ReCheckNetwork = 0f;
                try
                {
                    Player.Pause(false);
                }
                finally
                {
                    common.ReCheckNetwork = recheck;
                }
                // The splash must come within 5 seconds, and the garden after it.
                Assert.True(World.RunUntilScene("SplashScene", 5f));
                Assert.True(World.RunUntilScene("GardenScene"));
                Player.Run(1f);
                // LaunchCount 2 is the first boot plus the relaunch through the splash.
                Assert.Equal(2, GameDataManager.GameData.LaunchCount);
                int paid = GameDataManager.GameData.PlayerCoins - 10;
                // The (int) cast keeps whole intervals only: with an interval of 600 s, 3630 s
                // would give 6 intervals times OfflineCoinCount.
                Assert.Equal((int)(away / VB.Init.OfflineIntervals) * common.OfflineCoinCount, paid);

                // An immediate pause and resume is a short absence, so the coins must not change
                // again.
                Player.Pause(true);
                Player.Pause(false);
                Player.Run(1f);
                Assert.Equal(10 + paid, GameDataManager.GameData.PlayerCoins);
                Assert.Empty(world.Errors);
            }
        }
    }
}
