/*
 * Pushes a hinged board when a Bullet hits it, scaling the push by how far the hit lies from the
 * hinge's connected body.
 */
using UnityEngine;

public class MrBlockRotate : MonoBehaviour
{
    public HingeJoint2D hinge;
    public Rigidbody2D rigid;
    private Vector2 connectPos;
    public float widValue;
    public float force;
    private float percent;

    // Start is called before the first frame update
    void Start()
    {
        // widValue is half the board's world width plus its centre's distance to the connected
        // body; e.g. width 2 at scale 1, centre 1.5 away, gives 2.5.
        float selfSize = GetComponent<BoxCollider2D>().size.x * transform.localScale.x;
        connectPos =hinge.connectedBody.transform.position;

        float connectDis = (new Vector2(transform.position.x, transform.position.y) - new Vector2( connectPos.x, connectPos.y)).magnitude;

        widValue = selfSize * 0.5f + connectDis;
        Debug.Log("转板长度：" + widValue + "尺寸：" + selfSize);

    }



    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Bullet"))
        {
            Debug.DrawRay(collision.contacts[0].point, collision.contacts[0].normal, Color.red);
            // connectPos is the connected body's position captured once in Start.
            float tempDis = (collision.contacts[0].point - connectPos).magnitude;
            // Beyond widValue the full force applies; below 0.3 of it only half of the scaled
            // force, so hits near the pivot push least: percent 0.2 gives force*0.1, percent 0.5
            // gives force*0.5.
            percent = tempDis / widValue;
            if (percent <= 1)
            {
                if (percent < 0.3)
                {
                    rigid.AddForce(collision.contacts[0].normal * force * percent * 0.5f);
                }
                else
                {
                    rigid.AddForce(collision.contacts[0].normal * force * percent);
                }

            }
            else
            {
                rigid.AddForce(collision.contacts[0].normal * force);
            }
            Debug.Log("受力：" + collision.contacts[0].normal * force *percent);

        }

    }
}
