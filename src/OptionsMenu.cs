/*
 * Handles the pause menu and the time controls. The Menu button plays the pause sound, frees the
 * cursor, stops the player and sets timeScale to 0, and ResumeButton undoes each of these. While
 * the menu is closed, holding Freeze, Fast or Slow sets Time.timeScale and the mixer's mainPitch
 * to the same value each frame. The other buttons toggle fullscreen, cycle the master volume,
 * reload the scene or quit.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class OptionsMenu : MonoBehaviour
{
    [SerializeField] private GameObject Menu;
    [SerializeField] private TMP_Text soundText;
    public AudioMixer masterMixer;

    // Start is called before the first frame update
    void Start()
    {
        Menu.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // GetButtonDown is true only on the frame the key goes down, so the pause sound plays once
        // per press.
        if (Input.GetButtonDown("Menu"))
        {
            if (GameObject.Find("PauseSound").GetComponent<AudioSource>().clip != null)
            {
                GameObject.Find("PauseSound").GetComponent<AudioSource>().Play();
            }
            
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Menu.SetActive(true);
            GameObject.Find("Player").GetComponent<PlayerMovement>().canMove = false;
            Time.timeScale = 0;
        }

        // Returning here keeps the time-control branch below from putting timeScale back to 1
        // while the menu is open.
        if (Menu.activeSelf)
        {
            return;
        }

        // The buttons are checked in this order, so Freeze wins over Fast and Fast wins over Slow
        // when several are held; releasing all of them restores normal speed.
        if (Input.GetButton("Freeze"))
        {
            Time.timeScale = 0;
            masterMixer.SetFloat("mainPitch", 0);
        }
        else if (Input.GetButton("Fast"))
        {
            Time.timeScale = 2;
            masterMixer.SetFloat("mainPitch", 2f);
        }
        else if (Input.GetButton("Slow"))
        {
            Time.timeScale = 0.5f;
            masterMixer.SetFloat("mainPitch", 0.5f);
        }
        else
        {
            Time.timeScale = 1;
            masterMixer.SetFloat("mainPitch", 1f);
        }
    }

    public void ResumeButton()
    {
        if (GameObject.Find("ResumeSound").GetComponent<AudioSource>().clip != null)
        {
            GameObject.Find("ResumeSound").GetComponent<AudioSource>().Play();
        }

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        Menu.SetActive(false);
        GameObject.Find("Player").GetComponent<PlayerMovement>().canMove = true;
        Time.timeScale = 1;
    }

    public void ScreenButton()
    {
        Screen.fullScreen = !Screen.fullScreen;
    }

    public void SoundButton()
    {
        float currentVol;
        masterMixer.GetFloat("mainVol", out currentVol);

        // The volume cycles 6 to -8 to 0 and back to 6, shown as High, Low and Medium. Any other
        // starting value, such as -3, goes to 6.
        if (currentVol == 6f)
        {
            masterMixer.SetFloat("mainVol", -8);
            soundText.text = "Sound: Low";
        }
        else if (currentVol == -8f)
        {
            masterMixer.SetFloat("mainVol", 0);
            soundText.text = "Sound: Medium";
        }
        else
        {
            masterMixer.SetFloat("mainVol", 6f);
            soundText.text = "Sound: High";
        }
    }

    public void ResetButton()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    
    public void QuitButton()
    {
        Application.Quit();
    }
    
}
