// Stand-in for the Unity engine: namespaces the game names only in using lines.
// A namespace exists for another assembly only through a type in it, hence the empty internal classes.
namespace UnityEngine.SceneManagement { internal static class Namespace { } }
namespace UnityEngine.Video { internal static class Namespace { } }
namespace UnityEngine.Networking { internal static class Namespace { } }
