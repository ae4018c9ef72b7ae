// What a dropped piece is.
public enum ItemGroup
{
    Coin,
    Favo,
    Letter
}
