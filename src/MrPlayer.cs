using UnityEngine;

/// <summary>
/// 普通关和任务关的枪手：按住时手臂转向指针，松开时若还有子弹则朝指针方向开枪。
/// </summary>
public class MrPlayer : MonoBehaviour
{
    public Transform handTrans;
    public Transform gunPointTrans;
    public MrBullet bullet;
    public float bulletSpeed = 20;

    Vector3 aimDir;
    bool isBtnDown;

    void Update()
    {
        if (Input.GetMouseButton(0) && MrGameController.isStart)
        {
            // 从 UI 上开始的按下不瞄准
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;
            isBtnDown = true;
            aimDir = Camera.main.ScreenToWorldPoint(Input.mousePosition) - handTrans.position;
            aimDir.z = 0;
            handTrans.eulerAngles = new Vector3(0, 0, Mathf.Atan2(aimDir.y, aimDir.x) * Mathf.Rad2Deg);
        }
        if (Input.GetMouseButtonUp(0) && isBtnDown)
        {
            isBtnDown = false;
            if (MrUIManager.Instance.mrGamePanel.IsCanShoot())
            {
                MrBullet tempBullet = Instantiate(bullet, gunPointTrans.position, handTrans.rotation);
                tempBullet.transform.parent = MrGameController.Instance.currentLevelObj.transform;
                tempBullet.speed = (Vector2)aimDir.normalized * bulletSpeed;
                MrUIManager.Instance.mrGamePanel.UseBullet(tempBullet);
            }
        }
    }
}
