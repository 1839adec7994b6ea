using UnityEngine;

/// <summary>
/// 关卡根节点。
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
