// State of the spider claw; None (0) = idle.
public enum SpiderState
{
    None = 0,
    Stand,
    Locking,
    Down,
    Catch,
    Move,
    Drop,
    Up
}
