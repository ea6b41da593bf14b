using UnityEngine;

/// <summary>
/// Holds a recording's measured length in seconds so looping users can replay it at the right
/// interval.
/// </summary>
public class LengthSave : MonoBehaviour
{
    public float length;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
