// What a goal counts; Unknown = no goal kind (default of VB.CheckGoal).
public enum GoalTargetType
{
    Unknown = 0,
    Bonus,
    ActiveSlot,
    GetBig,
    GetCoinBox,
    GetEgg,
    GetExp,
    GetFavo,
    GetSlot,
    GetSpider,
    GetSpin,
    GetWords,
    PushBomb,
    Shake,
    UseProps,
    UseSpider
}
