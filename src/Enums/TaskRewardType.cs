// Reward kinds of daily rewards, daily quests, spin and festival gift boxes (config attribute names).
public enum TaskRewardType
{
    Coin,
    Diamond,
    Wall,
    Plate,
    Spider,
    WallCoin,
    PlateCoin,
    SpiderCoin,
    SlotLarger,
    SlotCoin
}
