using UnityEngine;

/// <summary>
/// Gunman of the normal and task levels: while the pointer is held the arm turns toward it, and on release a shot
/// flies from the gun point toward the pointer if any are left.
/// </summary>
public class MrPlayer : MonoBehaviour
{
    public Transform handTrans;
    public Transform gunPointTrans;
    public MrBullet bullet;
    public float bulletSpeed = 20;

    Vector3 aimPos;
    bool isBtnDown;

    void Update()
    {
        if (Input.GetMouseButton(0) && MrGameController.isStart)
        {
            // 从 UI 上开始的按下不瞄准
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;
            isBtnDown = true;
            aimPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 handDir = aimPos - handTrans.position;
            handTrans.eulerAngles = new Vector3(0, 0, Mathf.Atan2(handDir.y, handDir.x) * Mathf.Rad2Deg);
        }
        if (Input.GetMouseButtonUp(0) && isBtnDown)
        {
            isBtnDown = false;
            if (MrUIManager.Instance.mrGamePanel.IsCanShoot())
            {
                MrBullet tempBullet = Instantiate(bullet, gunPointTrans.position, handTrans.rotation);
                tempBullet.transform.parent = MrGameController.Instance.currentLevelObj.transform;
                // 子弹从枪口飞向指针
                tempBullet.speed = ((Vector2)(aimPos - gunPointTrans.position)).normalized * bulletSpeed;
                MrUIManager.Instance.mrGamePanel.UseBullet(tempBullet);
            }
        }
    }
}
