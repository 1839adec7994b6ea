/*
 * Places a background UI rect at the height of a world-space object and swaps its sprite. The
 * world position is projected through Camera.main to a screen point, then into the canvas rect's
 * local space, and only the resulting y is applied. With no target, the rect's offsets are reset
 * instead. Context-menu helpers log or set the rect's layout values from the Inspector.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MrBgController : MonoBehaviour
{
    public RectTransform canvas;
    public RectTransform rectTrans;
    public Transform targetTrans;
    public Image bgImg;
    /// <summary>
    /// Applied as offsetMax by SetRectInfo, while rectLeftBottom becomes offsetMin.
    /// </summary>
    public Vector2 rectRightTop;
    public Vector2 rectLeftBottom;
    Vector3 worldPos;
    Vector2 uiPos;
    private void Start()
    {
        // Aligns once at startup with the Inspector's targetTrans. If that is null, nothing moves.
        ConvertUIPos();
    }
    [ContextMenu("Rect信息")]
    void DeBugRectInfo()
    {
        Debug.Log("1" + rectTrans.anchoredPosition + "-" +
            "\n2" + rectTrans.anchorMax + "-" +
            "\n3" + rectTrans.anchorMin + "-" +
            "\n4" + rectTrans.offsetMax + "-" +
            "\n5" + rectTrans.offsetMin + "-" +
            "\n6" + rectTrans.pivot + "-" +
            "\n7" + rectTrans.sizeDelta + "-" +
            "\n8" + rectTrans.rect.xMin + "-" +
            "\n9" + rectTrans.rect.xMax + "-" +
            "\n10" + rectTrans.rect.yMin + "-" +
            "\n11" + rectTrans.rect.yMax + "-" +
            "\n12" + rectTrans.rect.size);
    }
    [ContextMenu("Rect设置")]
    void SetRectInfo()
    {
        rectTrans.offsetMax = rectRightTop;
        rectTrans.offsetMin = rectLeftBottom;
    }
    [ContextMenu("转UI坐标")]
    public void ConvertUIPos()
    {
        if (targetTrans != null)
        {
            // Projection chain: world point to screen pixels via Camera.main, then into
            // canvas-local coordinates using the same camera.
            var screenPos = Camera.main.WorldToScreenPoint(targetTrans.position);
            Vector2 point = new Vector2(screenPos.x, screenPos.y);
            Vector2 localpos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, point, Camera.main, out localpos);
            Debug.Log(localpos);
            // x is kept, so the rect only slides vertically to match the target's projected
            // height.
            rectTrans.localPosition = new Vector2(rectTrans.localPosition.x, localpos.y);
        }
    }
    public void ConvertUIPos(Transform targetPos,Sprite bgSprite)
    {
        // The sprite is assigned before the null check, so it changes in both branches.
        bgImg.sprite = bgSprite;
        if (targetPos != null)
        {
            var screenPos = Camera.main.WorldToScreenPoint(targetPos.position);
            Vector2 point = new Vector2(screenPos.x, screenPos.y);
            Vector2 localpos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, point, Camera.main, out localpos);
            Debug.Log("----"+localpos+"Target :"+targetPos.position);
            rectTrans.localPosition = new Vector2(rectTrans.localPosition.x, localpos.y);
        }
        else
        {
            Debug.Log("----------------------");
            // Zeroing both offsets makes the rect's edges sit exactly on its anchors.
            rectTrans.offsetMax = rectTrans.offsetMin = Vector2.zero;
        }
    }
}
