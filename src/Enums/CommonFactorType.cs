// Achievement slots (VB.AchieveAddFactor index = AchievementList AItem Id); 0 is the player level slot.
public static class CommonFactorType
{
    public const int LevelUpLvl = 0;
    public const int UseWall = 11;
    public const int UsePush = 12;
    public const int UseSpider = 13;
    public const int UseSlotLarger = 14;
}
