// Reward for completing letter words; NULL = nothing pending (saved in GameData).
public enum LetterRewardType
{
    NULL = 0,
    First,
    Second,
    Third,
    FirstAndSecond,
    SecondAndThird
}
