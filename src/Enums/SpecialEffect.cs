// Effect of a coin or slot prize; NULL = none (the XML default). Config attributes hold the member names.
public enum SpecialEffect
{
    NULL = 0,
    Wall,
    Push,
    Spider,
    Ice,
    BigSlotBox,
    Egg,
    Spin,
    CallBig,
    Shake,
    CoinBox,
    FavBox,
    Coin150,
    LargeCoin,
    CoinRain,
    CallCoinBox,
    Bomb,
    Exp
}
