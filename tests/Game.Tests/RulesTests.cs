/*
 * Checks rules held by the game's own types and loaded config rather than by a scene. Config goals
 * must name real items, every skill type must give a gain, achievement slot constants must not
 * collide and must each complete only their own entry, saved favo and skill dictionaries must read
 * back unchanged, and skill items must be bought only for a shortfall. Tests build just the
 * managers they need on a World. Each assigns a fresh GameData from NewSave before calling
 * VB.ReloadData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Language;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Rules the game's own types carry: config spellings, achievement slots, saved lists.</summary>
    public class RulesTests
    {
        /// <summary>A new save, as GameData's constructor needs the time manager.</summary>
        internal static GameData NewSave()
        {
            // Only the component's presence matters here; the returned reference is dropped.
            new GameObject("TimeManager").AddComponent<TimeManager>();
            return new GameData();
        }

        [Fact]
        public void ConfigNamesOnlyKnownEnumValuesCoinsAndSkills()
        {
            using (new World())
            {
                // Loading parses every enum attribute (effect, cate, RewardType, TaskType, Type...) by name.
                var config = XmlConfigManager.Init._XmlConfig;
                // For each goal, the Reward and RewardType arrays must pair one to one, and each
                // need must resolve: names starting with "Favo" against NewFavItems, all others
                // through GetItem.
                foreach (GoalItem goal in config.Goal.GoalItem)
                {
                    Assert.Equal(goal.Reward.Length, goal.RewardType.Length);
                    // The need string is passed as the assertion message, so a failure names the
                    // entry that did not resolve.
                    foreach (string need in goal.Need.GetStringList())
                        Assert.True(need.StartsWith("Favo") ? config.NewFavItemList.NewFavItems.Any(f => f.Name == need)
                            : XmlConfigManager.Init.GetItem<Item>(need) != null, need);
                }

                // Every SkillType reaches its SkillDetail; SilderPushDistance (7) takes 2 % off 60.
                new GameObject("SkillManager").AddComponent<SkillManager>();
                // The SkillManager exists before the new save and the VB reload, and GetSkillGain
                // below is reached through its Instance.
                GameDataManager.GameData = NewSave();
                VB.ReloadData();
                VB.Init.InitSkillList();
                // Each type is set to level 1 before its gain is read; a zero gain fails, so no
                // enum value may fall through without a configured detail.
                foreach (SkillType type in Enum.GetValues(typeof(SkillType)))
                {
                    VB.Init.SkillList[(int)type] = 1;
                    Assert.NotEqual(0f, SkillManager.Instance.GetSkillGain(type));
                }
                // Read after the loop, when every skill, this one included, has been set to level
                // 1.
                Assert.Equal(58, VB.Init.SilderPushDistance);
            }
        }

        [Fact]
        public void AchievementSlotsAreDistinctAndEachCompletesOnlyItsOwnEntry()
        {
            using (new World())
            {
                // The slots come from five different constant sources; Distinct matching the array
                // length proves that no two share an index.
                int[] slots =
                {
                    CommonFactorType.LevelUpLvl, CommonFactorType.UseWall, CommonFactorType.UsePush,
                    CommonFactorType.UseSpider, CommonFactorType.UseSlotLarger, EnumAchievement.GoldEggs,
                    EnumAchievement.Egg, (int)AchievementEnum.TOTALFAVO, (int)AchievementEnum.SELLFAVO,
                    WeeklyMissionModel.FlagID.DailyReward
                };
                Assert.Equal(slots.Length, slots.Distinct().Count());
                var items = XmlConfigManager.Init._XmlConfig.AchievementList.AItem;
                GameDataManager.GameData = NewSave();
                VB.ReloadData();
                // IsGetReward holds one flag per configured AItem.
                Assert.Equal(items.Count, GameDataManager.GameData.PlayerAchieve.IsGetReward.Length);
                foreach (int slot in slots)
                    VB.Init.AchieveAddFactor(slot, items[slot].TargetCount[0]);
                // The flagged indexes, ascending, must equal the sorted slots, so no slot flags
                // another entry and no extra entry completes.
                Assert.Equal(slots.OrderBy(s => s),
                    Enumerable.Range(0, items.Count).Where(i => GameDataManager.GameData.PlayerAchieve.IsGetReward[i]));
                for (int i = 0; i < items.Count; i++)
                {
                    // Ids must equal list positions, which is what lets items[slot] above be
                    // indexed by slot; every entry's localized text must carry a {0} placeholder.
                    Assert.Equal(i, items[i].Id);
                    Assert.Contains("{0}", LanguageService.Instance.GetFromFile("UI", "Achieve" + i));
                }
            }
        }

        [Fact]
        public void SavedFavoAndSkillListsReadBackIntoTheSameDictionaries()
        {
            using (new World())
            {
                // SaveData below is called through GameDataManager.Init, so the component has to
                // exist first.
                new GameObject("GameDataManager").AddComponent<GameDataManager>();
                GameDataManager.GameData = NewSave();
                VB.ReloadData();
                VB.Init.InitFav();
                VB.Init.InitNewFavItem();
                VB.Init.InitSkillList();
                // One non-default value in each dictionary gives the round trip something to
                // prove.
                VB.Init.GardenFav["Favo2_Set1_4"] = 3;
                VB.Init.NewFavItemList[5] = 12;
                VB.Init.SkillList[7] = 2;
                // Copies are taken so the comparison is against the values before saving, not
                // against the dictionaries that the Init calls after the reload fill again.
                var garden = new Dictionary<string, int>(VB.Init.GardenFav);
                var favs = new Dictionary<int, int>(VB.Init.NewFavItemList);
                var skills = new Dictionary<int, int>(VB.Init.SkillList);

                // Saving, reloading VB and rerunning the three Init calls reads all three lists
                // back from the save.
                GameDataManager.Init.SaveData();
                VB.ReloadData();
                VB.Init.InitFav();
                VB.Init.InitNewFavItem();
                VB.Init.InitSkillList();
                Assert.Equal(garden, VB.Init.GardenFav);
                Assert.Equal(favs, VB.Init.NewFavItemList);
                Assert.Equal(skills, VB.Init.SkillList);
            }
        }
        [Fact]
        public void SkillItemsAreBoughtOnlyForAShortfallAndAFailedUpgradeKeepsEveryItem()
        {
            // ShopTests.Boot supplies the booted state, and its disposable is released with the
            // world at the end.
            using (var world = new World())
            using (ShopTests.Boot())
            {
                GameDataManager.GameData.PlayerLevel = 10;
                var root = new GameObject("SkillPanel");
                // Adds component T to the child that ShopTests.At gives for path under root.
                T Ui<T>(string path) where T : Component => ShopTests.At(root, path).AddComponent<T>();
                var panel = root.AddComponent<SkillPanel>();
                panel.ImageListPrefab = ShopTests.At(root, "images");
                var message = Ui<MessagePanel>("message");
                // A single LanguageText serves as both message fields, and one Text is shared
                // below by several labels: only the wiring matters, not distinct contents.
                message.Content = message.ButtonText = Ui<Text>("message/text").gameObject.AddComponent<LanguageText>();
                panel.messagePanel = message.gameObject;
                var source = Ui<FavSourcePanel>("source");
                source.NameText = source.CountText = source.SourceText = source.BuyPriceText = Ui<Text>("source/text");
                source.Icon = Ui<Image>("source/icon");
                source.btn_Buy = Ui<Button>("source/buy");
                source.btn_Sell = Ui<Button>("source/sell");
                var card = Ui<SkillCard>("card");
                card.SkillIcon = Ui<Image>("card/icon");
                card.SkillLevel = card.LevelDesc = card.SkillDesc = Ui<Text>("card/level/text");
                card.limitMask = ShopTests.At(root, "card/limit");
                card.StarList = new List<Image>();
                // Three item slots, each with an image, a count and a ready mark, built from the
                // same index range.
                card.FavItemImageList = Enumerable.Range(0, 3).Select(i => Ui<Image>("card/item" + i)).ToList();
                card.FavItemCountList = Enumerable.Range(0, 3).Select(i => Ui<Text>("card/count" + i)).ToList();
                card.FavItemReadyList = Enumerable.Range(0, 3).Select(i => Ui<Image>("card/ready" + i)).ToList();
                card.FavItemObjects = card.FavItemImageList.Select(i => i.gameObject).ToList();
                // The card is set up from the first SkillDetails entry.
                card.Init(XmlConfigManager.Init._XmlConfig.SkillList.SkillDetails[0]);

                // Skill 1 needs two of item 1: one is missing when the panel opens, then four land.
                VB.Init.NewFavItemList[1] = 1;
                // Holding 1 of the 2 needed when item 0 is clicked leaves a shortfall; raising the
                // count to 5 before OnClick(1) clears it (5 ≥ 2), so no gems are spent and the
                // count stays 5.
                card.FavItemClick(0);
                VB.Init.NewFavItemList[1] = 5;
                int gems = GameDataManager.GameData.PlayerDiamond;
                FavSourcePanel.Instance.OnClick(1);
                Assert.Equal(gems, GameDataManager.GameData.PlayerDiamond);
                Assert.Equal(5, VB.Init.NewFavItemList[1]);

                // Skill 2 needs two of item 2 and one of item 3: with item 3 missing, item 2 stays.
                VB.Init.NewFavItemList[2] = 2;
                VB.Init.NewFavItemList[3] = 0;
                // With item 3 at zero the upgrade throws; item 2 still at 2 and skill 2 still at
                // level 0 show that nothing was taken before the throw.
                Assert.Throws<Exception>(() => SkillManager.Instance.FinishSkillItem(2));
                Assert.Equal(2, VB.Init.NewFavItemList[2]);
                Assert.Equal(0, VB.Init.SkillList[2]);
                Assert.Empty(world.Errors);
            }
        }
    }
}
