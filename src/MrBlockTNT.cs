/*
 * Explosive crate that blows up when struck at a relative speed above 6, when a button calls
 * TNTBOMB, or on trigger contact with an object named TNT. Exploding plays the bomb sound and
 * particles, removes the rope if set, hides the sprite and label, enables the blast collider,
 * makes the body kinematic and destroys the crate after the first particle system's duration.
 * Trigger contacts with Wood objects send them WoodBomo, so blasts can chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MrBlockTNT : MonoBehaviour
{
    public Collider2D tntEffectCollider;
    public GameObject textObj;
    public GameObject ropeObj;
    public ParticleSystem[] psOjbs;

    Rigidbody2D rigid;
    Collider2D collid;
    SpriteRenderer spriteRenderer;

    float force;    //受力
    float relativeSpeed;
    bool isBomb;
    // Start is called before the first frame update
    void Start()
    {
        rigid = GetComponent<Rigidbody2D>();
        collid = GetComponent<Collider2D>();
        spriteRenderer= GetComponent<SpriteRenderer>();
        // MrTntTrigger is attached at runtime to the blast collider's object; the collider stays
        // off until the crate explodes.
        tntEffectCollider.gameObject.AddComponent<MrTntTrigger>();
        tntEffectCollider.enabled = false;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        relativeSpeed = collision.relativeVelocity.magnitude;
        // Kinetic energy 0.5*m*v², e.g. mass 1 at speed 7 gives 24.5; only the speed decides the
        // explosion.
        force = 0.5f * rigid.mass * relativeSpeed * relativeSpeed;
        if(relativeSpeed>6)
        {
            Debug.Log("爆炸速度："+ relativeSpeed);
            TNTBOMB();
        }
    }

    #region 
    //TNT爆炸
    public void TNTBOMB()
    {
        // A crate explodes once, however often it is hit or reached by a blast afterwards.
        if (isBomb) return;
        isBomb = true;
        MrAudioManager.Instance.PlayerPlayAudio("AudioClip/bomb");
        for (int i = 0; i < psOjbs.Length; i++)
        {
            psOjbs[i].Play();
        }

        if (ropeObj != null)
        {
            Destroy(ropeObj);
        }

        tntEffectCollider.enabled = true;
        spriteRenderer.enabled = false;
        textObj.SetActive(false);
        rigid.bodyType = RigidbodyType2D.Kinematic;

        // Needs at least one particle system.
        Destroy(gameObject, psOjbs[0].duration);
    }

    //爆炸效果消除
    IEnumerator TntEffectRevert()
    {
        yield return new WaitForSeconds(Time.deltaTime);
        tntEffectCollider.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.name.Contains("TNT"))
        {
            TNTBOMB();
        }
        if (collision.name.Contains("Wood"))
        {
            collision.gameObject.SendMessage("WoodBomo");
        }
    }
    #endregion
}
