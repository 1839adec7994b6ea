/*
 * Keeps a block hidden behind a drawn outline until it is opened, and offers editor context-menu
 * tools that draw that outline from the object's PolygonCollider2D. At Start only the outline
 * LineRenderer is shown: the sprite, collider and TerrainLineObj are off and the body is static.
 * OpenBlock reverses each of these and makes the body dynamic. The outline tool fills one
 * LineRenderer per collider path with the corners of that path shifted by half colliderWidth, so
 * the line runs beside the collider edge, or centred on it when IsMiddle is set.
 */
using UnityEngine;
using DG.Tweening;

public class MrBlockHide : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public GameObject TerrainLineObj;
    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// Width of the drawn outline; each edge is shifted by half of it, so one border of the line
    /// falls on the collider edge.
    /// </summary>
    public float colliderWidth = 0.05f;
    public Collider2D collider2dComponent;
    public Rigidbody2D rigid;
    public Material lineMat;
    /// <summary>
    /// When true the shift is zero, so the corners are the path's own vertices and the line is
    /// centred on the edge.
    /// </summary>
    public bool IsMiddle;

    private PolygonCollider2D collider2d;
    private LineRenderer[] line;
    private Vector2[] collider2dPoints;

    private Vector3[] collider2dRealPoints;

    // Start is called before the first frame update
    void Start()
    {
        TerrainLineObj.SetActive(false);
        lineRenderer.enabled = true;
        spriteRenderer.enabled = false;
        collider2dComponent.enabled = false;
        // Static keeps the hidden block in place until OpenBlock makes it dynamic.
        rigid.bodyType = RigidbodyType2D.Static;
    }

    public void OpenBlock()
    {
        TerrainLineObj.SetActive(true);
        lineRenderer.enabled = false;
        spriteRenderer.enabled = true;
        collider2dComponent.enabled = true;
        rigid.bodyType = RigidbodyType2D.Dynamic;
    }

    #region 
    /// <summary>
    /// Editor helper that logs each vertex of the attached mesh in mesh-local coordinates with four
    /// decimals, or logs that there is no MeshFilter.
    /// </summary>
    [ContextMenu("网格坐标")]

    //网格坐标
    private void MeshPointCalculator()
    {
        MeshFilter m = null;
        Mesh mesh;
        if (GetComponent<MeshFilter>())
        {
            m = GetComponent<MeshFilter>();
            mesh = m.sharedMesh;

            for (int i = 0; i < mesh.vertices.Length; i++)
            {      //网格坐标    localToWorldMatrix世界坐标
                Debug.Log(mesh.vertices[i].ToString("F4"));
            }

        }
        else
        {
            Debug.Log("No Mesh");
        }
    }
     #endregion

    /// <summary>
    /// Editor helper that rebuilds the outline; path 0 draws on this object's own LineRenderer,
    /// added if absent, and each further path gets a new child at local z -0.1 with unit local
    /// scale.
    /// </summary>
    [ContextMenu("绘制边缘直线")]
    private void CalculatorCrossPoint()
    {
        if (GetComponent<PolygonCollider2D>())
        {
            collider2d = GetComponent<PolygonCollider2D>();
        }
        else
        {
            Debug.Log("无碰撞器");
            return;
        }

        line = new LineRenderer[collider2d.pathCount];

        for (int k = 0; k < collider2d.pathCount; k++)
        {
            if (k == 0)
            {
                if (GetComponent<LineRenderer>())
                {
                    line[k] = GetComponent<LineRenderer>();
                }
                else
                {
                    line[k] = gameObject.AddComponent<LineRenderer>();
                }
            }
            else
            {
                line[k] = new GameObject("MeshLine" + k, typeof(LineRenderer)).GetComponent<LineRenderer>();
                line[k].transform.parent = transform;
                line[k].transform.localPosition = Vector3.back * 0.1f;
                line[k].transform.localScale = Vector3.one;
            }
        }

        for (int j = 0; j < collider2d.pathCount; j++)
        {
            collider2dPoints = collider2d.GetPath(j);
            double x1, y1, x2, y2, k1, b1;

            double b2 = 1, k2;
            double x3, y3, x4, y4, k3, b3;
            double k4 = 1, b4;

            Vector3[] realPoints = new Vector3[collider2dPoints.Length];

            // Each vertex i becomes the meeting point of two shifted lines, along the edge to the
            // next vertex n and the edge to the previous vertex n2; both indices wrap, so in a
            // 4-point path vertex 3 pairs with 0.
            for (int i = 0; i < collider2dPoints.Length; i++)
            {
                int n = (i + 1) < collider2dPoints.Length ? i + 1 : 0;
                int n2 = (i - 1) >= 0 ? i - 1 : collider2dPoints.Length - 1;
                // Both normals are the reversed edge direction crossed with +z, so both lines
                // shift to the same side relative to the path's winding; which side that is
                // depends on whether the path runs clockwise.
                Vector3 tempDir1 = Vector3.Cross(collider2dPoints[i] - collider2dPoints[n], Vector3.forward);

                Vector2 normDir1 = tempDir1.normalized;

                Vector2 formPoint1, toPoint1;
                float temp = 1;

                if (IsMiddle)
                {
                    temp = 0;
                }
                // Path 0 shifts along the normal and all later paths against it.
                if (j == 0)   //首次绘制 外层
                {
                    // Dividing by localScale turns the shift into local units, because the line is
                    // drawn in local space.
                    formPoint1 = collider2dPoints[i] + temp * ((normDir1 * colliderWidth * 0.5f) / (Vector2)transform.localScale);
                    toPoint1 = collider2dPoints[n] + temp * (normDir1 * colliderWidth * 0.5f) / (Vector2)transform.localScale;

                }
                else   //二次绘制  内层
                {
                    formPoint1 = collider2dPoints[i] - temp * (normDir1 * colliderWidth * 0.5f) / (Vector2)transform.localScale;
                    toPoint1 = collider2dPoints[n] - temp * (normDir1 * colliderWidth * 0.5f) / (Vector2)transform.localScale;
                }

                x1 = formPoint1.x;
                y1 = formPoint1.y;

                x2 = toPoint1.x;
                y2 = toPoint1.y;
                // With x1 == x2 these double divisions yield infinity or NaN rather than throwing;
                // that vertical case is used below as the line x = x1.
                k1 = (y1 - y2) / (x1 - x2);
                b1 = (x1 * y2 - x2 * y1) / (x1 - x2);

                if (x1 == x2)
                {
                    b2 = x1;
                    Debug.Log("求出该直线方程为: x = " + x1 + "原点坐标：" + formPoint1 + "-" + toPoint1);
                }
                else
                {
                    Debug.Log("求出该直线方程为: y = " + k1 + "x + " + b1 + "原点坐标：" + formPoint1 + "-" + toPoint1);
                }

                Vector3 tempDir2 = Vector3.Cross(collider2dPoints[i] - collider2dPoints[n2], Vector3.back);
                Vector2 normDir2 = tempDir2.normalized;

                Vector2 formPoint2, toPoint2;
                if (j == 0)   //首次绘制 外层
                {
                    formPoint2 = collider2dPoints[i] + temp * (normDir2 * colliderWidth * 0.5f) / (Vector2)transform.localScale;
                    toPoint2 = collider2dPoints[n2] + temp * (normDir2 * colliderWidth * 0.5f) / (Vector2)transform.localScale;

                }
                else   //二次绘制  内层
                {
                    formPoint2 = collider2dPoints[i] - temp * (normDir2 * colliderWidth * 0.5f) / (Vector2)transform.localScale;
                    toPoint2 = collider2dPoints[n2] - temp * (normDir2 * colliderWidth * 0.5f) / (Vector2)transform.localScale;
                }

                x3 = formPoint2.x;
                y3 = formPoint2.y;

                x4 = toPoint2.x;
                y4 = toPoint2.y;
                k3 = (y3 - y4) / (x3 - x4);
                b3 = (x3 * y4 - x4 * y3) / (x3 - x4);

                if (x3 == x4)
                {
                    k4 = x4;
                    Debug.Log("求出该直线方程为: x = " + x4 + "原点坐标：" + formPoint2 + "-" + toPoint2);
                }
                else
                {
                    Debug.Log("求出该直线方程为: y = " + k3 + "x + " + b3 + "原点坐标：" + formPoint2 + "-" + toPoint2);
                }


                double crossX, crossY;

                // A vertical line fixes crossX and the other line gives y; otherwise k1*x+b1 =
                // k3*x+b3 is solved. Example, counter-clockwise square (0,0),(1,0),(1,1),(0,1),
                // width 0.05, scale 1, vertex 0: the lines become y = 0.025 and x = 0.025, giving
                // corner (0.025, 0.025).
                if (x1 == x2 && x3 != x4)
                {
                    crossX = x1;
                    crossY = k3 * crossX + b3;
                }
                else if (x1 != x2 && x3 == x4)
                {
                    crossX = x3;
                    crossY = k1 * crossX + b1;
                }
                else
                {
                    crossX = (b3 - b1) / (k1 - k3);
                    crossY = k3 * crossX + b3;

                }
                Debug.Log("交点坐标：" + crossX + "----" + crossY);
                realPoints[i] = new Vector3((float)crossX, (float)crossY, -1);

            }

            // Loop joins the last corner back to the first; Tile repeats the material along the
            // line instead of stretching it.
            line[j].material = lineMat;
            line[j].startWidth = line[j].endWidth = colliderWidth;
            line[j].useWorldSpace = false;
            line[j].loop = true;
            line[j].textureMode = LineTextureMode.Tile;
            line[j].numCornerVertices = 3;
            line[j].positionCount = realPoints.Length;
            line[j].SetPositions(realPoints);
            Debug.Log("绘制完成ID为：" + j);
        }

    }
}
