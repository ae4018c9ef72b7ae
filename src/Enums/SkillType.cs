// Skills; the value is the SkillDetail Id in the config.
public enum SkillType
{
    CoinCapacity = 1,
    FillCoinSpeed = 2,
    OfflineCoinGain = 3,
    OnlineCoinGain = 4,
    SilderPushDistance = 7,
    WallTime = 6
}
