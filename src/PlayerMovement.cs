/*
 * Drives a first-person player through a CharacterController. Each frame it reads the movement
 * axes, keeps the vertical speed across frames for jumping and gravity, moves the body, and
 * applies mouse look while canMove is true. It plays the step, jump, shout and pickup sources held
 * by children 1 to 4; the step, jump and pickup sounds play only once a clip has been assigned.
 * Trigger contacts start pickups and the bat and stone events, and they toggle inCave, which sets
 * the mixer reverb every frame.
 */
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent(typeof(CharacterController))]
public class PlayerMovement : MonoBehaviour
{
    public float walkSpeed = 4f;
    public float jumpPower = 7f;
    public float gravity = 10f;
    public float lookSpeed = 2f;
    public float lookXLimit = 60f;
    public float stepCooldown = 0.5f;
    public float stepCDProgress;

    private AudioSource stepperAS;
    private AudioSource jumperAS;
    private AudioSource shouterAS;
    private AudioSource pickuperAS;
    public AudioMixer masterMixer;

    public bool inCave;

    public Camera playerCamera;

    private Vector3 moveDirection = Vector3.zero;
    private float rotationX = 0;

    public bool canMove = true;

    private CharacterController characterController;

    // Start is called before the first frame update
    void Start()
    {
        characterController = GetComponent<CharacterController>();

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        stepperAS = transform.GetChild(1).GetComponent<AudioSource>();
        jumperAS = transform.GetChild(2).GetComponent<AudioSource>();
        shouterAS = transform.GetChild(3).GetComponent<AudioSource>();
        pickuperAS = transform.GetChild(4).GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 forward = transform.forward;
        Vector3 right = transform.right;

        float curSpeedX = canMove ? walkSpeed * Input.GetAxis("Vertical") : 0;
        float curSpeedY = canMove ? walkSpeed * Input.GetAxis("Horizontal") : 0;
        // The vertical part is saved before moveDirection is rebuilt from the axes, so a jump or a
        // fall carries over into the next frame.
        float movementDirectionY = moveDirection.y;
        moveDirection = (forward * curSpeedX) + (right * curSpeedY);

        if (Input.GetButton("Jump") && canMove && characterController.isGrounded)
        {
            moveDirection.y = jumpPower;
            if (jumperAS.clip != null)
            {
                jumperAS.Play();
            }
        }
        else
        {
            moveDirection.y = movementDirectionY;
        }

        if (!characterController.isGrounded)
        {
            // For example, with jumpPower 7 and gravity 10, the player still rises at about 2
            // units per second after half a second in the air.
            moveDirection.y -= gravity * Time.deltaTime;
        }

        characterController.Move(moveDirection * Time.deltaTime);

        if (canMove)
        {
            rotationX += -Input.GetAxis("Mouse Y") * lookSpeed;
            // Pitch goes on the camera and is clamped to plus or minus lookXLimit (60 by default);
            // yaw turns the whole body, so movement follows the view.
            rotationX = Mathf.Clamp(rotationX, -lookXLimit, lookXLimit);
            playerCamera.transform.localRotation = Quaternion.Euler(rotationX, 0, 0);
            transform.rotation *= Quaternion.Euler(0, Input.GetAxis("Mouse X") * lookSpeed, 0);

        }

        // Setting the counter to the full cooldown makes the first step sound play on the next
        // moving, grounded frame instead of after a delay.
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.D))
        {
            if (stepperAS.clip != null)
            {
                stepCDProgress = stepCooldown;
            }
        }

        if (Input.GetKeyDown(KeyCode.E) && shouterAS != null)
        {
            shouterAS.Play();
        }
        
        if (Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0)
        {
            // check that grounded & that a step sound is assigned.
            if (characterController.isGrounded && stepperAS.clip != null)
            {
                // Between steps the counter climbs by the frame time, so with a cooldown of 0.5 a
                // step plays about every half second of walking.
                if (stepCDProgress < stepCooldown)
                {
                    stepCDProgress += Time.deltaTime;
                }
                else
                {
                    stepperAS.Play();
                    stepCDProgress = 0;
                }
            }
        }

        if (inCave)
        {
            masterMixer.SetFloat("mainReverb", -10.3f);
        }
        else
        {
            masterMixer.SetFloat("mainReverb", -30f);
        }

        // Falling below y = -1 puts the player back at a fixed point in the level.
        if (transform.position.y <= -1)
        {
            transform.position = new Vector3(-0.9500474f, 1, -2.571003f);
        }
    }


    /// <summary>
    /// Each tag is tested separately. A pickup plays its sound here before OnPickup destroys the
    /// pickup object.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // Check for pickups
        if (other.gameObject.CompareTag("SoundPickup"))
        {
            if (pickuperAS.clip != null)
            {
                pickuperAS.Play();
            }
            other.gameObject.GetComponent<Pickup>().OnPickup();
        }

        if (other.gameObject.CompareTag("Cave"))
        {
            inCave = true;
        }

        if (other.gameObject.CompareTag("BatTrigger"))
        {
            other.GetComponent<BatTrigger>().PlayerActivated();
        }

        if (other.gameObject.CompareTag("StoneTrigger"))
        {
            other.GetComponent<StoneTrigger>().PlayerActivated();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Cave"))
        {
            inCave = false;
        }
    }
}
