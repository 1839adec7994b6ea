/*
 * Spawns a bomb at the mouse position on a left click and a bouncer on a right click, each
 * parented under this object.
 */
namespace SmartSlicer2D
{
    using UnityEngine;

    public class Demo6Manager : MonoBehaviour
    {
        public GameObject bombPrefab;
        public GameObject bouncerPrefab;
        public Transform parent;

        // Update is called once per frame
        void Update()
        {
            // Read every frame before the button checks, so both spawns in a frame use the same
            // position.
            Vector2f mousePos = Slicer2DController.GetMousePosition();

            if (Input.GetMouseButtonDown(0))
            {
                GameObject prefabBomb = Instantiate(bombPrefab);
                // Only x and y come from the mouse; both kinds of spawn are placed at z = -5.
                prefabBomb.transform.position = new Vector3(mousePos.GetX(), mousePos.GetY(), -5);
                prefabBomb.transform.parent = transform;
            }

            if (Input.GetMouseButtonDown(1))
            {
                GameObject prefabBouncer = Instantiate(bouncerPrefab);
                prefabBouncer.transform.position = new Vector3(mousePos.GetX(), mousePos.GetY(), -5);
                prefabBouncer.transform.parent = transform;
            }
        }
    }
}
