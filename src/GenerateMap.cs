using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns one obstacle set at a time 40 units ahead of the player and keeps up to four 30-unit
/// rooms, removing those far behind.
/// </summary>
public class GenerateMap : MonoBehaviour
{
    // Player Transform for MapGen
    [SerializeField]
    private Transform player;

    // List with spawn Obstacles
    private List<Obstacle> obstacles = new List<Obstacle>();

    // Objects parameter
    private int maxRng = 14;
    private int obsOffset, yScale;

    [SerializeField]
    private Obstacle obstacle;

    [SerializeField]
    private GameObject goHere;

    [SerializeField]
    private Transform mainCam;

    private int goHereCount;

    // Rooms
    private List<GameObject> rooms = new List<GameObject>();
    private int roomCounter, roomOffset;
    [SerializeField]
    private GameObject room;

    // Start is called before the first frame update
    void Start()
    {
        GenerateObstacles();

    }

    // Update is called once per frame
    void Update()
    {
        // Generates Infinite Terrain
        GenerateTerrain();

        if (obstacles.Count < 1)
        {
            GenerateObstacles();
        }


    }


    // Spawns Obstacles
    private void GenerateObstacles()
    {
        // rng is 0 to 9, the top block height.
        int rng = Random.Range(0,maxRng-4);

        float obsPosX = player.position.x + 40;

        // Spawning of Top Blocks
        Obstacle clone1 = Instantiate(obstacle, new Vector2(obsPosX, 0), Quaternion.identity);

        clone1.SpawnSprites(rng);

        obstacles.Add(clone1);

        GoHere(rng, clone1);

        // Spawning of Bottom Blocks

        if (rng - (maxRng-4) < 0)
        {
            yScale = rng - (maxRng - 4);
        }
        else
        {
            yScale = 0;
        }

        Obstacle clone2 = Instantiate(obstacle, new Vector2(obsPosX, -14), Quaternion.identity);

        clone2.SpawnSprites(yScale);

        obstacles.Add(clone2);

        // Making Edges for clean look

        Obstacle clone3 = Instantiate(obstacle, new Vector2(obsPosX, -14), Quaternion.identity);

        // Negative height builds a 10-unit block rising from y -14, rotated for the edge look.
        clone3.SpawnSprites(-10);
        clone3.transform.rotation = Quaternion.Euler(0, 0, 180);
        obstacles.Add(clone3);

        // Only the top block sets the right edge used for the perfect-pass bonus.
        GameManager.Instance.ObstacleCalcRightEdge(clone1.transform);
    }

    public void DestroyObstacle(Obstacle obs)
    {
        Obstacle obsClone;
        obsClone = obs;

        obstacles.Remove(obs);

        Destroy(obsClone.gameObject);
    }

    /// <summary>
    /// Empties the list so Update spawns a fresh set on the next frame.
    /// </summary>
    public void DestroyAllObstacles()
    {
        while (obstacles.Count > 0)
        {
            Obstacle obstacle;

            obstacle = obstacles[0];

            obstacles.Remove(obstacle);

            Destroy(obstacle.gameObject);
        }
    }

    public void ResetGoHere()
    {
        goHereCount = 0;
        if (mainCam.GetChild(0) != null)
        {
            Destroy(mainCam.GetChild(0).gameObject);
        }
    }

    public void GoHere(int rng, Obstacle check) 
    {
        // Only one marker may exist at a time; ResetGoHere clears the count.
        if (goHereCount < 1)
        {
            goHereCount++;
            GameObject goCake = Instantiate(goHere, new Vector2(player.position.x + 2.5f, -2 -rng), Quaternion.identity);
            goCake.transform.SetParent(mainCam);
            check.goHere = goCake;
        }
    }

    void GenerateTerrain()
    {
        if (rooms.Count < 4)
        {
            GameObject room1 = Instantiate(room, new Vector3(roomOffset, 0, 0), Quaternion.identity);

            rooms.Add(room1);

            roomOffset += 30;
            roomCounter++;
        }

        // A room is removed once its x is more than 40 units behind the player.
        if (rooms[0].transform.position.x - player.transform.position.x < -40)
        {
            GameObject obj;
            obj = rooms[0];

            rooms.Remove(rooms[0]);
            Destroy(obj);
        }
    }
}
