using UnityEngine;

/// <summary>
/// 爆炸范围（TNT 或手雷）：进入范围的敌人部位会杀死它所属的敌人。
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
