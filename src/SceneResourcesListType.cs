/// <summary>
/// Resource lists of SceneResourcesRegistry.GetList.
/// </summary>
public enum SceneResourcesListType
{
    MainScene,
    Common,
    LevelCommon
}
