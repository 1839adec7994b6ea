/*
 * Bullet that flies at a constant speed, bounces, kills enemies and breaks wood it sweeps through,
 * and reports a lost level when the last bullet is gone without a win. Start sets the launch
 * velocity and a 5-second lifetime. Each FixedUpdate restores the speed, casts the body a short
 * way ahead, handles the hits, and removes the bullet once it leaves the view by more than 0.1 on
 * any side. Each physical collision plays a bounce sound, and the 16th removes the bullet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MrBullet : MonoBehaviour
{
    protected ContactFilter2D contactFilter2D;
    /// <summary>
    /// Fixed buffer of 5 hits; Cast fills at most this many per step.
    /// </summary>
    protected RaycastHit2D[] raycastHit2D = new RaycastHit2D[5];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(5);
    protected RaycastHit2D hit;

    public Vector2 speed;
    public Rigidbody2D rigid;
    public Collider2D collid;
    private float speedValue;
    private int collidTimes;
    private bool isTimeScale;

    [HideInInspector]
    public bool isLastOne;      //判断子弹生成是否是最后一发

    Vector3 viewPos;
    int count;
    void Start()
    {
        rigid.velocity = speed;
        speedValue = speed.magnitude;
        Destroy(gameObject,5);
    }


    private void FixedUpdate()
    {
        // Renormalising keeps only the direction from physics, so after every bounce the speed is
        // back at speedValue.
        rigid.velocity = rigid.velocity.normalized * speedValue;

        // Sweeps 0.02 along the current direction, so bounces are followed, and takes at most 5
        // hits.
        count = rigid.Cast(rigid.velocity, contactFilter2D, raycastHit2D, 0.02f);

        if (count > 0)
        {
            hitBufferList.Clear();

            for (int i = 0; i < count; i++)
            {
                hitBufferList.Add(raycastHit2D[i]);
            }

            for (int j = 0; j < hitBufferList.Count; j++)
            {
                // The tag may sit on a child collider, so the loop walks up from the hit
                // rigidbody's transform to the first object with MrEnemy, stopping at the root.
                if (hitBufferList[j].collider.gameObject.CompareTag("Enemy"))
                {

                    MrEnemy tempEnemy = null;

                    Transform tempTrans = hitBufferList[j].rigidbody.transform;

                    while (tempEnemy == null)
                    {
                        if (tempTrans.GetComponent<MrEnemy>())
                        {
                            tempEnemy = tempTrans.GetComponent<MrEnemy>();
                            break;
                        }
                        if (tempTrans.parent)
                        {
                            tempTrans = tempTrans.parent;
                        }
                        else
                        {
                            Debug.Log("Error: 没有找到MrEnemy");
                            break;
                        }
                    }
                    // Only a living enemy counts: time runs at half speed for 0.05 s of scaled
                    // time (0.1 s real), the enemy dies, and its body gets 85% of the bullet's
                    // velocity and a blood effect.
                    if (tempEnemy != null &&tempEnemy.isDead==false)
                    {
                        Time.timeScale = 0.5f;
                        isTimeScale = true;
                        StartCoroutine(RevertTimeScale());
                        tempEnemy.Dead();
                        hitBufferList[j].rigidbody.velocity = rigid.velocity * 0.85f;
                        tempEnemy.PlayBloodEffect(hitBufferList[j].rigidbody);
                    }

                }
                // A name containing Wood breaks the object through MrWood.WoodBomo when that
                // component is on the hit collider.
                if (hitBufferList[j].collider.name.Contains("Wood"))
                {
                    Debug.Log("Wood");
                    if(hitBufferList[j].collider.GetComponent<MrWood>())
                    {
                        hitBufferList[j].collider.GetComponent<MrWood>().WoodBomo();
                    }
                }
            }
        }
        // Viewport coordinates run from 0 to 1 across the screen, so the bullet may go 0.1 past
        // each edge before removal.
        viewPos = Camera.main.WorldToViewportPoint(transform.position);

        if (viewPos.x>1.1f||viewPos.x<-0.1|| viewPos.y > 1.1f || viewPos.y < -0.1f)
        {
            Debug.Log("子弹丢失视野"+ viewPos);
            Destroy(gameObject);
        }

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        MrAudioManager.Instance.PlayerPlayAudio("AudioClip/反弹音效");
        collidTimes++;
        if (collidTimes>15)
        {
            Destroy(gameObject);
        }
    }

    IEnumerator RevertTimeScale()
    {
        yield return new WaitForSeconds(0.05f);
        Time.timeScale = 1.0f;
        isTimeScale = false;
    }
    /// <summary>
    /// Whether the last bullet is removed by timeout, bounce limit or leaving view, a running,
    /// unwon level reports a fail and shows the skip panel.
    /// </summary>
    private void OnDestroy()
    {
        if (isLastOne)
        {
            if (!MrGameController.Instance.currentMrLevel.IsSuccessLevel()&&MrGameController.isStart)
            {
                // Normal mode reports under "Level" ids and any other mode under "BLevel".
                if (MrGameController.Instance.gameModel == GameModel.normal)
                {
                    MrAdManager.LevelFail("Level" + MrGameController.currentLevelId);
                }
                else
                {
                    MrAdManager.LevelFail("BLevel" + MrGameController.currentLevelId);
                }
                
                MrUIManager.Instance.mrGamePanel.DisplaySkipPanel();
            }
        }

        // Coroutines stop with the object, so time is restored here if the bullet dies during slow
        // motion.
        if (isTimeScale)
        {
            Time.timeScale = 1.0f;
        }
    }
}
