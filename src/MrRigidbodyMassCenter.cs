/*
 * Sets this Rigidbody2D's centre of mass to targetPos's local position at start.
 */
using UnityEngine;

public class MrRigidbodyMassCenter : MonoBehaviour
{
	public Transform targetPos;

	private void Start()
	{
		GetComponent<Rigidbody2D>().centerOfMass = targetPos.localPosition;
	}

	private void Update()
	{
	}
}
