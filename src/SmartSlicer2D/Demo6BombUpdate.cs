/*
 * A bomb that destroys itself after five seconds, or, on first touching a collider whose name
 * contains "Terrain", cuts a circular hole out of every registered slicer object. The radius 2.0
 * circle is the cut, and the wider radius 2.5 circle decides which cut-off pieces are thrown away;
 * both circles are moved to the bomb's position. Leftover pieces are applied to their object, and
 * an object with no pieces left is destroyed.
 */
namespace SmartSlicer2D
{
    using System.Collections.Generic;
    using UnityEngine;

    public class Demo6BombUpdate : MonoBehaviour
    {
        /// <summary>
        /// Seconds since this bomb began updating; once this passes 5, the bomb is destroyed.
        /// </summary>
        private float timer;

        // Update is called once per frame
        void Update()
        {
            this.timer += Time.deltaTime;
            if (this.timer > 5)
            {
                Destroy(gameObject);
            }
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.collider.name.Contains("Terrain"))
            {
                Vector2f posVector = new Vector2f((Vector2)transform.position);
                // This static setting is shared and read by both Create calls below; it is set to
                // 25 after the blast, so circles created later get 25 vertices.
                Polygon.defaultCircleVerticesCount = 15;
                Polygon sliceCollider = Polygon.Create(Polygon.PolygonType.Circle, 2.0f);
                Polygon applyInPoly = null;

                Polygon defSliceCollider = Polygon.Create(Polygon.PolygonType.Circle, 2.5f);
                applyInPoly = new Polygon();
                foreach (Vector2f point in defSliceCollider.pointsList)
                {
                    applyInPoly.AddPoint(new Vector2f(point.Get() + posVector.Get()));
                }

                Polygon tmpSliceCollider = new Polygon();
                foreach (Vector2f point in sliceCollider.pointsList)
                {
                    tmpSliceCollider.AddPoint(new Vector2f(point.Get() + posVector.Get()));
                }

                foreach (var sliceObj in Slicer2D.GetList())
                {
                    var result = sliceObj.PolygonSlice2(tmpSliceCollider);
                    if (result.polygons.Count > 0)
                    {
                        // Iterates over a copy, because removing from result.polygons while
                        // enumerating it directly would throw.
                        foreach (Polygon polyResult in (new List<Polygon>(result.polygons)))
                        {
                            if (applyInPoly.PolyInPoly(polyResult))
                            {
                                result.polygons.Remove(polyResult);
                            }
                        }

                        if (result.polygons.Count > 0)
                        {
                            sliceObj.PerformResult(result.polygons);
                        }
                        else
                        {
                            Destroy(sliceObj.gameObject);
                        }
                    }
                }

                Destroy(gameObject);
                Polygon.defaultCircleVerticesCount = 25;
            }
        }
    }
}
