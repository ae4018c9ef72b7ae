// Kind of a festival asset (config attribute Type).
public enum AssetsType
{
    Prefab,
    Texture
}
