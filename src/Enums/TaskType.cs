// Daily quest kinds; the name also forms the text key DQP.<name>.
public enum TaskType
{
    CollectCoin,
    CollectWord,
    Slot,
    UseCoin,
    Turntable,
    Egg,
    Favo,
    Ice
}
