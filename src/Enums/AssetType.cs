// VB.PlayerAssetChange type codes, passed as plain ints (same numbers as CoinInType).
public static class AssetType
{
    public const int Coin = 1;
    public const int Diamond = 2;
    public const int Exp = 3;
    public const int Wall = 4;
    public const int Push = 5;
    public const int Spider = 6;
    public const int Slot = 7;
}
