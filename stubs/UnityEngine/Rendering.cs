// Stand-in for the Unity engine: renderers, sprites, meshes, particles and an orthographic camera (nothing is drawn).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Sprite : Object { }
    public class Material : Object { }

    public enum LineTextureMode { Stretch, Tile, DistributePerSegment, RepeatPerSegment }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public LineTextureMode textureMode { get; set; }
        public int numCornerVertices { get; set; }
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPositions(Vector3[] points) => Array.Copy(points, positions, Math.Min(points.Length, positions.Length));
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// In this stub, reading mesh returns the shared mesh itself. Unity's MeshFilter.mesh gives
        /// a per-object copy on first access, so an edit here reaches every user of the mesh.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 1f;
        /// <summary>
        /// Play does nothing in this stub; in Unity it starts the system emitting particles.
        /// </summary>
        public void Play() { }
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get => ps.duration; set => ps.duration = value; }
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    // Orthographic: the viewport (0,0)-(1,1) spans position ± (size × aspect, size).
    public class Camera : Behaviour
    {
        public static Camera main => Runtime.comps.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
        public float orthographicSize { get; set; } = 5f;
        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / (2 * HalfWidth) + 0.5f, (position.y - c.y) / (2 * orthographicSize) + 0.5f, position.z - c.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x / Screen.width - 0.5f) * 2 * HalfWidth, c.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + position.z);
        }
    }

    public static class RectTransformUtility
    {
        // UI positions are screen pixels, so the local point is the offset from the rect's position.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // This stub ignores the camera and the rect's rotation, scale and pivot, and always
            // returns true. Unity projects the point through the camera onto the rect's plane and
            // returns false when that fails.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
