using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wanders randomly and, once a bee recording exists, loops it with a random start offset.
/// </summary>
public class Bee : MonoBehaviour
{
    private Rigidbody rb;
    private AudioSource audioSource;
    private float soundLength;

    // Start is called before the first frame update
    void Start()
    {
        // BeeSound must exist in the scene; it holds both the shared clip and its recorded length.
        rb = GetComponent<Rigidbody>();

        // Prepare mapping
        audioSource = GameObject.Find("BeeSound").GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Self moving.
        rb.velocity = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));

        // Dubbel blocked code to ensure nothing goes wrong.
        // Check if audio gameobject has given a clip to write.
        // Check if child is ready to recieve data.

        if (audioSource.clip != null && gameObject.GetComponent<AudioSource>().clip == null)
        {
            // The own clip being non-null afterwards keeps this block from running again and
            // stacking loops.
            gameObject.GetComponent<AudioSource>().clip = audioSource.clip;

            // The loop period is the measured recording time, not the clip length, because the
            // microphone clip is always 20 seconds long.
            soundLength = GameObject.Find("BeeSound").GetComponent<LengthSave>().length;
            
            gameObject.GetComponentInChildren<SpriteRenderer>().color = Color.yellow;

            // A random 0 to 1 second offset keeps several bees from buzzing in sync.
            StartCoroutine(SoundStartDelay());
        }
    }

    private IEnumerator SoundStartDelay()
    {
        yield return new WaitForSeconds(Random.Range(0f, 1f));
        StartCoroutine(LoopSound());
        yield return null;
    }

    /// <summary>
    /// Replays every soundLength seconds; a length of zero would replay every frame.
    /// </summary>
    private IEnumerator LoopSound()
    {
        gameObject.GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(soundLength);
        // Starts a fresh coroutine each cycle rather than looping in place, and never stops until
        // the bee is destroyed.
        StartCoroutine(LoopSound());
        yield return null;
    }
}
