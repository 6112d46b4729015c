/*
 * Screen fade and map switching for trigger objects placed by the map loader. Start pauses time
 * and makes the "ScreenFade" image opaque, and Update lowers its alpha by 0.1 per frame until
 * clear, then resumes time. When a CharacterControl enters the trigger, ChangeMap saves the target
 * map, arrival position, velocity and facing to PlayerPrefs and pauses again. Update then raises
 * the alpha until opaque and calls LevelManager.Reload.
 */
using UnityEngine;
using UnityEngine.UI;

public class Teleport : MonoBehaviour {

    public string mapname;
    public int nbSpawn;
    public bool changeMap = false;

    public GameObject fader;

    bool init = true;

    public float xtotp = 0;
    public float ytotp = 0;

    // Use this for initialization
    void Start () {
        fader = GameObject.Find("ScreenFade");
        // Update still runs while timeScale is 0, so the per-frame fade proceeds, taking about ten
        // frames from opaque to clear.
        Time.timeScale = 0;
        fader.GetComponent<Image>().color = new Color(0, 0, 0, 1);
    }
	
	// Update is called once per frame
	void Update () {
        if(fader == null)
        {
            fader = GameObject.Find("ScreenFade");
        }
        else
        {
            if (changeMap)
            {
                fader.GetComponent<Image>().color += new Color(0, 0, 0, 0.1F);
            }
            else if (init)
            {
                fader.GetComponent<Image>().color -= new Color(0, 0, 0, 0.1F);
            }
            if (changeMap)
                if (fader.GetComponent<Image>().color.a >= 1)
                {
                    Time.timeScale = 1;
                    LevelManager.Reload();
                }
            if (!changeMap)
                if (fader.GetComponent<Image>().color.a <= 0 && init == true)
                {
                    fader.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                    init = false;
                    Time.timeScale = 1;
                }

        }
    }

    public void ChangeMap(GameObject c)
    {
        // A target of 0 counts as unset, so that axis keeps the player's current coordinate.
        if (xtotp == 0)
        {
            xtotp = c.transform.position.x;
        }
        if (ytotp == 0)
        {
            ytotp = c.transform.position.y;
        }

        PlayerPrefs.SetString("map", mapname);
        PlayerPrefs.SetFloat("xtotp", xtotp);
        PlayerPrefs.SetFloat("ytotp", ytotp);
        PlayerPrefs.SetFloat("velox", c.GetComponent<Rigidbody2D>().velocity.x);
        PlayerPrefs.SetFloat("veloy", c.GetComponent<Rigidbody2D>().velocity.y);
        PlayerPrefs.SetFloat("face", c.GetComponent<CharacterControl>().Face.x);
        changeMap = true;
        Time.timeScale = 0;
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<CharacterControl>() != null)
        {
            ChangeMap(other.gameObject);
        }
    }
}
