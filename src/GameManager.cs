/*
 * Runs one round: the singleton behind Instance, a death wall chasing the player, the live score
 * and the game-over flow. Start freezes the player until the first Swing sets moving, which lets
 * FixedUpdate advance the wall. GenerateMap reports each new top block through
 * ObstacleCalcRightEdge, and passing its right edge without touching a wall earns a bonus.
 * GameOver saves through SaveSystem and pauses time, and ExtraLife rewinds that state after a
 * finished ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private GameObject deathWall;

    private PlayerController player;
    private Rigidbody2D playerRB;

    private AdManager adM;
    private GenerateMap mapGen;
    private SaveData saveData;
    private SaveSystem saveSystem;

    [SerializeField]
    private TextMeshProUGUI maxScore, totalLenght, scoreText, finalScore;

    private int score, perfectScore;

    private float timer;

    [SerializeField]
    private float rightsideOffset;

    [SerializeField]
    private TextMeshProUGUI perfectText;

    private static GameManager _gameManager;
    public static GameManager Instance
    {
        get { return _gameManager; }
    }

    public bool moving { get; set; }

    [SerializeField]
    private GameObject deathWallPref;

    private float rightEdgeOfObstacle;

    [SerializeField]
    private Canvas gameOver;

    private int scoreFinal, savedLength;

    [SerializeField]
    private GameObject mainMenu;

    private bool gameStarted;


    private void Awake()
    {
        // A second GameManager destroys its whole GameObject, so Instance stays on the first one.
        if (_gameManager != null && _gameManager != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _gameManager = this;
    }

    private void Start()
    {
        Time.timeScale = 1f;

        // The wall starts 50 units left of this object at y -7. Update ends the round once the
        // player is more than 1 unit left of the wall or below y -16.
        deathWall = Instantiate(deathWallPref, new Vector3(transform.position.x-50, -7, transform.position.z), transform.rotation);

        player = FindObjectOfType<PlayerController>();
        playerRB = player.GetComponent<Rigidbody2D>();

        // The player hangs frozen until Swing clears these constraints.
        playerRB.constraints = RigidbodyConstraints2D.FreezePosition;

        player.gameManager = this;

        adM = GetComponent<AdManager>();

        mapGen = GetComponent<GenerateMap>();

        scoreText.enabled = false;

        Camera.main.transform.GetChild(0).gameObject.SetActive(false);

        saveSystem = GetComponent<SaveSystem>();
        // If no save file exists, LoadData first writes one with both fields at zero, so a fresh
        // install shows 0 in both labels.
        saveData = saveSystem.LoadData();
        maxScore.text = "Highscore: " + saveData.maxScore;
        totalLenght.text = "Total Length: " + saveData.totalLength;
    }

    public void CallAD()
    {
        adM.ShowRewardedAD();
    }

    public bool hasHitWall {get;set;}

    // Update is called once per frame
    void Update()
    {
        if (player.transform.position.x - deathWall.transform.position.x < -1 || player.transform.position.y < -16f)
        {
            GameOver();
        }

        if (Input.GetKeyDown(KeyCode.K))
        {
            saveSystem.ResetSaveData();
            SceneManager.LoadScene(0);
        }

        // This check fires once per obstacle. ObstacleCalcRightEdge clears hasHitWall and any wall
        // collision sets it, so only a clean pass beyond rightEdgeOfObstacle + rightsideOffset
        // adds the 2 bonus points.
        if (player.transform.position.x >= rightEdgeOfObstacle + rightsideOffset && hasHitWall == false)
        {
            hasHitWall = true;

            perfectScore += 2;
            scoreText.text = score.ToString();
            StartCoroutine(PerfectTextScale());
        }

        if (Time.time > timer)
        {
            // The score is rebuilt every 0.3 s as the bonus plus one point per 10 units of x. For
            // example, x 123 with 4 bonus gives 4 + 12 = 16.
            score = perfectScore + (int)(player.transform.position.x / 10);
            scoreText.text = score.ToString();
            timer = Time.time + 0.3f;
        }
    }

    IEnumerator PerfectTextScale()
    {
        perfectText.transform.localScale = Vector3.one;

        Vector3 abovePlayer = new Vector3(player.transform.position.x, player.transform.position.y + 1, 0);

        perfectText.transform.position = Camera.main.WorldToScreenPoint(abovePlayer);

        perfectText.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        // Starting from scale 1, the text shrinks by 0.01 each step, which takes roughly 100 steps
        // before it is hidden.
        while (perfectText.transform.localScale.x >= 0 && perfectText.transform.localScale.y >= 0)
        {
            perfectText.transform.localScale -= new Vector3(0.01f, 0.01f, 0);
            yield return new WaitForSeconds(0.01f);
        }
        perfectText.gameObject.SetActive(false);
    }

    private void FixedUpdate()
    {
        if (moving == true)
        {
            // if True, makes deathWall follow on closer
            if (player.transform.position.x - deathWall.transform.position.x < 5)
            {
                // Within 5 units of the player the wall creeps at 0.1 per physics step. Farther
                // back it catches up at 0.25 per step.
                deathWall.transform.position += Vector3.right / 10;
            }
            else
            {
                deathWall.transform.position += Vector3.right / 4;
            }
        }
    }

    public void ObstacleCalcRightEdge(Transform obstacle)
    {
        // The right edge is the centre x plus half the x scale, so centre 50 and scale 4 give 52.
        // Clearing hasHitWall lets the new obstacle earn its bonus.
        rightEdgeOfObstacle = obstacle.position.x + obstacle.transform.localScale.x / 2;
        hasHitWall = false;
    }

    public void ExtraLife()
    {
        // Resets player pos
        player.transform.position = new Vector2(player.transform.position.x, -5);

        // Moves deathWall back
        deathWall.transform.position = new Vector2(deathWall.transform.position.x - 50, deathWall.transform.position.y);

        // Destroys Every Obstacle
        mapGen.DestroyAllObstacles();

        // Destroys Sphere
        if (Camera.main.transform.childCount > 0)
        {
            mapGen.ResetGoHere();
        }

        //Freezes
        playerRB.constraints = RigidbodyConstraints2D.FreezePosition;

        // Makes him Sleep
        playerRB.Sleep();

        moving = false;

        gameOverVisable = false;

        gameOver.gameObject.SetActive(false);

        scoreText.enabled = true;

        perfectText.transform.localScale = Vector3.zero;
        perfectText.gameObject.SetActive(true);

        Time.timeScale = 1f;
    }

    public bool gameOverVisable { get; set; }

    public void GameOver()
    {
        // Update keeps calling GameOver every frame while the player is out of bounds. This guard
        // limits the save and screen to one run per death.
        if (gameOverVisable == false)
        {
            // Disables Perfect Text
            perfectText.gameObject.SetActive(false);

            gameOverVisable = true;

            // Shows End Screen and Score
            if (score > saveData.maxScore)
            {
                finalScore.text = "New Highscore: \n" + score.ToString();
            }
            else
            {
                finalScore.text = "Score: \n" + score.ToString();
            }

            // Saves Score and lenght!
            scoreFinal = score;
            // After a revive, savedLength holds the score already credited, so only the new
            // distance is added. For example, a death at 30 adds 30, and dying again at 45 after
            // the ad adds 15.
            if (adM.hasUsedExtraLife == true)
            {
                saveSystem.SaveProgress(scoreFinal, scoreFinal - savedLength);
            }
            else
            {
                saveSystem.SaveProgress(scoreFinal, scoreFinal);
            }
            
            savedLength = scoreFinal;


            gameOver.gameObject.SetActive(true);
            scoreText.enabled = false;

            // Stops TIME
            Time.timeScale = 0f;
        }
    }
    public void RestartGame()
    {
        SceneManager.LoadScene(0);
    }

    public void GameStarted()
    {
        // Swing calls this on every press, so only the first call closes the menu and reveals the
        // camera's first child.
        if (gameStarted == true)
        {
            return;
        }

        gameStarted = true;
        mainMenu.SetActive(false);

        scoreText.enabled = true;
        Camera.main.transform.GetChild(0).gameObject.SetActive(true);
    }
}
