public static class WeeklyMissionModel
{
    // Achievement slots (VB.AchieveAddFactor index = AchievementList AItem Id).
    public static class FlagID
    {
        public const int DailyReward = 1;
    }
}
