using UnityEngine;

/// <summary>
/// Relays the player's touch to the bat spawner referenced in the inspector.
/// </summary>
public class BatTrigger : MonoBehaviour
{
    [SerializeField] private GameObject batSpawner;
    private BatSpawn batSpawn;

    // Start is called before the first frame update
    void Start()
    {
        // The spawner object must carry a BatSpawn component, or activation throws.
        batSpawn = batSpawner.GetComponent<BatSpawn>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void PlayerActivated()
    {
        Debug.Log("Trigger activated");
        batSpawn.StartSpawning();
    }
}
