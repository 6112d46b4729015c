/*
 * Shows the message stored under PlayerPrefs "loss" over a black image and clears the key so it
 * shows only once. Both then fade toward transparent, snapping fully clear once the image alpha is
 * 0.1 or less.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextShow : MonoBehaviour {

    Text text;
    Image img;

    // Use this for initialization
    void Awake () {
		
	}

    private void Start()
    {
        text = GetComponentInChildren<Text>();
        img = GetComponentInChildren<Image>();
        

    }

    // Update is called once per frame
    void Update () {
        if (text == null)
            text = GetComponentInChildren<Text>();
        if (img == null)
            img = GetComponentInChildren<Image>();

        if (PlayerPrefs.HasKey("loss") && PlayerPrefs.GetString("loss") != "")
        {
            img.color = Color.black;
            text.text = PlayerPrefs.GetString("loss");
            text.color = Color.white;
            PlayerPrefs.SetString("loss", "");
        }
        else if (img.color.a <= .1f)
        {
            img.color = new Color(0, 0, 0, 0);
            text.text = "";
            text.color = new Color(1, 1, 1, 0);
        }
        else
        {
            // Lerping by deltaTime moves each colour that fraction of the remaining distance per
            // frame, about 1/60 at 60 frames per second.
            img.color = Color.Lerp(img.color, new Color(0, 0, 0, 0), Time.deltaTime);
            text.color = Color.Lerp(text.color, new Color(1, 1, 1, 0), Time.deltaTime);
        }
    }
    
}
