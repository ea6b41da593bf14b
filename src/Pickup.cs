using UnityEngine;

/// <summary>
/// A collectible that hands its sound name, icon and duration to the recording prompt.
/// </summary>
public class Pickup : MonoBehaviour
{
    /// <summary>
    /// Must match one of the case labels in SoundAssigner.Assign exactly, or the recording is
    /// dropped.
    /// </summary>
    [SerializeField] private string sound;
    [SerializeField] private Sprite icon;
    [SerializeField] private GameObject gameManager;
    /// <summary>
    /// Use 20 for an open-ended recording; the prompt shows that value specially.
    /// </summary>
    [SerializeField] private float duration;
    private MicrophoneCapture microphone;

    // Start is called before the first frame update
    void Start()
    {
        // Overrides the inspector value; an object named GameManager with MicrophoneCapture must
        // exist.
        gameManager = GameObject.Find("GameManager");
        microphone = gameManager.GetComponent<MicrophoneCapture>();
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = icon;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnPickup()
    {
        // call microphone and display icon for recieved sound. Also remove pickup from level.
        microphone.SoundPickup(sound, icon, duration);
        // Destroying it prevents the trigger from firing the prompt twice.
        Destroy(gameObject);
    }
}
