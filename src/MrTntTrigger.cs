using UnityEngine;

/// <summary>
/// Blast area of a TNT crate or grenade that kills the enemy of any body part entering it.
/// </summary>
public class MrTntTrigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            MrEnemy enemy = collision.GetComponentInParent<MrEnemy>();
            if (enemy != null)
            {
                enemy.Dead();
            }
        }
    }
}
