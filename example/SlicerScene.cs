/*
 * Assembles the slicer demo: camera, a terrain collider and mesh, the bomb spawner and a rope. The
 * spawner and rope objects stay inactive while their prefabs and bodies are assigned and are
 * switched on afterwards, so their scripts wake with those fields already set. The bomb and
 * bouncer prefabs sit under an inactive root, so the prefabs themselves never run.
 */
using SmartSlicer2D;
using UnityEngine;

/// <summary>
/// The slicer demo's scene: a terrain that bombs carve, the bomb and bouncer spawner, and a rope between two bodies.
/// </summary>
public static class SlicerScene
{
    public static void Build()
    {
        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        GameObject terrain = Builder.Child(null, "Terrain", new Vector2(0, -2), typeof(PolygonCollider2D), typeof(Slicer2D));
        // A 5 by 3 rectangle around the terrain's origin; with the object at y = -2 it covers x
        // -2.5 to 2.5 and y -3.5 to -0.5.
        terrain.GetComponent<PolygonCollider2D>().SetPath(0, new[] { new Vector2(-2.5f, -1.5f), new Vector2(2.5f, -1.5f), new Vector2(2.5f, 1.5f), new Vector2(-2.5f, 1.5f) });
        terrain.AddComponent<Mesh2D>().material = new Material { name = "terrain" };

        GameObject managerObj = new GameObject("Demo6Manager");
        managerObj.SetActive(false);
        Demo6Manager manager = managerObj.AddComponent<Demo6Manager>();
        manager.bombPrefab = Builder.Child(prefabs.transform, "Bomb", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Demo6BombUpdate));
        manager.bouncerPrefab = Builder.Child(prefabs.transform, "Bouncer", typeof(Rigidbody2D), typeof(CircleCollider2D));
        // Spawned objects are placed under the manager itself.
        manager.parent = managerObj.transform;
        managerObj.SetActive(true);

        GameObject ropeObj = new GameObject("Rope");
        ropeObj.SetActive(false);
        Rope2D rope = ropeObj.AddComponent<Rope2D>();
        rope.anchorBody = Builder.Child(null, "RopeAnchor", new Vector2(-1.5f, 3), typeof(Rigidbody2D));
        // The anchor is static, and the hanging body starts 2.2 to its right at the same height.
        rope.anchorBody.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        rope.connectedBody = Builder.Child(null, "RopeBody", new Vector2(0.7f, 3), typeof(Rigidbody2D));
        rope.color = Color.white;
        ropeObj.SetActive(true);
    }
}
