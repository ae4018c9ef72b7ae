// Scenes tracked by VB.IsPopScene.
public enum SceneCategory
{
    SplashScene
}
