using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel that announces a newly unlocked mode by showing the grenade or task picture.
/// </summary>
public class MrUnLockPanel : MonoBehaviour
{
    public Image grenadeImg;
    public Image taskImg;
    public Button closeBtn;

    void Awake()
    {
        closeBtn.onClick.AddListener(CloseBtnClick);
    }

    public void UnLockGrenadeModel()
    {
        Display(true);
    }

    public void UnLockTaskModel()
    {
        Display(false);
    }

    void Display(bool isGrenade)
    {
        gameObject.SetActive(true);
        grenadeImg.enabled = isGrenade;
        taskImg.enabled = !isGrenade;
    }

    public void CloseBtnClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        gameObject.SetActive(false);
    }
}
