using UnityEngine;

/// <summary>
/// This component has no behaviour.
/// </summary>
public class SpawnObstaclesSprites : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
