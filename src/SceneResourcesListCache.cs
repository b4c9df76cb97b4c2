using System.Collections.Generic;

/// <summary>
/// Runtime copies of SceneResourcesRegistry's lists, kept outside the asset so that using them
/// never changes it. Each list is null until the registry first fills it.
/// </summary>
public static class SceneResourcesListCache
{
    public static List<string> MainSceneResourcesCache;
    public static List<string> CommonResourcesCache;
    public static List<string> LevelCommonResourcesCache;
    public static List<SceneResourcesRegistry.LevelResInfo> LevelResourcesCache;
}
