// Landing sound of a dropped piece; the name is the clip in Resources/Audios. None = silent.
public enum DropSound
{
    None,
    coin_drop,
    coin_big_drop,
    favo_drop
}
