/*
 * Aims and throws grenades by mouse drag. While the button is held, outside UI and after the game
 * starts, Update turns the hand toward the pointer, shows a crosshair there and lights power
 * sprites by the pointer's distance from the grenade spawn point. Release throws if the game panel
 * allows a shot or ISTEST is set. The new grenade is parented to the current level, pushed along
 * its right axis with the power times 140, given the default blast strength and radius, and passed
 * to the game panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MrGrenadeManager : MonoBehaviour
{
    public SpriteRenderer[] forceImgs;
    public Transform forceTrans;
    public Transform handTrans;
    public Transform grenadeTrans;
    public Transform gunPointInitTrans;
    public MrGrenade grenade;
    public SpriteRenderer frontSight;

    public float defaultGrenadeForce = 200;
    public float defaultGrenadeRange = 7;
    Vector3 tempVer;
    Vector3 formVector, toVector;
    Vector3 handRot;
    Vector3 tempForceVer;

    float tempAngle;
    Vector3 tempNormal;
    bool isBtnDown;

    float force;
    // Start is called before the first frame update
    void Start()
    {
        // Test mode sets isStart at once so Update accepts input.
        if (MrGameController.Instance.ISTEST)
        {
            MrGameController.isStart = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0)&& MrGameController.isStart)
        {
            if (IsPointInUI()) return;
            isBtnDown = true;
            formVector = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            formVector.z = 0;
            toVector.x = gunPointInitTrans.position.x;
            toVector.y = gunPointInitTrans.position.y;
            toVector.z = 0;

            tempVer = (formVector - toVector);

            // The angle from straight down has no sign; the cross product's z gives it: a pointer
            // straight right of the gun point gives z 1, so the hand turns +90, and straight left
            // gives -90.
            tempNormal = Vector3.Cross(Vector3.down, tempVer);
            tempAngle = Vector3.Angle(Vector3.down, tempVer);

            if (tempNormal.z > 0)
            {
                handRot.z = tempAngle;
               
            }
            else
            {
                handRot.z = -tempAngle;
            }
            handRot.x = handTrans.eulerAngles.x;
            handRot.y = handTrans.eulerAngles.y;

            // Within 0.2 of the gun point the hand keeps its last rotation.
            if (tempVer.magnitude > 0.2f)
            {
                handTrans.eulerAngles = handRot;

            }

            ActiveForceImgs();
            frontSight.enabled = true;
            // The crosshair sits at the pointer's world point at z -6.
            frontSight.transform.position = formVector - Vector3.forward * 6;
        }
        else
        {
            frontSight.enabled = false;
            CloseForceImgs();
        }
        if (Input.GetMouseButtonUp(0)&&isBtnDown)
        {
            if (MrUIManager.Instance.mrGamePanel.IsCanShoot() || MrGameController.Instance.ISTEST)
            {
                MrAudioManager.Instance.PlayNorAudioByName("AudioClip/手榴弹");
                isBtnDown = false;
                // With hand x and y at 0, subtracting 90 from z makes the grenade's right axis
                // match the aim: down turned by z and right turned by z-90 both give (sin z, -cos
                // z).
                MrGrenade tempGrenade= Instantiate(grenade, grenadeTrans.position, Quaternion.Euler(new Vector3(handTrans.eulerAngles.x, handTrans.eulerAngles.y, (handTrans.eulerAngles.z - 90))));
                tempGrenade.transform.position = new Vector3(tempGrenade.transform.position.x, tempGrenade.transform.position.y, -0.06f);
                tempGrenade.transform.parent = MrGameController.Instance.currentLevelObj.transform;
                Debug.Log("-----------添加力：-----------" + force);
                // force is the last value set while held, at most forceImgs.Length*0.05; with 10
                // sprites that caps the push at 0.5*140 = 70.
                tempGrenade.AddForce(tempGrenade.transform.right * force * 140);
                tempGrenade.effect2D.forceMagnitude = defaultGrenadeForce;
                tempGrenade.colliderTrigger.radius = defaultGrenadeRange;
                MrUIManager.Instance.mrGamePanel.UseGrenade(tempGrenade);
            }
        }
    }

    void CloseForceImgs()
    {
        forceTrans.gameObject.SetActive(false);
    }

    void ActiveForceImgs()
    {
        Vector3 firstPoint = new Vector3(grenadeTrans.position.x, grenadeTrans.position.y, 0);
        tempForceVer = (formVector - firstPoint);

        if (tempForceVer.magnitude > 0.5f)
        {
            // Power grows 0.05 per sprite past a 0.5 dead zone: distance 0.62 gives force 0.12 and
            // imgId 2, lighting sprites 0 to 2; from the last sprite on, force caps at
            // Length*0.05.
            force = tempForceVer.magnitude - 0.5f;
            int imgId = (int)(force / 0.05f);

            if (imgId >= forceImgs.Length)
            {
                force = forceImgs.Length * 0.05f;
            }
            // imgId may equal Length, which lights every sprite because of the i <= imgId test.
            imgId = Mathf.Clamp(imgId, 0, forceImgs.Length);

            for (int i = 0; i < forceImgs.Length; i++)
            {
                if (i <= imgId)
                {
                    forceImgs[i].enabled = true;
                }
                else
                {
                    forceImgs[i].enabled = false;
                }
            }

        }
        else
        {
            // Inside the dead zone the power is 0.05 and only the first sprite is lit.
            force = 0.05f;
            for (int i = 0; i < forceImgs.Length; i++)
            {
                if (i == 0)
                {
                    forceImgs[i].enabled = true;
                }
                else
                {
                    forceImgs[i].enabled = false;
                }
            }
        }

        if (!forceTrans.gameObject.activeInHierarchy)
        {
            forceTrans.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// 判断是否点击UI
    /// </summary>
    /// <returns></returns>
    public bool IsPointInUI()
    {
        // On iOS and Android this reads the first touch, so a touch must be active there;
        // elsewhere it checks the mouse pointer.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
                    Application.platform == RuntimePlatform.Android)
        {
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return false;
            }
            else
            {
                return true;
            }

        }
        else
        {
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
