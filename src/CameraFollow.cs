/*
 * Keeps one persistent camera that jumps to the Player's position in Update and then clamps itself
 * to the min/max rectangle in LateUpdate, so within a frame the clamp is applied after the follow.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public static CameraFollow instance = null;
    public GameObject follower;
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;
    Camera m_camera;

    private void Awake()
    {
        // A copy arriving with a newly loaded scene destroys itself, leaving the first camera and
        // its bounds in place.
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
        m_camera = GetComponent<Camera>();
    }

    /// <summary>
    /// orthographicSize is half the view height. With size 5 on 1920x1080 the half-width is about
    /// 8.89, so minX becomes 8.89 and maxX drops by 8.89. maxX and maxY are reduced in place, so
    /// they must hold the level's far edges when this runs.
    /// </summary>
    public void CalcBounds()
    {
        float camHeight = m_camera.orthographicSize;
        float camWidth = camHeight * Screen.width / Screen.height;

        minX = camWidth;
        maxX -= camWidth;
        minY = camHeight;
        maxY -= camHeight;
    }
    private void LateUpdate()
    {
        Vector3 v3 = transform.position;
        v3.x = Mathf.Clamp(v3.x, minX, maxX);
        v3.y = Mathf.Clamp(v3.y, minY, maxY);
        transform.position = v3;
    }
    // Update is called once per frame
    void Update()
    {
        if (follower == null)
        {
            follower = GameObject.Find("Player");
        }
        Vector3 temp = follower.transform.position;
        temp.z = -10;
        transform.position = temp;
    }
}
