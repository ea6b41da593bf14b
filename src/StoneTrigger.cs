using UnityEngine;

/// <summary>
/// A stone that speaks the recorded hello when the player enters its trigger.
/// </summary>
public class StoneTrigger : MonoBehaviour
{
    private AudioSource audioSource;
    [SerializeField] private GameObject sprite;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GameObject.Find("StoneSound").GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Copies the shared clip once it exists; before that, activation plays nothing.
        if (audioSource.clip != null && gameObject.GetComponent<AudioSource>().clip == null)
        {
            gameObject.GetComponent<AudioSource>().clip = audioSource.clip;
            // Gray marks a stone that carries the player's recording.
            sprite.GetComponent<SpriteRenderer>().color = Color.gray;
        }
    }

    public void PlayerActivated()
    {
        gameObject.GetComponent<AudioSource>().Play();
    }
}
