/*
 * Plays a one-shot effect whose animation event spawns a damage number through the game component
 * and then destroys the object; setDamage supplies the amount and attacker id beforehand.
 */
using UnityEngine;

public class bombAnim : MonoBehaviour {

    public GameObject anim;

    public string animName;

    private Animator animator;

    private int damage = 0;

    private game g;

    private int attackerId;

    // Use this for initialization
    void Start()
    {
        animator = GetComponent(typeof(Animator)) as Animator;
        var o = GameObject.Find("GameObject");
        if (o != null)
        {
            g = o.GetComponent<game>();
        }
    }

    //アニメーションの終了と共に動くイベント(レシーバ)
    private void OnAnimationFinish()
    {
        // A damage of zero, the default, skips createDamage and only removes the object.
        if ( this.damage > 0)
        {
            Vector2 pos = gameObject.transform.position;
            g.createDamage(this.damage, pos.x, pos.y,attackerId);
        } 
        Destroy(gameObject);
    }

    public void setDamage(int num, int attacker)
    {
        this.damage = num;
        attackerId = attacker;
    }
}
