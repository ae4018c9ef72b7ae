// Kind of HUD prop button.
public enum PropsCate
{
    Wall,
    Push,
    Spider,
    SlotLarger,
    GiftBox
}
