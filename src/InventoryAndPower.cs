/*
 * Holds the player's life, missiles, gas and power flags in one object that survives scene loads.
 * It exposes the counters through properties that clamp each assignment to 0..max and redraw the
 * matching UI element. Other scripts reach it through the "Canvas" object. The max values and
 * power flags are plain fields, so changing a max redraws nothing until the matching current value
 * is assigned.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InventoryAndPower : MonoBehaviour
{

    //UI
    public Image lifeMaxCount;
    public Image lifeCount;
    public Image gasCount;
    public Text missileCount;
    //Proprietes
    [SerializeField]
    public int maxLife;
    [SerializeField]
    int currentLife;
    [SerializeField]
    public int maxMissile;
    [SerializeField]
    int currentMissile;
    [SerializeField]
    float maxGas;
    /// <summary>
    /// Not serialized; Start fills it to maxGas.
    /// </summary>
    float currentGas;
    public bool canSeek = true;
    public bool canShield = true;
    public bool canCharge = true;
    public static InventoryAndPower instance = null;

    public int CurrentLife
    {
        get { return currentLife; }
        set
        {
            // Clamped to maxLife: with a max of 150, assigning 200 stores 150.
            if (value > maxLife)
            {
                currentLife = maxLife;
            }
            else if (value <= 0)
            { 
                // Reaching zero loads the game-over scene and destroys this persistent object.
                currentLife = 0;
                SceneManager.LoadScene("gameover");
                Destroy(gameObject);
            }
            else
            {
                currentLife = value;
            }
            UpdateLife();
        }
    }


    public int CurrentMissile
    {
        get { return currentMissile; }
        set {
            // Clamped to 0..maxMissile, and both numbers appear in the counter text.
            if (value > maxMissile)
            {
                currentMissile = maxMissile;
            }
            else if (value < 0)
            {
                currentMissile = 0;
            }
            else
            {
                currentMissile = value;
            }
            UpdateMissile();
        }
    }

    public float CurrentGas
    {
        get { return currentGas; }
        set
        {
            if (value > maxGas)
            {
                currentGas = maxGas;
            }
            else if (value < 0.0f)
            {
                currentGas = 0.0f;
            }
            else
            {
                currentGas = value;
            }
            UpdateGas();
        }
    }
    /// <summary>
    /// Only the first instance survives and a copy from a later scene destroys itself, so values
    /// carry across maps.
    /// </summary>
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(gameObject);
    }
    // Use this for initialization
    void Start()
    {
        // Assigning through the properties rather than the fields draws the initial bars and
        // counter.
        CurrentLife = maxLife;
        CurrentMissile = maxMissile;
        CurrentGas = maxGas;
    }

    // Update is called once per frame
    void Update()
    {
        if (currentGas < maxGas)
        {
            // Gas refills at one unit per second, and the setter caps any overshoot on the last
            // frame at maxGas.
            CurrentGas += Time.deltaTime;
        }
    }

    void UpdateLife()
    {
        // 33 wide per 100 life, for the max bar as for the current one, so 250 draws 82.5 on both.
        lifeMaxCount.rectTransform.sizeDelta = new Vector2((float)maxLife / 100 * 33.0f, 33.5f);
        lifeCount.rectTransform.sizeDelta = new Vector2((float)currentLife / 100 * 33.0f, 33.5f);
    }
    void UpdateMissile()
    {
        missileCount.text = currentMissile + " / " + maxMissile;
    }
    void UpdateGas()
    {
        // Uses the same 33-per-100 scale as the life bars, e.g. 50 gas draws 16.5 wide.
        gasCount.rectTransform.sizeDelta = new Vector2(currentGas / 100 * 33.0f, 33.5f);
    }
}
