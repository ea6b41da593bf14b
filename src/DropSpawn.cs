using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drops a new drip object at this point forever, every 2 to 5 seconds.
/// </summary>
public class DropSpawn : MonoBehaviour
{
    [SerializeField] private GameObject drop;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Spawn());
    }

    // Update is called once per frame
    void Update()
    {

    }

    private IEnumerator Spawn()
    {
        yield return new WaitForSeconds(Random.Range(2f, 5f));
        Instantiate(drop, transform.position, transform.rotation);
        // Restarts itself each time, so spawning never ends while this object is active.
        StartCoroutine(Spawn());
        yield return null;
    }
}
