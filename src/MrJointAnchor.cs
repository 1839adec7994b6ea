/*
 * Holds references for a hinge-jointed anchor and logs the hinge's connected anchor point at
 * start.
 */
using UnityEngine;

public class MrJointAnchor : MonoBehaviour
{
   public Transform JointRoot;
   public Rigidbody2D rigid;
   public HingeJoint2D hinge;
    void Start()
    {
        //记得给挂铰链关节用的轴承的获得一个铰链关节,拖入相关需要信息
        Debug.Log(hinge.connectedAnchor);
    }
}
