namespace SmartSlicer2D
{
    using UnityEngine;

    public class Mesh2D : MonoBehaviour
    {
        public Material material;
        public string sortingLayerName;
        public int sortingLayerID;
        public int sortingOrder;
        // Start is called before the first frame update
        void Start()
        {
            // The mesh takes the shape of this object's own collider.
            PolygonGenerator2D.GenerateMesh(gameObject, Polygon.CreateFromCollider(gameObject), Vector2.zero);

            /// Set material properties to mesh object
            if (material != null)
            {
                MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
                meshRenderer.material = material;
                meshRenderer.sortingLayerName = sortingLayerName;
                // Name and ID set the same layer; the default ID 0 leaves the named layer in place.
                if (sortingLayerID != 0)
                {
                    meshRenderer.sortingLayerID = sortingLayerID;
                }
                meshRenderer.sortingOrder = sortingOrder;
            }
        }
    }
}
