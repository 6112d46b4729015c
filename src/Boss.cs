/*
 * Runs a boss fight as a timed state machine. stateCD counts down, and at zero the boss alternates
 * between IDLE and a randomly picked attack and fires the matching Animator trigger. A second
 * switch then applies that state's movement on every frame. Health comes from the Enemy component
 * on the same object. On death the boss either loads the endgame scene or plays the cutscene,
 * parks itself off-screen and calls Change five seconds later to weaken the player and send them
 * to another map.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Boss : MonoBehaviour
{
    Rigidbody2D m_rigid;
    Animator m_animator;
    public float stateCD;
    private GameObject player;
    private enum BossState
    {
        IDLE,
        DOSUKOI,
        PRESS,
        SLAP
    }
    private BossState m_state = BossState.IDLE;
    /// <summary>
    /// Attack direction. It is reset to zero on every state change, so DOSUKOI and PRESS aim at the
    /// player once, on their first moving frame.
    /// </summary>
    Vector2 dir = Vector2.zero;
    Enemy m_enemy;
    SpriteRenderer m_spriteRenderer;
    public GameObject cutscene;
    /// <summary>
    /// Guards the death branch in Update so that the cutscene and the delayed Change are started
    /// only once.
    /// </summary>
    bool hasBeenInvoked = false;
    // Use this for initialization
    void Start()
    {
        m_rigid = GetComponent<Rigidbody2D>();
        m_animator = GetComponent<Animator>();
        m_spriteRenderer = GetComponent<SpriteRenderer>();
        player = GameObject.Find("Player");
        m_enemy = GetComponent<Enemy>();
        // The first idle phase lasts 2 seconds; each later phase gets 1 second unless its case
        // below sets a longer one.
        stateCD = 2f;
        cutscene = GameObject.Find("Cutscene");
    }

    /// <summary>
    /// Runs from Invoke five seconds after death. Max life drops by 100 only from 200 up, so 250
    /// becomes 150 and 150 stays 150. Max missiles drop by 125 and are floored at 0, so 300 becomes
    /// 175 and 100 becomes 0. Both current values are then refilled to the new maxima through the
    /// clamping setters.
    /// </summary>
    public void Change()
    {
        cutscene.transform.GetChild(0).gameObject.SetActive(false);
        InventoryAndPower inventory = GameObject.Find("Canvas").GetComponent<InventoryAndPower>();
        if (inventory.maxLife >= 200)
            inventory.maxLife -= 100;
        inventory.CurrentLife = inventory.maxLife;
        inventory.maxMissile -= 125;
        if (inventory.maxMissile <= 0)
            inventory.maxMissile = 0;
        inventory.CurrentMissile = inventory.maxMissile;
        // Only the first power still held, checked in the order seek, shield, charge, is removed,
        // and its message is saved under the "loss" key.
        if (inventory.canSeek)
        {
            inventory.canSeek = false;
            PlayerPrefs.SetString("loss", "You have lost the missile seeker power");
        }
        else if (inventory.canShield)
        {
            inventory.canShield = false;
            PlayerPrefs.SetString("loss", "You have lost the shield power");
        }
        else if (inventory.canCharge)
        {
            inventory.canCharge = false;
            PlayerPrefs.SetString("loss", "You have lost the charge power");
        }
        Teleport teleportation = gameObject.AddComponent<Teleport>();
        // The target map is the stored "map" string with "2" appended, e.g. "cave" becomes
        // "cave2".
        teleportation.mapname = PlayerPrefs.GetString("map") + "2";
        teleportation.ChangeMap(player);
    }

    // Update is called once per frame
    void Update()
    {
        if (m_enemy.Health <= 0)
        {
            // Change strips charge only after seek and shield are gone, so the fight ends here
            // once the player lacks the charge power; otherwise the boss is hidden and Change is
            // scheduled.
            if (!GameObject.Find("Canvas").GetComponent<InventoryAndPower>().canCharge)
            {
                SceneManager.LoadScene("endgame");
            }
            else if (!hasBeenInvoked)
            {
                transform.position = new Vector3(500, 500);
                cutscene.transform.GetChild(0).gameObject.SetActive(true);
                // Invoke looks the method up by its name, so renaming Change breaks this
                // transition without any compile error.
                Invoke("Change", 5f);
                hasBeenInvoked = true;
            }
        }
        if (stateCD > 0f)
            stateCD -= Time.deltaTime;
        else
        {
            stateCD = 1;
            dir = Vector2.zero;
            if (m_state == BossState.IDLE)
            {
                // Random.Range with int arguments excludes the upper bound, so this yields 1, 2 or
                // 3: DOSUKOI, PRESS or SLAP, never IDLE.
                m_state = (BossState)(Random.Range(1, 4));
            }
            else
            {
                m_state = BossState.IDLE;
            }
            switch (m_state)
            {
                case BossState.IDLE:
                    m_animator.SetTrigger("idle");
                    break;
                case BossState.DOSUKOI:
                    m_animator.SetTrigger("dosukoi");
                    break;
                case BossState.PRESS:
                    // PRESS lasts up to 3 seconds. The upward impulse launches the boss, and
                    // landing can end the state early.
                    stateCD = 3;
                    m_rigid.velocity = Vector2.up;
                    m_rigid.AddForce(Vector2.up * 50, ForceMode2D.Impulse);
                    m_animator.SetTrigger("press");
                    break;
                case BossState.SLAP:
                    stateCD = 4;
                    m_animator.SetTrigger("slap");
                    break;
            }
        }

        switch (m_state)
        {
            case BossState.IDLE:
                dir = Vector2.zero;
                m_rigid.velocity = Vector2.zero;
                break;
            case BossState.DOSUKOI:
                if (dir == Vector2.zero)
                {
                    dir = (player.transform.position.x > transform.position.x ? Vector2.right : Vector2.left);
                    m_spriteRenderer.flipX = dir == Vector2.left;
                }
                m_rigid.velocity = dir * 10;
                break;
            case BossState.PRESS:
                // Steering starts only once the jump peaks and the boss begins to fall. A decor
                // floor within 0.8 units below zeroes stateCD, so the next frame switches back to
                // IDLE.
                if (m_rigid.velocity.y <= 0f)
                {

                    RaycastHit2D floor = Physics2D.Raycast(transform.position, Vector2.down, 0.8f, LayerMask.GetMask("decor"));
                    if (floor.collider != null)
                    {
                        stateCD = 0f;
                    }
                    if (dir == Vector2.zero)
                    {
                        dir = (player.transform.position.x > transform.position.x ? Vector2.right : Vector2.left);
                        m_spriteRenderer.flipX = dir == Vector2.left;
                    }
                    m_rigid.velocity = Vector2.down * 7 + dir * 4;
                }
                break;
            case BossState.SLAP:
                // Re-aims only every 30th frame, so the boss keeps sliding at speed 5 past the
                // player briefly before turning.
                if (Time.frameCount % 30 == 0)
                {
                    dir = (player.transform.position.x > transform.position.x ? Vector2.right : Vector2.left);
                    m_spriteRenderer.flipX = dir == Vector2.left;
                }
                m_rigid.velocity = dir * 5;
                break;
        }
    }
}
