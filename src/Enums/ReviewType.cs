// Rate-us state; No (0) = not reviewed yet, as a new save holds.
public enum ReviewType
{
    No = 0,
    Yes,
    Achieve,
    Menu,
    Favo
}
