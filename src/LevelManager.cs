/*
 * Restarts the current scene while keeping the camera and inventory. It destroys every other
 * object, loads the active scene again additively, then unloads the old copy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class LevelManager
{
    static Transform[] allObjects;
    public static void Reload()
    {

        allObjects = Object.FindObjectsOfType(typeof(Transform)) as Transform[];

        foreach (Transform T in allObjects)
        {
            // Skips anything carrying a Camera or InventoryAndPower, and anything under an
            // InventoryAndPower ancestor, so UI under the canvas survives.
            if (T.GetComponent<Camera>() == null && T.GetComponent<InventoryAndPower>() == null)
                if (T.parent == null || T.parent.GetComponentInParent<InventoryAndPower>() == null)
                {
                    GameObject.Destroy(T.gameObject);
                }
        }
        Scene current = SceneManager.GetActiveScene();

        SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Additive);
        SceneManager.UnloadSceneAsync(current);

    }
}
