using UnityEngine;

/// <summary>
/// 敌人：身体各部位是带刚体、标签为 Enemy 的碰撞体，挂在它下面。
/// </summary>
public class MrEnemy : MonoBehaviour
{
    [HideInInspector]
    public bool isDead;
    public ParticleSystem bloodEffect;

    public void Dead()
    {
        if (isDead)
        {
            return;
        }
        isDead = true;
        MrUIManager.Instance.mrGamePanel.CheckLevelSuccess();
    }

    /// <summary>
    /// 在被击中的部位播放血液特效。
    /// </summary>
    public void PlayBloodEffect(Rigidbody2D part)
    {
        bloodEffect.transform.position = part.transform.position;
        bloodEffect.Play();
    }
}
