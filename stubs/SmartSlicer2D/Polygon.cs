// Replacement of the SmartSlicer2D library: points and polygons (an outer ring with optional holes).
using System;
using System.Collections.Generic;
using Clipper2Lib;
using UnityEngine;

namespace SmartSlicer2D
{
    public class Vector2f
    {
        Vector2 v;

        public Vector2f(Vector2 v) { this.v = v; }
        public Vector2 Get() => v;
        public float GetX() => v.x;
        public float GetY() => v.y;
        public static float Distance(Vector2f a, Vector2f b) => Vector2.Distance(a.v, b.v);
        public static float Atan2(Vector2f a, Vector2f b) => Mathf.Atan2(a.v.y - b.v.y, a.v.x - b.v.x);
        public void Push(float angle, float distance) => v += new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * distance;
    }

    public class Polygon
    {
        public enum PolygonType { Circle }

        public static int defaultCircleVerticesCount = 25;
        public List<Vector2f> pointsList = new List<Vector2f>();
        public List<Polygon> holesList = new List<Polygon>();

        public void AddPoint(Vector2f point) => pointsList.Add(point);

        public static Polygon Create(PolygonType type, float size)
        {
            var p = new Polygon();
            for (int i = 0; i < defaultCircleVerticesCount; i++)
            {
                float a = i * 2 * Mathf.PI / defaultCircleVerticesCount;
                p.AddPoint(new Vector2f(new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * size));
            }
            return p;
        }

        public static Polygon CreateFromCollider(GameObject go)
        {
            var p = new Polygon();
            PolygonCollider2D pc = go.GetComponent<PolygonCollider2D>();
            for (int i = 0; i < pc.pathCount; i++)
            {
                Polygon ring = i == 0 ? p : new Polygon();
                foreach (Vector2 v in pc.GetPath(i)) ring.AddPoint(new Vector2f(v));
                if (i > 0) p.holesList.Add(ring);
            }
            return p;
        }

        public bool PolyInPoly(Polygon other) => other.pointsList.TrueForAll(v => Contains(v.Get()));

        bool Contains(Vector2 p) => InRing(pointsList, p) && !holesList.Exists(h => InRing(h.pointsList, p));

        static bool InRing(List<Vector2f> ring, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                Vector2 a = ring[i].Get(), b = ring[j].Get();
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        internal Polygon Map(Func<Vector2, Vector2> f)
        {
            var p = new Polygon();
            foreach (Vector2f v in pointsList) p.AddPoint(new Vector2f(f(v.Get())));
            foreach (Polygon h in holesList) p.holesList.Add(h.Map(f));
            return p;
        }

        internal Vector2[] Points() => pointsList.ConvertAll(v => v.Get()).ToArray();

        internal PathsD ToPaths()
        {
            var paths = new PathsD();
            foreach (Polygon ring in new List<Polygon>(holesList) { this }) paths.Add(new PathD(ring.pointsList.ConvertAll(v => new PointD(v.GetX(), v.GetY()))));
            return paths;
        }

        // Each outer ring of the tree with its holes; islands inside the holes come out as further polygons.
        internal static void Collect(PolyPathD node, List<Polygon> list)
        {
            foreach (PolyPathD outer in node)
            {
                Polygon p = FromPath(outer.Polygon);
                list.Add(p);
                foreach (PolyPathD hole in outer)
                {
                    p.holesList.Add(FromPath(hole.Polygon));
                    Collect(hole, list);
                }
            }
        }

        static Polygon FromPath(PathD path)
        {
            var p = new Polygon();
            foreach (PointD q in path) p.AddPoint(new Vector2f(new Vector2((float)q.x, (float)q.y)));
            return p;
        }
    }
}
