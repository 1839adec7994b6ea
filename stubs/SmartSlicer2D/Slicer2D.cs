// Replacement of the SmartSlicer2D library: objects whose collider shape is carved by polygons (Clipper2), and their meshes.
using System.Collections.Generic;
using System.Linq;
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
        // The polygon and its holes, triangulated by Clipper2; each triangle has its own three vertices.
        public static Mesh GenerateMesh(GameObject go, Polygon polygon, Vector2 uvOffset)
        {
            MeshFilter filter = go.GetComponent<MeshFilter>();
            if (filter == null) filter = go.AddComponent<MeshFilter>();
            if (go.GetComponent<MeshRenderer>() == null) go.AddComponent<MeshRenderer>();
            Clipper.Triangulate(polygon.ToPaths(), 4, out PathsD triangles, true);
            var vertices = new List<Vector3>();
            foreach (PathD triangle in triangles)
                foreach (PointD q in triangle) vertices.Add(new Vector3((float)q.x, (float)q.y));
            var mesh = new Mesh { vertices = vertices.ToArray(), triangles = Enumerable.Range(0, vertices.Count).ToArray() };
            filter.mesh = mesh;
            return mesh;
        }
    }

    public class JointRenderer2D : MonoBehaviour
    {
        public Color color;
    }
}
