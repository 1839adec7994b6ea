/*
 * Shows a full-screen loading overlay. PlayLoading fades the CanvasGroup in and, once it is
 * opaque, runs loadAction. A coroutine then animates dots on the text for about a second before
 * fading out, invoking action and deactivating the object.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MrLoading : MonoBehaviour
{
    /// <summary>
    /// Reset to 0.5 at the start of each PlayLoadingAnim and reduced by 0.15 per step.
    /// </summary>
    private float animTime = 0.8f;
    public Text loadTxt;
    public CanvasGroup cg;
    void Start()
    {
    }

    void OnEnable()
    {

    }

    void Update()
    {

    }
    public void PlayLoading(Action action = null, Action loadAction = null)
    {
        cg.alpha = 0;
        gameObject.SetActive(true);
        cg.DOFade(1, 0.3f).OnComplete(() =>
        {
            // loadAction runs once the overlay is fully opaque, and action only after the fade-out.
            loadAction?.Invoke();
            StartCoroutine(PlayLoadingAnim(action));
        });
    }
    IEnumerator PlayLoadingAnim(Action action = null)
    {
        animTime = 0.5f;
        loadTxt.text = "正在加载";
        // One inner pass subtracts 7 × 0.15 = 1.05, taking animTime from 0.5 to -0.55, so the
        // outer loop runs once, lasting about 1.05 seconds.
        while (animTime > 0)
        {

            for (int i = 0; i < 7; i++)
            {
                yield return new WaitForSeconds(0.15f);
                animTime -= 0.15f;
                // Steps 0 to 2 and 4 to 6 add dots and step 3 adds a space, giving "正在加载... ...".
                if (i == 3)
                {
                    loadTxt.text += " ";
                }
                else
                    loadTxt.text += ".";
            }
            loadTxt.text = "正在加载";
        }
        cg.DOFade(0, 0.3f).OnComplete(() =>
        {
            // action runs only after the fade-out completes and before the overlay is deactivated.
            action?.Invoke();
            gameObject.SetActive(false);
        });
    }
}
