/*
 * Makes a block react to objects tagged Bullet: a WeightBlock receives a push along the first
 * contact's normal, while a Normal block only draws the debug ray.
 */
using UnityEngine;

public class MrBlockNormal : MonoBehaviour
{
    public enum BlockType
    {
        Normal,
        WeightBlock
    }
 
    public BlockType blockType;
    public float force;
    public Transform anchorTrans;
    public float distance;
    Rigidbody2D rigid;
    Vector3 distanceVec;

    void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Bullet"))
        {
            Debug.DrawRay(collision.contacts[0].point, collision.contacts[0].normal, Color.red);
            switch (blockType)
            {
                case BlockType.Normal:
                    {

                    }
                    break;
                case BlockType.WeightBlock: //重物
                    {
                        // Force is the contact normal times force; applying it at the contact
                        // point rather than the centre can also spin the block.
                        rigid.AddForceAtPosition(collision.contacts[0].normal * force, collision.contacts[0].point);
                    }
                    break;
                default:
                    break;
            }
            
        }

    }
}
