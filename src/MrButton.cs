/*
 * Pressure button that fires once when any object with a Rigidbody2D enters its trigger, sliding
 * to local x 0.09 over 0.1 s with DOTween. Init, run from Start, looks up the component on
 * targetObj that the ButtonType needs; a press then opens a hidden block, explodes a TNT crate,
 * activates a MrPropHide prop, or, for closeGlass, deactivates targetObj itself. If the expected
 * component is missing, the press still moves the button but does nothing else.
 */
using UnityEngine;
using DG.Tweening;

public class MrButton : MonoBehaviour
{
    public enum ButtonType
    {
        blockHide,  //方块隐藏器
        triggerTNT,  //触发tnt
        closeGlass,    //关闭玻璃
        TNTHide,
        PropHide
    }

    public ButtonType buttonType;
    public GameObject targetObj;   //挂载目标对象

    private MrBlockHide blockHide;
    private MrBlockTNT blockTnt;
    private MrPropHide hideTnt;
    private MrPropHide hideProp;

    /// <summary>
    /// Set on the first press and not cleared in this class, so the button acts once.
    /// </summary>
    private bool isOpen = false;

    private void Start()
    {
        Init();
    }

    void Init()
    {
        // targetObj must be set for every type except closeGlass, which needs no lookup and falls
        // to default.
        switch (buttonType)
        {
            case ButtonType.blockHide:
                {
                    if (targetObj.GetComponent<MrBlockHide>())
                    {
                        blockHide = targetObj.GetComponent<MrBlockHide>();
                    }
                }
                break;
            case ButtonType.triggerTNT:
                {
                    if (targetObj.GetComponent<MrBlockTNT>())
                    {
                        blockTnt = targetObj.GetComponent<MrBlockTNT>();
                    }
                }
                break;
            case ButtonType.TNTHide:
                {
                    if (targetObj.GetComponent<MrPropHide>())
                    {
                        hideTnt = targetObj.GetComponent<MrPropHide>();
                    }
                }
                break;
            case ButtonType.PropHide:
                {
                    if (targetObj.GetComponent<MrPropHide>())
                    {
                        hideProp = targetObj.GetComponent<MrPropHide>();
                    }
                }
                break;
            default:
                break;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only an entering collider whose own GameObject has a Rigidbody2D presses the button.
        if (collision.gameObject.GetComponent<Rigidbody2D>()&&!isOpen)
        {
            isOpen = true;
            transform.DOLocalMoveX(0.09f, 0.1f);
            switch (buttonType)
            {
                case ButtonType.blockHide:
                    {
                        if (blockHide != null)
                        {
                            blockHide.OpenBlock();
                        }
                    }
                    break;
                case ButtonType.triggerTNT:
                    {
                        if (blockTnt != null)
                        {
                            blockTnt.TNTBOMB();
                        }
                    }
                    break;
                case ButtonType.closeGlass:
                    {
                        if (targetObj != null)
                        {
                           targetObj.SetActive(false);
                        }
                    }
                    break;
                case ButtonType.TNTHide:
                    {
                        if (hideTnt != null)
                        {
                            hideTnt.ActiveProp();
                        }
                    }
                    break;
                case ButtonType.PropHide:
                    {
                        if (hideProp != null)
                        {
                            hideProp.ActiveProp();
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
