/*
 * Velocity is set by whoever spawns the projectile. It counts down lifetime and is destroyed when
 * that expires, when it overlaps the "decor" layer, or when it hits an Enemy, which loses power
 * health.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    CircleCollider2D m_coll;
    public float lifetime = 0.75f;
    public float speed = 20.00f;
    public int power = 1;
    public void Start()
    {
        m_coll = GetComponent<CircleCollider2D>();
    }

    public void Update()
    {
        lifetime -= Time.deltaTime;

        if (lifetime <= 0.0f)
        {
            Destroy(gameObject);
        }

        // Only the returned count matters: any overlap with decor destroys the projectile.
        Collider2D[] hits = new Collider2D[1000];
        ContactFilter2D filter = new ContactFilter2D();
        filter.layerMask = LayerMask.GetMask("decor");
        if (m_coll.OverlapCollider(filter, hits) > 0)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Zeroing lifetime makes the next Update destroy the projectile.
        if (other.gameObject.layer == LayerMask.NameToLayer("decor"))
        {
            lifetime = 0f;
        }
        var hit = other.GetComponent<Enemy>();
        if (hit != null)
        {
            // The Health setter flashes the enemy and may kill it.
            hit.Health -= power;
            Destroy(gameObject);
        }
    }
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("decor"))
        {
            lifetime = 0f;
        }
    }
}
