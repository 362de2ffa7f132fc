using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public float fps;

    public GUIStyle guiStyle;
    private float mTime;
    private float count;
    public string currentTouch = "nth";
    public float speed = 1f;

    private static ScoreManager instance = null;
    public static ScoreManager Instance
    {
        get
        {
            return instance;
        }
    }

    public void Awake()
    {
        // The first instance to wake stays as the singleton, and any later duplicate destroys its
        // whole GameObject.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
    }

    void Update()
    {
        mTime += Time.deltaTime;
        count++;

        // This reports frames counted over at least one second. For example, 60 frames over 1.02 s
        // gives an fps of 60, and the extra 0.02 s is dropped when mTime resets.
        if (mTime >= 1)
        {
            fps = count;
            mTime = 0;
            count = 0;
        }
    }
    void OnGUI()
    {
        // A lower depth draws this GUI above OnGUI output that has a higher depth.
        GUI.depth= -10;
        GUILayout.Label("current speed " + GameManager.Instance.Speed);
        GUILayout.Label("FPS         = " + fps, guiStyle);
    }
}
