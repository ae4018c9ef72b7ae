// Achievement slots (VB.AchieveAddFactor index = AchievementList AItem Id) of the golden eggs screen.
public static class EnumAchievement
{
    public const int GoldEggs = 17;
    public const int Egg = 18;
}
