// Stand-ins for Unity namespaces that scripts import without calling anything in them; one
// member-less type each, so the using lines resolve. Written for this project, not the engine's code.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
    }
}

namespace UnityEngine.TextCore
{
    public struct FaceInfo
    {
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
