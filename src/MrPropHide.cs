/*
 * Draws LineRenderer outlines along the shapes of this object's PolygonCollider2D, and swaps the
 * prop's visible objects when it is activated. The outline is built by hand from the component's
 * context menu. It gives each collider path its own LineRenderer and shifts every edge of that
 * path sideways by half of colliderWidth. Each outline vertex is taken where the shifted edges
 * before and after it cross, and the result is written as a closed local-space loop. ActiveProp
 * later hides that outline, shows targetProp and hides hideProp.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine.Networking;

public class MrPropHide : MonoBehaviour
{
    public GameObject targetProp;
    public GameObject hideProp;
    public LineRenderer lineRenderer;
    public Material lineMat;
    public float colliderWidth = 0.05f;
    public bool IsMiddle;
    private PolygonCollider2D collider2d;
    private LineRenderer[] line;
    private Vector2[] collider2dPoints;
    private Vector3[] collider2dRealPoints;
    /// <summary>
    /// Each of the three objects is skipped when unassigned, so any of them can be left empty in
    /// the inspector.
    /// </summary>
    public void ActiveProp()
    {
        if (lineRenderer != null)
        {
            lineRenderer.enabled = false;
        }

        if (targetProp != null)
        {
            targetProp.SetActive(true);
        }

        if (hideProp != null)
        {
            hideProp.SetActive(false);
        }
    }

    /// <summary>
    /// Needs a PolygonCollider2D on this object; without one it logs and returns before any
    /// renderer is created or changed.
    /// </summary>
    [ContextMenu("绘制边缘直线")]
    void CalculatorCrossPoint()
    {
        //现隐藏线段，给道具一个碰撞器，然后压缩进墙内，最后点击这个函数生成线段
        if (GetComponent<PolygonCollider2D>())
        {
            collider2d = GetComponent<PolygonCollider2D>();
        }
        else
        {
            Debug.Log("无碰撞器");
            return;
        }
        // There is one renderer per collider path, indexed like the paths: path 0 uses this
        // object's own LineRenderer (added if absent), and each later path gets a new child 0.1
        // units back along local z at unit scale.
        line = new LineRenderer[collider2d.pathCount];
        for (int j = 0; j < collider2d.pathCount; j++)
        {
            if (j == 0)
            {
                //选取本物体的线段
                if (GetComponent<LineRenderer>())
                {
                    line[j] = GetComponent<LineRenderer>();
                }
                else
                {
                    line[j] = this.gameObject.AddComponent<LineRenderer>();
                }
            }
            else
            {
                //给其他生成新的
                line[j] = new GameObject("MeshLine" + j, typeof(LineRenderer)).GetComponent<LineRenderer>();
                //把新的物体设置为之前的特征
                line[j].transform.parent = transform; line[j].transform.localPosition = Vector3.back * 0.1f;
                line[j].transform.localScale = Vector3.one;
            }
        }
        for (int i = 0; i < collider2d.pathCount; i++)
        {
            collider2dPoints = collider2d.GetPath(i);
            double x1, y1, x2, y2, k, b;
            double x11, y11, x22, y22, k2, b2;
            double x0 = 1;
            double x00 = 1;
            Vector3[] array = new Vector3[collider2dPoints.Length];
            for (int j = 0; j < collider2dPoints.Length; j++)
            {
                // Indices wrap so the last vertex pairs with the first, treating each path as a
                // closed loop.
                int next = (j + 1) < collider2dPoints.Length ? j + 1 : 0;
                int prev = (j - 1) >= 0 ? j - 1 : collider2dPoints.Length - 1;
                // Crossing with forward here and with back for the previous edge gives each edge's
                // normal on the same side of the path's direction, so both neighbouring edges
                // shift consistently.
                Vector3 tangent = Vector3.Cross(collider2dPoints[j] - collider2dPoints[next], Vector3.forward);
                Vector2 inwardDir = tangent.normalized;
                Vector2 p1;
                Vector2 p2;
                float shift = 1;
                // A shift of zero keeps the lines on the original edges, so the outline is centred
                // on the collider boundary.
                if (IsMiddle)
                {
                    shift = 0;
                }
                // The half-width is divided by localScale because the path points are in local
                // units. Path 0 moves along the normal, and every other path moves the opposite
                // way.
                if (i == 0)
                {
                    p1 = collider2dPoints[j] + shift * (inwardDir * colliderWidth * 0.5f) / transform.localScale;
                    p2 = collider2dPoints[next] + shift * (inwardDir * colliderWidth * 0.5f) / transform.localScale;
                }
                else
                {
                    p1 = collider2dPoints[j] - shift * (inwardDir * colliderWidth * 0.5f) / transform.localScale;
                    p2 = collider2dPoints[next] - shift * (inwardDir * colliderWidth * 0.5f) / transform.localScale;
                }
                x1 = p1.x;
                y1 = p1.y;
                x2 = p2.x;
                y2 = p2.y;
                // Slope and intercept are computed before the vertical test; a zero denominator in
                // doubles gives infinity or NaN without throwing, and the branches below never use
                // k or b for a vertical edge.
                k = (y1 - y2) / (x1 - x2);
                b = ((x1 * y2 - x2 * y1) / (x1 - x2));
                if (x1 == x2)
                {
                    x0 = x1;
                    Debug.Log("求出该直线方程为: x = " + x1 + "原点坐标：" + p1 + "-" + p2);
                }
                else
                {
                    Debug.Log("求出该直线方程为: y = " + k + "x + " + b + "原点坐标：" + p1 + "-" + p2);
                }
                Vector3 tangent2 = Vector3.Cross(collider2dPoints[j] - collider2dPoints[prev], Vector3.back);
                Vector2 inwardDir2 = tangent2.normalized;
                Vector2 p11;
                Vector2 p22;
                if (i == 0)
                {
                    p11 = collider2dPoints[j] + shift * (inwardDir2 * colliderWidth * 0.5f) / transform.localScale;
                    p22 = collider2dPoints[prev] + shift * (inwardDir2 * colliderWidth * 0.5f) / transform.localScale;
                }
                else
                {
                    p11 = collider2dPoints[j] - shift * (inwardDir2 * colliderWidth * 0.5f) / transform.localScale;
                    p22 = collider2dPoints[prev] - shift * (inwardDir2 * colliderWidth * 0.5f) / transform.localScale;
                }
                x11 = p11.x;
                y11 = p11.y;
                x22 = p22.x;
                y22 = p22.y;
                k2 = (y11 - y22) / (x11 - x22);
                b2 = ((x11 * y22 - x22 * y11) / (x11 - x22));
                if (x11 == x22)
                {
                    x00 = x22;
                    Debug.Log("求出该直线方程为: x = " + x22 + "原点坐标：" + p11 + "-" + p22);
                }
                else
                {
                    Debug.Log("求出该直线方程为: y = " + k2 + "x + " + b2 + "原点坐标：" + p11 + "-" + p22);
                }
                double x, y;
                // Example with colliderWidth 0.05, scale 1, path 0: vertex (0,0), next (1,0), prev
                // (0,1). The next edge shifts to y = 0.025 and the prev edge to the vertical x =
                // 0.025, so the second branch gives the corner (0.025, 0.025).
                if (x1 == x2 && x11 != x22)
                {
                    x = x1;
                    y = k2 * x + b2;
                }
                else if (x1 != x2 && x11 == x22)
                {
                    x = x11;
                    y = k * x + b;
                }
                else if ((x1 - x2) * (y11 - y22) == (y1 - y2) * (x11 - x22))
                {
                    // Collinear edges: both shifted lines pass through the shifted vertex.
                    x = x1;
                    y = y1;
                }
                else
                {
                    // Both shifted edges are sloped and not parallel here, so x solves kx + b =
                    // k2x + b2.
                    x = (b2 - b) / (k - k2);
                    y = k2 * x + b2;
                }
                Debug.Log("交点坐标：" + x + "----" + y);
                array[j] = new Vector3((float)x, (float)y, -1);
            }
            // Loop joins the last vertex back to the first, and useWorldSpace false keeps the
            // positions in the renderer's local space.
            line[i].material = lineMat;
            line[i].startWidth = line[i].endWidth = colliderWidth;
            line[i].useWorldSpace = false;
            line[i].loop = true;
            line[i].textureMode = LineTextureMode.Tile;
            line[i].numCornerVertices = 3;
            line[i].positionCount = array.Length;
            line[i].SetPositions(array);
            Debug.Log("绘制完成ID为：" + i);
        }
    }
}
