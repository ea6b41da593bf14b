/*
 * Runs the flow for recording a sound. A pickup opens the panel under child 0 with the sound's
 * name, icon and length. Record counts down three seconds and starts the default microphone.
 * StopAndPlay ends the recording, either when the chosen duration runs out or when it is called
 * directly, and plays the take back. Confirm hands the clip, the sound name and the measured
 * seconds to SoundAssigner and closes the panel. SoundPickup sets soundType and soundDuration,
 * which Record and Confirm read, so it has to run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class MicrophoneCapture : MonoBehaviour
{
    bool micConnected = false;                              // check to see if the microphone is connected
    int minFreq;                                            // minimum frequency for mic in sound file
    int maxFreq;
    AudioSource goAudioSource;                              // the audio source data

    private string soundType;
    private float soundDuration;
    /// <summary>
    /// Holds the start time while recording and the recorded length in seconds once StopAndPlay has
    /// run; Confirm passes it on.
    /// </summary>
    private float recordTime;
    private SoundAssigner soundAssigner;
    [SerializeField] private GameObject player;
    private PlayerMovement playerScript;

    void Start()
    {
        playerScript = player.GetComponent<PlayerMovement>();
        soundAssigner = GetComponent<SoundAssigner>();
        if (Microphone.devices.Length <= 0)
        {                   // if there is no connected microphone devices..
            Debug.LogWarning("Microphone not connected!");      // print message..
        }
        else
        {
            micConnected = true;                                // set bool true once connected

            Microphone.GetDeviceCaps(null, out minFreq, out maxFreq);

            // Unity reports 0 and 0 when the device accepts any rate, so 44100 Hz is chosen;
            // otherwise the device's own maximum becomes the recording rate.
            if (minFreq == 0 && maxFreq == 0)
            {
                maxFreq = 44100;
            }

            goAudioSource = GetComponent<AudioSource>();        // set audiosource
        }
    }

    void Update()
    {
        // This runs every frame, so the player stays frozen while the panel is open even after
        // OptionsMenu.ResumeButton sets canMove back to true.
        if (transform.GetChild(0).gameObject.activeSelf)
        {
            playerScript.canMove = false;

            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        else
        {
            playerScript.canMove = true;
        }
    }

    public void SoundPickup(string sound, Sprite icon, float duration)
    {
        transform.GetChild(0).gameObject.SetActive(true);
        transform.GetChild(0).GetChild(3).GetComponent<TextMeshProUGUI>().text = "You got " + sound + " sound!";
        transform.GetChild(0).GetChild(4).GetComponent<Image>().sprite = icon;

        // 20 matches the 20-second buffer that RecordStart opens, so such a pickup gets the
        // open-ended text; a duration of 3 shows "Length: 3 second(s)".
        if (duration == 20)
        {
            transform.GetChild(0).GetChild(5).GetComponent<TextMeshProUGUI>().text = "Length: stop whenever :)";
        }
        else
        {
            transform.GetChild(0).GetChild(5).GetComponent<TextMeshProUGUI>().text = "Length: " + duration + " second(s)";
        }

        soundType = sound;
        soundDuration = duration;

        playerScript.canMove = false;

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public void Record()
    {
        if (micConnected)
        {
            // A press while the microphone is already running does nothing; panel children 1 and 2
            // stay hidden until StopAndPlay shows them again.
            if (!Microphone.IsRecording(null))
            {                                                   //if not already recording
                transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
                transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                StartCoroutine(RecordStart(soundDuration));
            }
        }
        else
        {
            // With no device found in Start, child 8 of the panel is shown instead of recording.
            transform.GetChild(0).GetChild(8).gameObject.SetActive(true);
        }
    }

    private IEnumerator RecordStart(float duration)
    {
        transform.GetChild(0).GetChild(6).gameObject.SetActive(true);
        transform.GetChild(0).GetChild(6).GetComponent<TextMeshProUGUI>().text = "3";

        // Each countdown tick plays its clip only if one has been assigned, so an empty source
        // stays silent.
        if (GameObject.Find("CD3").GetComponent<AudioSource>().clip != null)
        {
            GameObject.Find("CD3").GetComponent<AudioSource>().Play();
        }

        yield return new WaitForSeconds(1f);

        transform.GetChild(0).GetChild(6).GetComponent<TextMeshProUGUI>().text = "2";

        if (GameObject.Find("CD2").GetComponent<AudioSource>().clip != null)
        {
            GameObject.Find("CD2").GetComponent<AudioSource>().Play();
        }

        yield return new WaitForSeconds(1f);

        transform.GetChild(0).GetChild(6).GetComponent<TextMeshProUGUI>().text = "1";

        if (GameObject.Find("CD1").GetComponent<AudioSource>().clip != null)
        {
            GameObject.Find("CD1").GetComponent<AudioSource>().Play();
        }

        yield return new WaitForSeconds(1f);

        transform.GetChild(0).GetChild(6).GetComponent<TextMeshProUGUI>().text = "Recording...";
        // Unscaled time keeps the measured length right while OptionsMenu has changed
        // Time.timeScale.
        recordTime = Time.unscaledTime;                                             // Start counting seconds that promt begins
        // Loop is on, so the 20-second buffer wraps around instead of stopping when a recording
        // runs longer.
        goAudioSource.clip = Microphone.Start(null, true, 20, maxFreq);     // record a sound for 20 seconds
        transform.GetChild(0).GetChild(9).gameObject.SetActive(true);               // Indicate that recording has started.

        yield return new WaitForSeconds(duration);

        // A manual stop ends this coroutine first, so only a recording that ran its full length
        // gets here.
        StopAndPlay();

        yield return null;
    }

    public void StopAndPlay()
    {
        if (micConnected)
        {
            if (Microphone.IsRecording(null))
            {                                                       //if recording is on
                // For example, a start at 12.0 s and a stop at 15.2 s give 3.2 recorded seconds.
                recordTime = Time.unscaledTime - recordTime;        // Calculate the amount of seconds recorded.
                Debug.Log(recordTime.ToString());
                Microphone.End(null);          //Stop recording
                StopAllCoroutines();           // Ends RecordStart's wait, so it cannot stop a later recording
                goAudioSource.Play();          // Play the sound
                transform.GetChild(0).GetChild(6).gameObject.SetActive(false);
                transform.GetChild(0).GetChild(9).gameObject.SetActive(false);
                transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
                transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
            }
        }
        else
        {
            transform.GetChild(0).GetChild(8).gameObject.SetActive(true);
        }
    }

    public void Confirm()
    {
        // The clip is the whole 20-second buffer; recordTime tells SoundAssigner how many seconds
        // were recorded, and it keeps that value for the bee.
        soundAssigner.Assign(soundType, goAudioSource.clip, recordTime);
        transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
        transform.GetChild(0).gameObject.SetActive(false);

        playerScript.canMove = true;

        // Locks the cursor again for mouse look now that the panel is closed.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}
