using System;
using System.Collections.Generic;
using System.Linq;
using Language;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Rules the game's own types carry: config spellings, achievement slots, saved lists.</summary>
    public class RulesTests
    {
        /// <summary>A new save, as GameData's constructor needs the time manager.</summary>
        internal static GameData NewSave()
        {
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
                foreach (GoalItem goal in config.Goal.GoalItem)
                {
                    Assert.Equal(goal.Reward.Length, goal.RewardType.Length);
                    foreach (string need in goal.Need.GetStringList())
                        Assert.True(need.StartsWith("Favo") ? config.NewFavItemList.NewFavItems.Any(f => f.Name == need)
                            : XmlConfigManager.Init.GetItem<Item>(need) != null, need);
                }

                // Every SkillType reaches its SkillDetail; SilderPushDistance (7) takes 2 % off 60.
                new GameObject("SkillManager").AddComponent<SkillManager>();
                GameDataManager.GameData = NewSave();
                VB.ReloadData();
                VB.Init.InitSkillList();
                foreach (SkillType type in Enum.GetValues(typeof(SkillType)))
                {
                    VB.Init.SkillList[(int)type] = 1;
                    Assert.NotEqual(0f, SkillManager.Instance.GetSkillGain(type));
                }
                Assert.Equal(58, VB.Init.SilderPushDistance);
            }
        }

        [Fact]
        public void AchievementSlotsAreDistinctAndEachCompletesOnlyItsOwnEntry()
        {
            using (new World())
            {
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
                Assert.Equal(items.Count, GameDataManager.GameData.PlayerAchieve.IsGetReward.Length);
                foreach (int slot in slots)
                    VB.Init.AchieveAddFactor(slot, items[slot].TargetCount[0]);
                Assert.Equal(slots.OrderBy(s => s),
                    Enumerable.Range(0, items.Count).Where(i => GameDataManager.GameData.PlayerAchieve.IsGetReward[i]));
                for (int i = 0; i < items.Count; i++)
                {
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
                new GameObject("GameDataManager").AddComponent<GameDataManager>();
                GameDataManager.GameData = NewSave();
                VB.ReloadData();
                VB.Init.InitFav();
                VB.Init.InitNewFavItem();
                VB.Init.InitSkillList();
                VB.Init.GardenFav["Favo2_Set1_4"] = 3;
                VB.Init.NewFavItemList[5] = 12;
                VB.Init.SkillList[7] = 2;
                var garden = new Dictionary<string, int>(VB.Init.GardenFav);
                var favs = new Dictionary<int, int>(VB.Init.NewFavItemList);
                var skills = new Dictionary<int, int>(VB.Init.SkillList);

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
    }
}
