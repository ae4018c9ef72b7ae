// How AdaptiveHelper fits the screen aspect.
public enum SizeType
{
    None,
    CalcWidth,
    CalcHeight
}
