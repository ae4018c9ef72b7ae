// How CanvasHelper fits the screen aspect.
public enum ScaleType
{
    None,
    CalcWidth,
    CalcHeight
}
