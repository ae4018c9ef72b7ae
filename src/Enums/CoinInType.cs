// VB.PlayerAssetChange type codes (see AssetType).
public enum CoinInType
{
    Coin = 1,
    Diamond = 2,
    Exp = 3,
    Wall = 4,
    Plate = 5,
    Spider = 6,
    Slots = 7,
    Gift = 8
}
