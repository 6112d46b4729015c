/*
 * Gives an object hit points, a red hit flash and contact damage to the player. Assigning Health
 * triggers the flash and, for non-bosses, destruction; Boss reads Health itself to handle its own
 * death.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    SpriteRenderer m_sprite;
    Rigidbody2D m_rigid;
    [SerializeField]
    private int health = 2;
    public int Health
    {
        get { return health; }
        set
        {
            health = value;
            HitIt();
            if (value <= 0)
            {
                KillIt();
            }
        }
    }
    public int power = 10;
    public bool isBoss = false;
    // Use this for initialization
    void Start()
    {
        m_sprite = GetComponent<SpriteRenderer>();
        m_rigid = GetComponent<Rigidbody2D>();
    }

    void HitIt()
    {
        m_sprite.color = new Color(1.5f, 0.0f, 0.0f);
    }

    void KillIt()
    {
        if (!isBoss)
            Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

        if (m_sprite.color != Color.white)
        {
            m_sprite.color = Color.Lerp(m_sprite.color, Color.white, Time.deltaTime * 2);
            // The color lerps a share of 2·deltaTime toward white each frame. At 60 fps green
            // passes 0.5 after about 20 frames (0.35 s), and until then a non-boss enemy is held
            // still.
            if (m_sprite.color.g < 0.5f && !isBoss)
            {
                m_rigid.velocity = Vector3.zero;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D c)
    {
        if (c.collider.GetComponent<CharacterControl>() != null)
        {
            // Passes this enemy's position so that the player is knocked away from it.
            c.collider.GetComponent<CharacterControl>().Hit(power, transform.position);
        }
    }
}
