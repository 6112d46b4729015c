/*
 * Projectile subclass that, when seeking is on, looks for a "bad" enemy within 5 units and then
 * steers straight at it every frame.
 */
using UnityEngine;

public class Missile : Projectile
{
    Rigidbody2D m_rigid;
    GameObject seek = null;
    public bool canSeek = true;
    // Use this for initialization
    void Start()
    {
        // Unity calls these derived Start and Update methods, not the base ones, so they must call
        // base to keep the collider lookup, lifetime and decor checks. Power 4 replaces the base
        // value of 1.
        base.Start();
        m_rigid = GetComponent<Rigidbody2D>();
        power = 4;
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
        // A destroyed target compares equal to null, so the search resumes. While nothing is
        // found, the missile keeps its launch velocity.
        if (seek == null && canSeek)
        {
            RaycastHit2D hit = Physics2D.CircleCast(transform.position, 5, Vector2.zero, 1, LayerMask.GetMask("bad"));
            if (hit.collider != null)
            {
                seek = hit.collider.gameObject;
            }
            else return;
        }
        else
        if (canSeek)
        {
            // Rotation now encodes direction, so a left-facing mirror from launch is undone first.
            if (transform.localScale.x < 0.0f)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
            Vector2 dir = (seek.transform.position - transform.position).normalized;
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            m_rigid.velocity = dir * speed;
        }
    }
}
