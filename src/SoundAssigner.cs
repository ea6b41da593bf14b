/*
 * Routes a recorded clip to the AudioSource that plays it in the game. Start caches the
 * AudioSource of each serialized object, so Assign must not run before Start. Assign chooses the
 * source by the sound name and replaces that source's clip. A clip stays on its source until the
 * next Assign with the same name.
 */
using UnityEngine;
using UnityEngine.Device;

public class SoundAssigner : MonoBehaviour
{
    // individual mapping gameobjects, one per sound
    [SerializeField] private GameObject stepper;
    private AudioSource stepperAS;
    [SerializeField] private GameObject jumper;
    private AudioSource jumperAS;
    [SerializeField] private GameObject shouter;
    private AudioSource shouterAS;
    [SerializeField] private GameObject pickuper;
    private AudioSource pickuperAS;
    [SerializeField] private GameObject beeSound;
    private AudioSource beeSoundAS;
    [SerializeField] private GameObject threeSound;
    private AudioSource threeSoundAS;
    [SerializeField] private GameObject twoSound;
    private AudioSource twoSoundAS;
    [SerializeField] private GameObject oneSound;
    private AudioSource oneSoundAS;
    [SerializeField] private GameObject dripSound;
    private AudioSource dripSoundAS;
    [SerializeField] private GameObject batSound;
    private AudioSource batSoundAS;
    [SerializeField] private GameObject stoneHelloSound;
    private AudioSource stoneHelloSoundAS;
    [SerializeField] private GameObject pauseSound;
    private AudioSource pauseSoundAS;
    [SerializeField] private GameObject resumeSound;
    private AudioSource resumeSoundAS;

    // Start is called before the first frame update
    void Start()
    {
        // get audiosource of all gameobjects
        stepperAS = stepper.GetComponent<AudioSource>();

        // Each object needs an AudioSource, or the matching case in Assign hits a null reference.
        jumperAS = jumper.GetComponent<AudioSource>();

        shouterAS = shouter.GetComponent<AudioSource>();

        pickuperAS = pickuper.GetComponent<AudioSource>();

        beeSoundAS = beeSound.GetComponent<AudioSource>();

        threeSoundAS = threeSound.GetComponent<AudioSource>();

        twoSoundAS = twoSound.GetComponent<AudioSource>();

        oneSoundAS = oneSound.GetComponent<AudioSource>();

        dripSoundAS = dripSound.GetComponent<AudioSource>();

        batSoundAS = batSound.GetComponent<AudioSource>();

        stoneHelloSoundAS = stoneHelloSound.GetComponent<AudioSource>();

        pauseSoundAS = pauseSound.GetComponent<AudioSource>();

        resumeSoundAS = resumeSound.GetComponent<AudioSource>();

    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// soundType must equal a case label exactly, with the same case and spaces, as in "press E to
    /// shout". Any other name matches nothing, so the clip is dropped and no source changes. length
    /// is the number of recorded seconds from MicrophoneCapture, and only the bee case keeps it.
    /// </summary>
    public void Assign(string soundType, AudioClip clip, float length)
    {
        // assign sound (audioclip) to corresponding audiosource
        switch (soundType)
        {
            case "footstep":    // W, A, S, D
                stepperAS.clip = clip;
                break;
            case "jump":    // Space
                jumperAS.clip = clip;
                break;
            case "press E to shout":  // E (godzilla)
                shouterAS.clip = clip;
                break;
            case "pickup":
                pickuperAS.clip = clip;
                break;
            case "bee":
                beeSoundAS.clip = clip;
                // The length is stored with the clip because Bee restarts its sound every
                // soundLength seconds, a value read from a LengthSave. A 2.5-second take therefore
                // repeats every 2.5 seconds instead of after the whole 20-second buffer.
                beeSound.GetComponent<LengthSave>().length = length;
                break;
            case "3":
                threeSoundAS.clip = clip;
                break;
            case "2":
                twoSoundAS.clip = clip;
                break;
            case "1":
                oneSoundAS.clip = clip;
                break;
            case "drip":
                dripSoundAS.clip = clip;
                break;
            case "bat":
                batSoundAS.clip = clip;
                break;
            case "stone hello":
                stoneHelloSoundAS.clip = clip;
                break;
            case "pause":
                pauseSoundAS.clip = clip;
                break;
            case "resume":
                resumeSoundAS.clip = clip;
                break;
        }
    }
}
