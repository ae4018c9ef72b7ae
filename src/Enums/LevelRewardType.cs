// Level-up and goal reward kinds. 0..4 are the rollable level-up rewards and index Common.LevelUpBonus.
public enum LevelRewardType
{
    Coin = 0,
    Diamond = 1,
    Push = 2,
    Shake = 3,
    Wall = 4,
    Xp = 5,
    Spider = 6,
    SlotLarger = 7,
    XpDouble = 8,
    Gift = 9
}
