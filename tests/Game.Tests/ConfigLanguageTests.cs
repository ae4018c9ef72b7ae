/*
 * Checks numbers and texts that the game's scripts take from its configuration and language
 * tables: experience per level, coin drops, texts with arguments, the fallback to English, a
 * language chosen from the system culture, a saved language applied at the splash, and a settings
 * panel that tweens while the game is paused. The tests share static state:
 * GameDataManager.GameData, LanguageService.Instance.Language, CurrentLanguage and
 * CultureInfo.CurrentUICulture. The language tests put these back at the end so that later tests
 * start with no language set.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Language;
using ServerStandIn;
using Style;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The configuration and the language tables, read by the game's own scripts.</summary>
    public class ConfigLanguageTests
    {
        [Fact]
        public void LevelExpAndCoinDropsComeFromTheConfiguration()
        {
            using (new World())
            {
                // A fresh save from RulesTests gives level and goal a known starting point before
                // they are changed.
                GameDataManager.GameData = RulesTests.NewSave();
                GameDataManager.GameData.PlayerLevel = 3;
                GameDataManager.GameData.CurrentGoalIndex = 0;
                Assert.Equal(120f, VB.Init.NextLevelExp);
                // Past LevelExp formula (20) each level needs interval (120) more.
                GameDataManager.GameData.PlayerLevel = 23;
                // Level 23 is 3 levels past 20. The base of 1350 plus 3 × 120 gives 1710.
                Assert.Equal(1350f + 3 * 120f, VB.Init.NextLevelExp);

                // Seven inserts: CoinList's first coin, an exp coin on count 5 (ExpCoin interval 10,
                // offset 5), and once the coin goal 0 needs, found by GetItem and dropped at 0.2 s.
                var drops = new List<(string name, float delay)>();
                for (int i = 0; i < 7; i++)
                    SpecialManager.GetInstance().PutIn(Vector3.zero, (item, pos, delay) => drops.Add((item.Name, delay)));
                Assert.Equal(6, drops.Count(d => d == ("Coin_Def", 0f)));
                Assert.Single(drops, d => d.name.StartsWith("Coin_Exp") && d.delay == 0f);
                Assert.Single(drops, d => d == ("Coin_CallBig", 0.2f));
                // Six plain coins plus one exp coin account for the seven inserts. The goal's
                // CallBig coin makes the total 8.
                Assert.Equal(8, drops.Count);
            }
        }

        [Fact]
        public void TextsFillTheirArgumentsAndFallBackWhenMissing()
        {
            using (new World())
            {
                LanguageService.Instance.Language = new LanguageInfo("English");
                new GameObject("BackKeyManager").AddComponent<BackKeyManager>();
                var panel = new GameObject("SocialPanel");
                var content = FirstScene.Child(FirstScene.Child(FirstScene.Child(panel, "panel"), "bg"), "content").AddComponent<Text>();
                // The panel is deactivated before the component is added, so SocialPanel does not
                // start until its Name has been set.
                panel.SetActive(false);
                panel.AddComponent<SocialPanel>().Name = "Ann";
                panel.SetActive(true); // shown once its name is set, as SocialManager does
                Player.Frame();
                Assert.Equal("Hello, Ann!", content.text);

                Assert.Equal("Source_Moon", LanguageService.Instance.GetFromFile("Favo", "Source_Moon", "Source_Moon"));
                // A language without tables of its own reads the English ones.
                LanguageService.Instance.Language = new LanguageInfo("German");
                Assert.Equal("Collect treasures", LanguageService.Instance.GetFromFile("UI", "DQP.Favo"));
                // Clearing the language lets the culture checks below decide it afresh.
                LanguageService.Instance.Language = null;

                // With no saved language, a language chosen on a Chinese system holds.
                CultureInfo system = CultureInfo.CurrentUICulture;
                CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
                // With GameData null there is no saved language. SetLanguage(null) then falls back
                // to the zh-CN system culture, which gives Chinese.
                GameDataManager.GameData = null;
                CurrentLanguage.SetLanguage(null);
                Assert.Equal("Chinese", CurrentLanguage.Language);
                CurrentLanguage.SetLanguage("English");
                Assert.Equal("English", CurrentLanguage.Language);
                CurrentLanguage.SetLanguage(null);
                // The system culture is restored so that later tests do not run under zh-CN.
                CultureInfo.CurrentUICulture = system;
            }
        }

        [Fact]
        public void SavedLanguageRedrawsActiveTextsAtTheSplashAndIsKeptByTheSave()
        {
            using (new World())
            using (GameServers.StartAsProxy())
            {
                try
                {
                    GameDataManager.GameData = null;
                    LanguageService.Instance.Language = new LanguageInfo("English");
                    // The only saved choice is the Chinese one in CryptoPrefs, while the service
                    // starts in English.
                    CryptoPrefs.SetString("Language", "Chinese");
                    var label = new GameObject("label");
                    label.AddComponent<Text>();
                    label.AddComponent<FontHelper>().style = TextStyle.Localized;
                    var text = label.AddComponent<LanguageText>();
                    text.SetText("UI", "LevelInfo", 4, 70);
                    // Before the splash, the text is in English, with 4 and 70 filled in as
                    // arguments.
                    Assert.Equal("Level 4 in 70 exp", text.Text.text);

                    FirstScene.Build();
                    Player.Frame();
                    // After the first scene is built and one frame passes, the same active
                    // LanguageText is redrawn with its arguments in the saved language. FontHelper
                    // with TextStyle.Localized also switches its font.
                    Assert.Equal("还需 70 经验升到 4 级", text.Text.text);
                    Assert.Equal("华康海报体W12", text.Text.font.name);
                    // The splash tip must contain at least one character in the CJK range U+4E00
                    // to U+9FFF.
                    Assert.Matches("[\u4e00-\u9fff]", GameObject.Find("tips").GetComponent<Text>().text);

                    // The loader is given up to 30 s to reach step 6. By then the save exists,
                    // holds the language, and the prefs still hold it.
                    Assert.True(Player.RunUntil(() => LoadingOrder.Instance.LoadingStep >= 6, 30f));
                    Assert.Equal("Chinese", GameDataManager.GameData.Language);
                    Assert.Equal("Chinese", CryptoPrefs.GetString("Language", string.Empty));
                }
                finally
                {
                    LanguageService.Instance.Language = null;
                    // Clearing both settings in finally means later tests start with no language,
                    // even when an assert here fails.
                    CurrentLanguage.SetLanguage(null);
                }
            }
        }

        [Fact]
        public void SettingsPanelSlidesOnUnscaledTimeAndClosesWithItsLanguagePanel()
        {
            using (new World())
            {
                GameDataManager.GameData = RulesTests.NewSave();
                GameDataManager.GameData.Language = "Traditional";
                new GameObject("BackKeyManager").AddComponent<BackKeyManager>();
                var audio = new GameObject("AudioManager");
                audio.AddComponent<AudioSource>();
                audio.AddComponent<AudioManager>();

                var mask = FirstScene.Child(new GameObject("cvs_Main"), "SettingPanel");
                mask.AddComponent<Image>();
                mask.AddComponent<Button>();
                var bg = FirstScene.Child(mask, "bg");
                bg.transform.position = new Vector3(-300f, 0f, 0f);
                foreach (string name in new[] { "btn_music", "btn_sound", "btn_notice" })
                    FirstScene.Child(bg, name).AddComponent<Image>().gameObject.AddComponent<Button>();
                FirstScene.Child(bg, "lb_version").AddComponent<Text>();
                var setting = FirstScene.Child(mask, "btn_setting");
                FirstScene.Child(setting, "gear");
                var panel = mask.AddComponent<SettingPanelScript>();
                panel.CountryIcon = new GameObject("icon").AddComponent<Image>();
                panel.btn_privacy = new GameObject("privacy").AddComponent<Button>();
                panel.selectLanguagePanel = FirstScene.Child(mask, "language");
                panel.selectLanguagePanel.SetActive(false);
                Player.Frame();
                // The country icon's sprite is named after the saved language.
                Assert.Equal("Traditional", panel.CountryIcon.sprite.name);

                // The game is paused while the panel is open: the tweens run on unscaled time.
                Time.timeScale = 0f;
                // Even with timeScale at 0, after 1 s the background has moved from -300 to 300
                // and the setting button to 570. The tweens therefore ran on unscaled time.
                panel.OnClick(1);
                Player.Run(1f);
                Assert.Equal(300f, bg.transform.position.x, 3);
                Assert.Equal(570f, setting.transform.position.x, 3);
                // OnClick(10) opens the language panel on top of the settings.
                panel.OnClick(10);
                Assert.True(panel.selectLanguagePanel.activeSelf);

                panel.OnClick(1);
                // One close click hides the language panel at once. The background stays active
                // until its slide back ends.
                Assert.False(panel.selectLanguagePanel.activeSelf);
                Assert.True(bg.activeSelf);
                Player.Run(1f);
                Assert.False(bg.activeSelf);
                Assert.Equal(-300f, bg.transform.position.x, 3);
                Assert.Equal(0f, setting.transform.position.x, 3);
                // Nothing is left on the back-key stack after both panels close.
                Assert.Empty(BackKeyManager.Init.Stack);
            }
        }
    }
}
