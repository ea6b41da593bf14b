using UnityEngine;

/// <summary>
/// A falling drop that plays the recorded drip once on its first collision, then removes itself.
/// </summary>
public class Drop : MonoBehaviour
{
    [SerializeField] private GameObject sprite;
    private AudioSource audioSource;
    private bool hasHit;

    // Start is called before the first frame update
    void Start()
    {
        // DripSound must exist in the scene and holds the shared recorded clip.
        audioSource = GameObject.Find("DripSound").GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Dubbel blocked code to ensure nothing goes wrong.
        // Check if audio gameobject has given a clip to write.
        // Check if child is ready to recieve data.

        if (audioSource.clip != null && gameObject.GetComponent<AudioSource>().clip == null)
        {
            gameObject.GetComponent<AudioSource>().clip = audioSource.clip;
            // Blue marks a drop that carries the player's recording.
            sprite.GetComponent<SpriteRenderer>().color = Color.blue;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!hasHit)
        {
            // Set before anything else so later contacts during the one-second fade-out cannot
            // replay the sound.
            hasHit = true;
            gameObject.GetComponent<AudioSource>().Play();
            // Hides the visual child at once while the object stays alive for 1 second so the
            // sound can finish.
            transform.GetChild(0).gameObject.SetActive(false);
            Destroy(gameObject, 1);
        }
    }
}
