// Shop tab.
public enum MallType
{
    Coins,
    Gems,
    Props
}
