using UnityEngine;

/// <summary>
/// Enemy whose body parts are Enemy-tagged colliders with rigidbodies beneath it; it dies once, asking the game panel
/// whether the level is cleared, and bleeds where it is hit.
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
