// Achievement slots (index into PlayerAchieve arrays and AchievementList AItem Id).
public enum AchievementEnum
{
    TOTALFAVO = 15,
    SELLFAVO = 19
}
