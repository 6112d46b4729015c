/*
 * Walks a round enemy along decor at moveSpeed, turning back when the surface ends ahead or a wall
 * blocks its way.
 */
using UnityEngine;

public class CrawlerAI : MonoBehaviour
{
    private float crawlerRadius;
    Rigidbody2D m_rigid;
    public float moveSpeed = 0.2f;
    Vector2 dir = Vector2.right;

    // Use this for initialization
    void Start()
    {
        crawlerRadius = GetComponent<CircleCollider2D>().radius;
        m_rigid = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Probes 0.1 units ahead, along the object's own down axis, to just past the collider
        // radius; no hit means a ledge. The wall probe runs only when floor was found.
        RaycastHit2D floor = Physics2D.Raycast(transform.position + (Vector3)dir * 0.1f, -transform.up, crawlerRadius + 0.1f, LayerMask.GetMask("decor"));
        if (floor.collider == null)
        {
            dir *= -1.0f;
        }
        else
        {
            RaycastHit2D wall = Physics2D.Raycast(transform.position, dir, crawlerRadius + 0.1f, LayerMask.GetMask("decor"));
            if (wall)
            {
                dir *= -1.0f;
            }
        }
        m_rigid.velocity = dir * moveSpeed;
    }
}
