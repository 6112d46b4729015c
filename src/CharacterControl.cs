/*
 * Drives the player. It restores saved position, velocity and facing from PlayerPrefs at start,
 * then each frame handles walking, jumping, tap and charged shots and missiles, spending the
 * counters of the InventoryAndPower on "Canvas". Shots and missiles share one cooldown, shootCD,
 * which only UpdateShot counts down. Taking a hit applies knockback and turns off collisions
 * between the "player" and "bad" layers until stun and shield time have both run out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterControl : MonoBehaviour
{
    Rigidbody2D m_rigid;
    BoxCollider2D m_coll;
    ParticleSystem m_particle;
    InventoryAndPower m_inventory;
    SpriteRenderer m_sprite;
    public GameObject shotPrefab;
    public GameObject missilePrefab;
    Vector2 face;
    Vector2 collLine;
    public float speed = 10.0f;
    public float jump = 5.0f;
    public float projoSpeed = 20.0f;
    public bool canShield = true;
    float charging = 0.0f;
    float jumpCD = 0.0f;
    float shootCD = 0.0f;
    float hitStun = 0.0f;
    /// <summary>
    /// Seconds of extra invulnerability after a hit; it is set only when canShield was true at
    /// Start.
    /// </summary>
    float shieldDuration = 0.0f;

    public Vector2 Face
    {
        get { return face; }
    }

    // Use this for initialization
    void Start()
    {
        m_rigid = GetComponent<Rigidbody2D>();
        m_coll = GetComponent<BoxCollider2D>();
        m_particle = GetComponent<ParticleSystem>();
        m_inventory = GameObject.Find("Canvas").GetComponent<InventoryAndPower>();
        face = Vector2.right;


        if (PlayerPrefs.HasKey("xtotp") && PlayerPrefs.HasKey("ytotp"))
        {
            transform.position = new Vector3(PlayerPrefs.GetFloat("xtotp"), PlayerPrefs.GetFloat("ytotp"));
        }
        if (PlayerPrefs.HasKey("velox") && PlayerPrefs.HasKey("veloy"))
        {
            m_rigid.velocity = new Vector3(PlayerPrefs.GetFloat("velox"), PlayerPrefs.GetFloat("veloy"));
        }
        if (PlayerPrefs.HasKey("face"))
        {
            face = Vector2.right * PlayerPrefs.GetFloat("face");
            transform.localScale = new Vector3(face.x, 1.0f, 1.0f);
        }
        m_sprite = GetComponent<SpriteRenderer>();
        // Read once here, so later changes to the inventory's shield power reach Shield only after
        // this component starts again.
        canShield = m_inventory.canShield;
    }

    /// <summary>
    /// Damage goes through CurrentLife, which clamps and may load the game-over scene. Velocity is
    /// zeroed first so the knockback impulse is the same whatever the player was doing. The 0.25 s
    /// hitStun stops UpdateMovement from overwriting that impulse with input.
    /// </summary>
    public void Hit(int degats, Vector3 pos)
    {
        m_inventory.CurrentLife -= degats;
        hitStun = 0.25f;
        // Pushes the player away from the attacker's side, along a vector rotated 45 degrees from
        // horizontal.
        Vector2 dir = (pos.x < transform.position.x ? Vector2.right.Rotate(45) : Vector2.left.Rotate(-45));
        Debug.Log(dir);
        m_rigid.velocity = Vector2.zero;
        m_rigid.AddForce(dir * 7, ForceMode2D.Impulse);
        m_sprite.color = Color.red;
        Shield();
    }
    void Shield()
    {
        // Collisions with the "bad" layer are turned off on every hit and turned back on in
        // Update. Without the shield power this lasts only the 0.25 s of hitStun; with it, about 2
        // seconds.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("player"), LayerMask.NameToLayer("bad"), true);
        if (canShield)
        {
            shieldDuration = 2f;
        }
    }

    private void OnDrawGizmos()
    {
    }
    // Update is called once per frame
    void Update()
    {
        if (m_sprite.color != Color.white)
        {
            m_sprite.color = Color.Lerp(m_sprite.color, Color.white, Time.deltaTime * 2);
        }
        // Collisions come back only when both the shield time and hitStun, which is counted down
        // in UpdateMovement, have reached zero.
        if (shieldDuration > 0)
        {
            shieldDuration -= Time.deltaTime;
        }
        else if (hitStun <= 0f)
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("player"), LayerMask.NameToLayer("bad"), false);

        UpdateMovement();
        UpdateShot();
        UpdateMissile();
    }
    void UpdateMovement()
    {
        if (Mathf.Abs(Input.GetAxis("Horizontal")) > 0f)
        {
            face = Input.GetAxis("Horizontal") > 0f ? Vector2.right : Vector2.left;
            transform.localScale = new Vector3((Input.GetAxis("Horizontal") > 0f ? 1.0f : -1.0f), 1.0f, 1.0f);
        }
        if (hitStun <= 0f)
        {
            // Only x is driven by input, while y keeps gravity and jump speed. During hitStun the
            // knockback velocity is left alone.
            m_rigid.velocity = new Vector2(speed * Input.GetAxis("Horizontal"), m_rigid.velocity.y);
        }
        else hitStun -= Time.deltaTime;

        if (jumpCD > 0f) jumpCD -= Time.deltaTime;

        // Ground check: the collider's box is swept 0.1 units down against the "decor" layer.
        RaycastHit2D ground = Physics2D.BoxCast(transform.position, m_coll.bounds.size, 0.0f, Vector2.down, 0.1f, LayerMask.GetMask("decor"));

        if (Input.GetButtonDown("Jump"))
        {
            if (ground && jumpCD <= 0f)
            {
                m_rigid.AddForce(Vector2.up * jump, ForceMode2D.Impulse);
                // The 0.2 s cooldown stops a second impulse on the next frames, while the box may
                // still touch the ground.
                jumpCD = 0.2f;
            }
        }
    }

    void UpdateMissile()
    {
        // Uses the same shootCD as shots, so a missile cannot follow a shot within 0.5 s, and the
        // reverse holds too.
        if (Input.GetButton("Fire2") && shootCD <= 0.0f && m_inventory.CurrentMissile > 0)
        {
            GameObject shot = Instantiate(missilePrefab, transform.position + (Vector3)face, Quaternion.identity);
            // The missile is mirrored when facing left. Missile undoes this once it starts seeking
            // and steers by rotation instead.
            shot.transform.localScale = new Vector3((face == Vector2.left) ? -shot.transform.localScale.x : shot.transform.localScale.x, shot.transform.localScale.y, shot.transform.localScale.z);
            shot.GetComponent<Rigidbody2D>().velocity = face * projoSpeed;
            shot.GetComponent<Projectile>().speed = projoSpeed;
            shot.GetComponent<Missile>().canSeek = m_inventory.canSeek;
            shootCD = 0.5f;
            charging = 0.0f;
            // The setter clamps at zero and refreshes the counter text.
            m_inventory.CurrentMissile = m_inventory.CurrentMissile - 1;
        }
    }

    void UpdateShot()
    {
        if (shootCD > 0.0f)
            shootCD -= Time.deltaTime;

        if (Input.GetButton("Fire1"))
        {
            // The first frame of a press fires a normal shot at once. Holding keeps adding to
            // charging, capped at 3 seconds.
            if (charging <= 0.0f && shootCD <= 0.0f)
            {
                GameObject shot = Instantiate(shotPrefab, transform.position + (Vector3)face, Quaternion.identity);
                shot.GetComponent<Rigidbody2D>().velocity = face * projoSpeed;
                shootCD = 0.5f;
            }
            charging += Time.deltaTime;
            if (charging > 3.0f)
            {
                charging = 3.0f;
            }
        }

        // Particles run only while charging with the cooldown ready and the charge power held,
        // which is exactly when a release would fire a charged shot.
        if (charging > 0.0f && shootCD <= 0.0f && !m_particle.isPlaying && m_inventory.canCharge)
        {
            m_particle.Play();
        }
        else if (m_particle.isPlaying)
            if (charging <= 0.0f || shootCD > 0.0f)
            {
                m_particle.Stop();
            }
        // On release, a charged shot fires only if the 0.5 s cooldown from the tap shot has
        // passed. After a 2.4 s hold, scale is 3.4 and power 3; at the 3 s cap, scale is 4 and
        // power 4. A release after 0.3 s fires nothing. Either way shootCD and charging are reset
        // to zero, so the next press shoots immediately.
        if (Input.GetButtonUp("Fire1") && charging > 0.0f)
        {
            if (shootCD <= 0.0f && m_inventory.canCharge)
            {
                GameObject shot = Instantiate(shotPrefab, transform.position + (Vector3)face, Quaternion.identity);
                shot.transform.localScale *= (1.0f + charging);
                shot.GetComponent<Projectile>().power = (1 + (int)charging);
                shot.GetComponent<Rigidbody2D>().velocity = face * projoSpeed;
                shootCD = 0.5f;
                m_particle.Clear();
            }
            shootCD = 0.0f;
            charging = 0.0f;
        }
    }
}
