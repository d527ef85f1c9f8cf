/*
 * Builds the level ahead of the player. It keeps up to four 30-unit rooms laid end to end, and one
 * obstacle set at a time: a top block, a bottom block and an edge block, all 40 units ahead. A new
 * set spawns only after Obstacle instances have emptied the list through DestroyObstacle, and each
 * top block is reported to GameManager. The first set after ResetGoHere also gets a marker
 * parented to the camera.
 */
using System.Collections.Generic;
using UnityEngine;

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
        // Random.Range excludes its int maximum, so rng runs from 0 to 9 and sets the top block's
        // height.
        int rng = Random.Range(0,maxRng-4);

        float obsPosX = player.position.x + 40;

        // Spawning of Top Blocks
        Obstacle topBlock = Instantiate(obstacle, new Vector2(obsPosX, 0), Quaternion.identity);

        topBlock.SpawnSprites(rng);

        obstacles.Add(topBlock);

        GoHere(rng, topBlock);

        // Spawning of Bottom Blocks

        if (rng - (maxRng-4) < 0)
        {
            // With rng at most 9, this gives a negative height that SpawnSprites builds upward
            // from -14. Top and bottom always total 10 units and leave a 4-unit gap: rng 3 fills 0
            // to -3 and -7 to -14.
            yScale = rng - (maxRng - 4);
        }
        else
        {
            yScale = 0;
        }

        Obstacle bottomBlock = Instantiate(obstacle, new Vector2(obsPosX, -14), Quaternion.identity);

        bottomBlock.SpawnSprites(yScale);

        obstacles.Add(bottomBlock);

        // Making Edges for clean look

        Obstacle edgeBlock = Instantiate(obstacle, new Vector2(obsPosX, -14), Quaternion.identity);

        edgeBlock.SpawnSprites(-10);
        edgeBlock.transform.rotation = Quaternion.Euler(0, 0, 180);
        obstacles.Add(edgeBlock);

        // Only the top block's x and scale set the bonus edge.
        GameManager.Instance.ObstacleCalcRightEdge(topBlock.transform);
    }

    public void DestroyObstacle(Obstacle obs)
    {
        obstacles.Remove(obs);

        Destroy(obs.gameObject);
    }

    public void DestroyAllObstacles()
    {
        // Taking from index 0 until the list is empty does nothing when the list is already empty.
        while (obstacles.Count > 0)
        {
            Obstacle obs = obstacles[0];

            obstacles.Remove(obs);

            Destroy(obs.gameObject);
        }
    }

    public void ResetGoHere()
    {
        // Clearing the count lets the next GenerateObstacles place a fresh marker.
        goHereCount = 0;
        if (mainCam.GetChild(0) != null)
        {
            Destroy(mainCam.GetChild(0).gameObject);
        }
    }

    public void GoHere(int rng, Obstacle block) 
    {
        if (goHereCount < 1)
        {
            goHereCount++;
            // The marker sits 2 units below the top block's lower end, so rng 3 puts it at y -5.
            // It is parented to the camera so it travels with the view.
            GameObject marker = Instantiate(goHere, new Vector2(player.position.x + 2.5f, -2 -rng), Quaternion.identity);
            marker.transform.SetParent(mainCam);
            block.goHere = marker;
        }
    }

    void GenerateTerrain()
    {
        // One room is added per frame until four exist, each 30 units right of the last.
        if (rooms.Count < 4)
        {
            GameObject newRoom = Instantiate(room, new Vector3(roomOffset, 0, 0), Quaternion.identity);

            rooms.Add(newRoom);

            roomOffset += 30;
            roomCounter++;
        }

        // Each frame at most one room is dropped, the oldest, once it lies more than 40 units
        // behind the player. The block above guarantees that rooms[0] exists.
        if (rooms[0].transform.position.x - player.transform.position.x < -40)
        {
            GameObject oldRoom = rooms[0];

            rooms.Remove(oldRoom);
            Destroy(oldRoom);
        }
    }
}
