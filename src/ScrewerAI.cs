/*
 * Waits until the player is directly below, then drops with stronger gravity and destroys itself
 * 1.5 s after first touching something other than the player.
 */
using UnityEngine;

public class ScrewerAI : MonoBehaviour
{
    Rigidbody2D m_rigid;
    Animator m_anim;
    bool toThePlayer = false;
    public float lifetime = 0.0f;
    // Use this for initialization
    void Start()
    {
        m_rigid = GetComponent<Rigidbody2D>();
        m_anim = GetComponent<Animator>();
    }
    // Update is called once per frame
    void Update()
    {
        if (toThePlayer)
        {
            if (lifetime > 0.0f)
            {
                lifetime -= Time.deltaTime;
                // lifetime stays 0 until a landing sets it, so nothing counts down before that.
                if (lifetime < 0f)
                {
                    Destroy(gameObject);
                }
            }
        }
        else
        {
            // The ray stops at the first decor or player collider, so decor in between hides the
            // player.
            RaycastHit2D ground = Physics2D.Raycast(transform.position, Vector2.down, Mathf.Infinity, LayerMask.GetMask("decor", "player"));
            if (ground.collider != null && ground.collider.gameObject.GetComponent<CharacterControl>())
            {
                toThePlayer = true;
                // Doubles animation speed and sets gravity to five times normal for the drop.
                m_anim.speed = 2f;
                m_rigid.gravityScale = 5f;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (toThePlayer && (col.collider.gameObject.GetComponent<CharacterControl>() == null))
        {
            // Each new non-player collision restarts the 1.5 s timer.
            lifetime = 1.5f;
        }
    }
}
