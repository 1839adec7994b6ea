/*
 * Builds a fresh slicing scene for every test and checks the terrain's collider, mesh and rope
 * after left-click bombs and right-click spawns. After each carve the triangle mesh area is
 * compared with the collider's polygon area. This shows the mesh was rebuilt to match the cut
 * shape.
 */
using System.Linq;
using SmartSlicer2D;
using UnityEngine;
using Xunit;

public class SlicerTests : GameTest
{
    /// <summary>
    /// xUnit constructs the class once per test, so each test starts from a newly built scene run
    /// for one frame.
    /// </summary>
    public SlicerTests()
    {
        EngineHost.Reset();
        SlicerScene.Build();
        EngineHost.Run(1);
    }

    static Vector2[] Terrain => Find("Terrain").GetComponent<PolygonCollider2D>().points;

    /// <summary>
    /// Shoelace area of a ring: for the unit square the cross terms sum to 2, giving 1.
    /// </summary>
    static float Area(params Vector2[] ring) => System.Math.Abs(Enumerable.Range(0, ring.Length).Sum(i =>
        ring[i].x * ring[(i + 1) % ring.Length].y - ring[(i + 1) % ring.Length].x * ring[i].y)) / 2;

    static void AssertMeshCoversTheTerrain()
    {
        PolygonCollider2D shape = Find("Terrain").GetComponent<PolygonCollider2D>();
        Mesh mesh = Find("Terrain").GetComponent<MeshFilter>().mesh;
        // Path 0 is treated as the outer boundary and every other path as a hole whose area is
        // subtracted.
        float area = Area(shape.GetPath(0)) - Enumerable.Range(1, shape.pathCount - 1).Sum(i => Area(shape.GetPath(i)));
        float meshArea = Enumerable.Range(0, mesh.triangles.Length / 3).Sum(t => Area(Enumerable.Range(0, 3).Select(k => (Vector2)mesh.vertices[mesh.triangles[t * 3 + k]]).ToArray()));
        Assert.Equal(area, meshArea, 2);
    }

    /// <summary>
    /// Button 0 is a left click, which drops a bomb, and button 1 is a right click, which drops a
    /// bouncer.
    /// </summary>
    static void Click(float x, float y, int button = 0)
    {
        Do($"mouse {x} {y} down {button}", $"mouse {x} {y} up {button}", "wait 0.1");
    }

    [Fact]
    public void TerrainMeshAndRopeAreBuiltLeftClickBombCarvesAndRightClickDropsABouncer()
    {
        AssertMeshCoversTheTerrain();
        string[] nodes = Enumerable.Range(0, Find("Rope").transform.childCount).Select(i => Find("Rope").transform.GetChild(i).name).ToArray();
        Assert.Equal(new[] { "Rope 1", "Rope 2", "Rope 3", "Rope 4" }, nodes);
        Assert.Equal(-1f, Find("Rope 2").transform.position.x, 4);
        Assert.Same(Find("Rope 1").GetComponent<Rigidbody2D>(), Find("Rope 2").GetComponent<HingeJoint2D>().connectedBody);
        Assert.Same(Find("RopeAnchor").GetComponent<Rigidbody2D>(), Find("Rope 1").GetComponent<HingeJoint2D>().connectedBody);
        // Rope 4 is hinged to `RopeBody`, closing the chain that runs from the anchor to Rope 1
        // and onward.
        Assert.Contains(Find("Rope 4").GetComponents<HingeJoint2D>(), h => h.connectedBody == Find("RopeBody").GetComponent<Rigidbody2D>());

        Click(0, -0.5f);
        Vector2 blast = new Vector2(0, -0.5f);
        // the cut is a 15-gon of radius 2, whose sides come within 1.95 of its centre
        Assert.All(Terrain, p => Assert.True(Vector2.Distance(p + new Vector2(0, -2), blast) > 1.95f));
        Assert.Contains(Terrain, p => Vector2.Distance(p + new Vector2(0, -2), blast) < 2.01f);
        AssertMeshCoversTheTerrain();
        Assert.Single(Slicer2D.GetList());
        Assert.False(Shown("Demo6Manager/Bomb(Clone)"));

        Click(1, 3, 1);
        // The bouncer spawns at the click point at depth -5.
        Assert.True(Find("Demo6Manager/Bouncer(Clone)").transform.position == new Vector3(1, 3, -5));
        Assert.False(Shown("Demo6Manager/Bomb(Clone)"));
    }

    [Fact]
    public void PiecesLeftWithinTheBlastRingAreDroppedAndATerrainLeftWhollyWithinItGoes()
    {
        Click(1, -2);
        Assert.Single(Slicer2D.GetList());
        // A blast at (1, -2) leaves only the piece left of x = 0, so the right-hand remainder was
        // dropped.
        Assert.All(Terrain, p => Assert.True(p.x < 0));

        Click(-1, -2);
        // A second blast at (-1, -2) consumes the remaining terrain, so no slicer is left in the
        // list.
        Assert.Empty(Slicer2D.GetList());
        Assert.False(Shown("Terrain"));
    }
}
