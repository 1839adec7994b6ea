/*
 * Thrown grenade that explodes 3 seconds after AddForce launches it, or earlier on trigger contact
 * with an object named TNT. The blast hides the sprite, disables the solid collider, enables the
 * circular trigger, makes the body kinematic, plays sound and particles and destroys the grenade
 * after the first particle system's duration. Trigger contacts with Wood objects are sent
 * WoodBomo. Destroying the last grenade of a running, unwon level reports a fail under an ALevel
 * id and shows the skip panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class MrGrenade : MonoBehaviour
{
    public Rigidbody2D rigid;
    public SpriteRenderer spriteRenderer;
    public Collider2D colliderCollision;
    public CircleCollider2D colliderTrigger;
    public PointEffector2D effect2D;
    public ParticleSystem[] psOjbs;
    [HideInInspector]
    public bool isLastOne;      //判断子弹生成是否是最后一发
    bool isBoom;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AddForce(Vector3 force)
    {
        // Sorting order 5 draws the thrown grenade above sprites with a lower order.
        spriteRenderer.sortingOrder = 5;
        rigid.AddForce(force);
        StartCoroutine(TriggerBoom());    //3秒后爆炸爆炸
    }

    IEnumerator TriggerBoom()
    {
        yield return new WaitForSeconds(3);
        BOOM();
       
    }

    void BOOM()
    {
        // Explodes once: TNT reached by the blast and the 3-second timer run nothing more.
        if (isBoom) return;
        isBoom = true;
        MrAudioManager.Instance.PlayerPlayAudio("AudioClip/bomb");
        for (int i = 0; i < psOjbs.Length; i++)
        {
            psOjbs[i].Play();
        }

        spriteRenderer.enabled = false;
        colliderTrigger.enabled = true;
        colliderCollision.enabled = false;
        rigid.bodyType = RigidbodyType2D.Kinematic;  //防止物理效果引力影响爆炸后的弹道

       
        // Needs at least one particle system.
        Destroy(gameObject, psOjbs[0].duration);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("手雷----：" + collision.name);
        if (collision.name.Contains("TNT"))
        {
            BOOM();
        }
        if (collision.name.Contains("Wood"))
        {
            collision.gameObject.SendMessage("WoodBomo");
        }
    }

    /// <summary>
    /// On iOS and Android this reads the first touch, so a touch must be active there; elsewhere it
    /// checks the mouse pointer.
    /// </summary>
    public bool IsPointInUI()
    {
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

    private void OnCollisionEnter2D(Collision2D collision)
    {
      
    }

    private void OnDestroy()
    {
        if (isLastOne)
        {
            if (!MrGameController.Instance.currentMrLevel.IsSuccessLevel()&&MrGameController.isStart)
            {
                MrAdManager.LevelFail("ALevel" + MrGameController.currentLevelId);
                MrUIManager.Instance.mrGamePanel.DisplaySkipPanel();
            }
        }
    }

}
