// Config attribute cate of a coin; Coin (0) is a plain coin, the value when the attribute is absent.
public enum CoinCategory
{
    Coin = 0,
    Diamond,
    Exp
}
