using UnityEngine;

/// <summary>
/// Root of a level, which is cleared when every enemy in it is dead.
/// </summary>
public class MrLevel : MonoBehaviour
{
    /// <summary>
    /// 关卡里的敌人全部死亡即过关。
    /// </summary>
    public bool IsSuccessLevel()
    {
        foreach (MrEnemy enemy in GetComponentsInChildren<MrEnemy>(true))
        {
            if (!enemy.isDead)
            {
                return false;
            }
        }
        return true;
    }
}
