using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Releases a burst of bats from this spawner's position when a trigger asks for it.
/// </summary>
public class BatSpawn : MonoBehaviour
{
    [SerializeField] private GameObject bat;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartSpawning()
    {
        // Each call starts a separate burst, so repeated triggers overlap rather than restart.
        StartCoroutine(SpawnBats());
    }

    /// <summary>
    /// Seven bats, each offset up to 2.5 units sideways and 1 unit vertically, spaced 0.3 to 0.8
    /// seconds apart, so a burst lasts roughly 2 to 6 seconds.
    /// </summary>
    private IEnumerator SpawnBats()
    {
        // for 7 bats..
        for (int i = 0; i < 7; i++)
        {
            // by spawn point..
            Instantiate(bat, transform.position + new Vector3(Random.Range(-2.5f, 2.5f), Random.Range(-1f, 1f), 0), transform.rotation);
            Debug.Log("bat spawned");
            yield return new WaitForSeconds(Random.Range(0.3f, 0.8f));
        }

        yield return null;
    }
}
