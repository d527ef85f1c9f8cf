/*
 * Gives each spawned block its column of wall sprites and its collider, and retires the block once
 * it falls behind. SpawnSprites builds downward from y 0 for a non-negative height and upward from
 * y -14 for a negative one. Each frame the block scales its marker by distance, asks GenerateMap
 * to reset the marker once it passes the block, and removes itself via DestroyObstacle when more
 * than 10 units behind the player.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    private PlayerController player;

    private GenerateMap mapGen;

    [SerializeField]
    private GameObject spriteWall, colliderObject;

    public GameObject goHere { get; set; }
    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<PlayerController>();
        mapGen = FindObjectOfType<GenerateMap>();
    }

    // Update is called once per frame
    void Update()
    {

        if (goHere != null)
        {
            // The scale is one tenth of the x gap, so a marker 20 units away gets scale 2 and
            // shrinks as it nears the block.
            float sclValue = (transform.position.x - goHere.transform.position.x)/10;
            goHere.transform.localScale = new Vector2(sclValue, sclValue);
        }

        if (goHere != null && goHere.transform.position.x - transform.position.x > 0)
        {
            mapGen.ResetGoHere();
        }


        // Destroying Obstalce when out of bounds
        if (transform.position.x - player.transform.position.x < -10)
        {
            mapGen.DestroyObstacle(this);
        }
    }

    public void SpawnSprites(float height)
    {
        
        if (height >= 0)
        {
            for (int i = 0; i < height; i++)
            {
                GameObject sprite = Instantiate(spriteWall, new Vector2(transform.position.x, -i - 0.5f), Quaternion.identity);
                sprite.transform.SetParent(transform);

                sprite.transform.localScale = new Vector2(transform.localScale.x, 1f);
            }

            Debug.Log("Height 1: " + height);
            colliderObject.transform.localScale = new Vector2(transform.localScale.x, height);
            // Halving the height centres the collider on the column: height 6 on a block at y 0
            // spans 0 to -6 with its centre at -3.
            colliderObject.transform.position = new Vector2(transform.position.x, transform.position.y - height/2);
            return; 
        }        

        // A negative height is negated here and built upward, one unit per sprite, from -14.
        height *= -1;

        for (int i = 0; i < height; i++)
        {
            GameObject sprite = Instantiate(spriteWall, new Vector2(transform.position.x, i - 14 + 0.5f), Quaternion.identity);
            sprite.transform.SetParent(transform);

            sprite.transform.localScale = new Vector2(transform.localScale.x, 1f);
        }

        Debug.Log("Height 1: " + height);
        colliderObject.transform.localScale = new Vector2(transform.localScale.x, height);
        // For a bottom block at -14 with height 7, the centre lands at -10.5, spanning -14 to -7.
        colliderObject.transform.position = new Vector2(transform.position.x, transform.position.y + height/2);
        
    }
}
