using UnityEngine;

/// <summary>
/// Gives each spawned bat its own copy of the recorded bat clip, tints it and sends it flying along
/// world Z before it despawns.
/// </summary>
public class Bat : MonoBehaviour
{
    private Rigidbody rb;
    private AudioSource audioSource;
    [SerializeField] private GameObject sprite;

    // Start is called before the first frame update
    void Start()
    {
        // Looked up by name on every spawn, so a scene object called BatSound with an AudioSource
        // must exist.
        audioSource = GameObject.Find("BatSound").GetComponent<AudioSource>();

        // Copies the recorded bat sound to this bat and plays it.
        if (audioSource.clip != null && gameObject.GetComponent<AudioSource>().clip == null)
        {
            gameObject.GetComponent<AudioSource>().clip = audioSource.clip;
            // Tinting only when a clip was copied marks which bats carry the player's recording.
            gameObject.GetComponentInChildren<SpriteRenderer>().color = Color.magenta;
            gameObject.GetComponent<AudioSource>().Play();
        }

        rb = GetComponent<Rigidbody>();
        // Set once, so each bat flies at 20 units per second along world Z; over its 3 second life
        // that is about 60 units.
        rb.velocity = new Vector3(0, 0, 20);

        // Destroy object over time.
        Destroy(gameObject, 3);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
