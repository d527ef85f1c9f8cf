using UnityEngine;

/// <summary>
/// Follows the player on x only, keeping its own y and z.
/// </summary>
public class PlayerStalker : MonoBehaviour
{
    [SerializeField]
    private Transform player;

    // Update is called once per frame
    void Update()
    {
        transform.position = new Vector3(player.position.x, transform.position.y, transform.position.z);
    }
}
