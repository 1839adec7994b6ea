// Replacement of the SmartSlicer2D library: objects whose collider shape is carved by polygons (Clipper2), and their meshes.
using System.Collections.Generic;
using Clipper2Lib;
using UnityEngine;

namespace SmartSlicer2D
{
    public class Slice2D
    {
        public List<Polygon> polygons = new List<Polygon>();
    }

    public class Slicer2D : MonoBehaviour
    {
        static readonly List<Slicer2D> live = new List<Slicer2D>();

        public static List<Slicer2D> GetList() => new List<Slicer2D>(live);

        void OnEnable() => live.Add(this);
        void OnDisable() => live.Remove(this);
        void OnDestroy() => live.Remove(this);

        public Slice2D PolygonSlice2(Polygon worldPolygon)
        {
            var result = new Slice2D();
            PathsD shape = Polygon.CreateFromCollider(gameObject).Map(ToWorld).ToPaths(), cut = worldPolygon.ToPaths();
            if (Clipper.Intersect(shape, cut, FillRule.EvenOdd, 4).Count == 0) return result;
            var clipper = new ClipperD(4);
            clipper.AddSubject(shape);
            clipper.AddClip(cut);
            var tree = new PolyTreeD();
            clipper.Execute(ClipType.Difference, FillRule.EvenOdd, tree);
            Polygon.Collect(tree, result.polygons);
            return result;
        }

        public void PerformResult(List<Polygon> pieces)
        {
            var objects = new List<GameObject> { gameObject };
            for (int i = 1; i < pieces.Count; i++)
                objects.Add(transform.parent != null ? Instantiate(gameObject, transform.parent) : Instantiate(gameObject));
            for (int i = 0; i < pieces.Count; i++)
            {
                Slicer2D s = objects[i].GetComponent<Slicer2D>();
                s.SetShape(pieces[i].Map(s.ToLocal));
            }
        }

        void SetShape(Polygon local)
        {
            PolygonCollider2D pc = GetComponent<PolygonCollider2D>();
            if (pc == null)
            {
                pc = gameObject.AddComponent<PolygonCollider2D>();
                BoxCollider2D box = GetComponent<BoxCollider2D>();
                if (box != null) Destroy(box);
                CircleCollider2D circle = GetComponent<CircleCollider2D>();
                if (circle != null) Destroy(circle);
            }
            pc.pathCount = 1 + local.holesList.Count;
            pc.SetPath(0, local.Points());
            for (int i = 0; i < local.holesList.Count; i++) pc.SetPath(i + 1, local.holesList[i].Points());
            if (GetComponent<MeshFilter>() != null) PolygonGenerator2D.GenerateMesh(gameObject, local, Vector2.zero);
        }

        Vector2 ToWorld(Vector2 p)
        {
            Vector3 s = transform.lossyScale;
            float a = transform.eulerAngles.z * Mathf.Deg2Rad, x = p.x * s.x, y = p.y * s.y;
            return new Vector2(x * Mathf.Cos(a) - y * Mathf.Sin(a) + transform.position.x, x * Mathf.Sin(a) + y * Mathf.Cos(a) + transform.position.y);
        }

        Vector2 ToLocal(Vector2 p)
        {
            Vector3 s = transform.lossyScale;
            float a = -transform.eulerAngles.z * Mathf.Deg2Rad, x = p.x - transform.position.x, y = p.y - transform.position.y;
            return new Vector2((x * Mathf.Cos(a) - y * Mathf.Sin(a)) / s.x, (x * Mathf.Sin(a) + y * Mathf.Cos(a)) / s.y);
        }
    }

    public static class Slicer2DController
    {
        public static Vector2f GetMousePosition() => new Vector2f((Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition));
    }

    public static class PolygonGenerator2D
    {
        public static Mesh GenerateMesh(GameObject go, Polygon polygon, Vector2 uvOffset)
        {
            MeshFilter filter = go.GetComponent<MeshFilter>();
            if (filter == null) filter = go.AddComponent<MeshFilter>();
            if (go.GetComponent<MeshRenderer>() == null) go.AddComponent<MeshRenderer>();
            int n = polygon.pointsList.Count;
            var vertices = new Vector3[n];
            var uv = new Vector2[n];
            var triangles = new int[System.Math.Max(0, n - 2) * 3];
            for (int i = 0; i < n; i++)
            {
                vertices[i] = polygon.pointsList[i].Get();
                uv[i] = polygon.pointsList[i].Get() + uvOffset;
            }
            for (int i = 1; i < n - 1; i++)
            {
                triangles[i * 3 - 3] = 0;
                triangles[i * 3 - 2] = i;
                triangles[i * 3 - 1] = i + 1;
            }
            var mesh = new Mesh { vertices = vertices, triangles = triangles, uv = uv };
            filter.mesh = mesh;
            return mesh;
        }
    }

    public class JointRenderer2D : MonoBehaviour
    {
        public Color color;
    }
}
