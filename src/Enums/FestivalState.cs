// Festival loader state.
public enum FestivalState
{
    LoadConfig,
    LoadAsset,
    Completed
}
