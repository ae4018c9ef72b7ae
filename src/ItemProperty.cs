/// <summary>
/// One droppable piece (coin, favo item or letter) as SpecialManager hands it to the machine.
/// Name "NULL" marks a lookup miss.
/// </summary>
public class ItemProperty
{
    public string Name;
    public int exp;
    public int value;
    public SpecialEffect Effect;
    public ItemGroup Group;
    public CoinCategory Cate;
}
