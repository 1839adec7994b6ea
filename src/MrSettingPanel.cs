/*
 * Slides a settings sheet up from below over a dimming background and back down on close. Its two
 * toggles write the music and sound flags on the audio manager singleton, and each click plays the
 * UI sound first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MrSettingPanel : MonoBehaviour
{
    public Image bgImg;
    public RectTransform recttrans;

    public void Display()
    {
        gameObject.SetActive(true);
        bgImg.color = new Color(0, 0, 0, 0);
        bgImg.DOFade(0.4f, 0.3f);

        recttrans.anchoredPosition = new Vector2(0, -2700);
        recttrans.DOAnchorPosY(0, 0.3f);
    }

    public void InDisplay()
    {
        bgImg.DOFade(0, 0.3f);

        // Deactivation waits for the slide to finish, so the closing animation stays visible.
        recttrans.DOAnchorPosY(-2700, 0.3f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void MusicBtnClick(Toggle tg)
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        // The flag is the inverse of the toggle, so a checked toggle turns music off.
        MrAudioManager.Instance.IsMusic = !tg.isOn;
    }

    public void AudioBtnClick(Toggle tg)
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        MrAudioManager.Instance.IsAudio = !tg.isOn;
    }

    public void CloseBtnClick()
    {
        MrAudioManager.Instance.PlayNorAudioByName("AudioClip/UI");
        InDisplay();
    }
}
