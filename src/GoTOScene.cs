using UnityEngine;
using UnityEngine.SceneManagement;

public class GoTOScene : MonoBehaviour
{
    public string scene;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            // Wiping PlayerPrefs keeps the saved position, map and loss message out of the new
            // run.
            PlayerPrefs.DeleteAll();
            SceneManager.LoadScene(scene);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
