// Contents of a special package item (config attribute Type).
public enum PackageType
{
    CoinRain,
    Favo,
    Shake,
    Wall,
    Push,
    Spider,
    SlotMax
}
