// Stand-in for the Unity engine: pointer input and the UI event system, whose state the host sets.
namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
    }

    public static class Input
    {
        internal static bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        internal static Vector2 pointer;
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static Vector3 mousePosition => pointer;
        /// <summary>
        /// Any index yields a touch whose fingerId is that index, while Unity throws for an index
        /// beyond touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { fingerId = index };
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        void OnEnable() => current = this;
        public bool IsPointerOverGameObject() => EngineHost.PointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => EngineHost.PointerOverUI;
    }
}
