// Kind of shop tile.
public enum ShopType
{
    Coins,
    Gems,
    Props
}
