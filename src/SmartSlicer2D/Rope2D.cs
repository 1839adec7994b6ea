/*
 * Builds a rope at start-up from node objects laid from the anchor toward the connected body, each
 * hinged to the previous one, with the last node also hinged to the connected body.
 */
namespace SmartSlicer2D
{
    using System.Collections.Generic;
    using UnityEngine;

    public class Rope2D : MonoBehaviour
    {
        private List<GameObject> nodes = new List<GameObject>();
        public GameObject anchorBody;
        public GameObject connectedBody;
        public Color color;
        // Start is called before the first frame update
        void Start()
        {
            Vector2f curPos = new Vector2f((Vector2)anchorBody.transform.position);
            GameObject pointGameObject = null;
            GameObject leftNeighBour = anchorBody;

            int i = 1;
            // Loops while more than 0.5 units remain; if each Push moves 0.5 toward the body, a
            // 2.2 gap gives nodes at 0, 0.5, 1.0 and 1.5 before 0.2 remains.
            while (Vector2f.Distance(curPos, new Vector2f((Vector2)connectedBody.transform.position)) > 0.5f)
            {
                // get angle
                float angle = Vector2f.Atan2(new Vector2f((Vector2)connectedBody.transform.position), curPos);
                //generate point
                pointGameObject = new GameObject();
                // Adding a HingeJoint2D also adds a Rigidbody2D to the node, which the next node's
                // joint then connects to.
                pointGameObject.AddComponent<HingeJoint2D>().connectedBody = leftNeighBour.GetComponent<Rigidbody2D>();
                pointGameObject.transform.parent = transform;
                pointGameObject.transform.position = curPos.Get();
                pointGameObject.name = "Rope " + i;
                pointGameObject.AddComponent<JointRenderer2D>().color = color;
                pointGameObject.AddComponent<CircleCollider2D>().radius = 0.25f;
                nodes.Add(pointGameObject);
                curPos.Push(angle, 0.5f);
                leftNeighBour = pointGameObject;
                i++;
            }

            // Null when the anchor already starts within 0.5 units, so neither nodes nor a final
            // joint are made.
            if (pointGameObject != null)
            {
                pointGameObject.AddComponent<HingeJoint2D>().connectedBody = connectedBody.GetComponent<Rigidbody2D>();
            }
        }
    }
}
