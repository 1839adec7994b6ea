/*
 * Makes a breakable prop: a hit from an object tagged Bullet hides and freezes it, plays a
 * destruction particle effect, and removes it once that effect's duration has passed.
 */
using UnityEngine;

public class MrWood : MonoBehaviour
{
    //用于墙的可破坏,
   public ParticleSystem[] effects;
   public GameObject ropeObj;
   private Collider2D collid;
   private Rigidbody2D rigid;
   private SpriteRenderer spriteRenderer;
   float time;
   private void Awake()
    {
        collid = GetComponent<Collider2D>();
        rigid = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Any effects set in the inspector are replaced by one particle system loaded from
        // Resources and parented to this object.
        effects = new ParticleSystem[1];
        effects[0] = Instantiate(Resources.Load("Effect/DestroyPs") as GameObject, transform).GetComponent<ParticleSystem>();
        // The destruction delay equals the effect's main duration, so the effect can play before
        // the object is removed.
        time=effects[0].main.duration;
    }
   private void OnCollisionEnter2D(Collision2D collision)
    {
        //碰撞进行判断子弹,进入摧毁
        if (collision.gameObject.CompareTag("Bullet"))
        {
            WoodBomo();
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log(collision.name);
    }

    /// <summary>
    /// 摧毁道具
    /// </summary>
    public void WoodBomo()
    {
        //摧毁前设置正常物游戏物体的关闭状态
        collid.enabled = false;
        rigid.velocity = Vector2.zero;
        rigid.bodyType = RigidbodyType2D.Kinematic;
        spriteRenderer.enabled = false;
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].Play();
        }
        // The attached rope is removed at once, while this object waits for the delay.
        if(ropeObj!=null)
        {
            Destroy(ropeObj);
        }
        //摧毁本物体
        Destroy(gameObject, time);
    }
}
