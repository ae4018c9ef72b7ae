// Currency of a rewarded-video prize.
public enum AchieveRewardType
{
    Coin,
    Diamond
}
