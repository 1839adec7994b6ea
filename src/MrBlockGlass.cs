/*
 * On wake, moves this collider to layer 19 and stops it colliding with the listed colliders.
 */
using UnityEngine;

public class MrBlockGlass : MonoBehaviour
{
	public Collider2D thisCollid;

	public GameObject targetLayer;

	public Collider2D[] targetCollids;

	private void Awake()
	{
		thisCollid.gameObject.layer = 19;
		for (int i = 0; i < targetCollids.Length; i++)
		{
			if (targetCollids[i] != null)
			{
				Physics2D.IgnoreCollision(thisCollid, targetCollids[i]);
			}
		}
		// This applies to every object on both layers, not just these colliders.
		Physics2D.IgnoreLayerCollision(thisCollid.gameObject.layer, targetLayer.layer);
	}
}
