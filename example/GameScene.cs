/*
 * Builds the game's scene 0 in code, in the way Unity's scene loader would: it creates the
 * objects, adds their components, and writes the scripts' private serialized fields through
 * reflection. Register hands the constructor to SceneManager. The constructor only runs when the
 * engine handles LoadScene(0) at the end of a frame, and the engine starts the new scripts right
 * after it, so every field is filled before any Awake or Start. Objects passed through
 * Engine.Prefab leave the scene and serve only as templates that scripts copy. State reads the
 * live objects back as a single line of text.
 */
using System.Globalization;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scene 0, built as Unity's loader would: the objects the scripts look up, their serialized
/// fields, and the prefabs they copy. Art is left out.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Masks are built as one bit per layer, so the hittable mask is 1 &lt;&lt; 8 = 256 and the UI
    /// mask is 1 &lt;&lt; 5 = 32.
    /// </summary>
    public const int UILayer = 5, HittableLayer = 8;

    /// <summary>
    /// Set again each time the registered builder runs, so after a scene reload it points at the
    /// new instance rather than the old one.
    /// </summary>
    public static GameScene Current { get; private set; }

    public readonly GameObject camera, player, manager, mainMenu, gameOver, background;
    public readonly TextMeshProUGUI maxScore, totalLength, scoreText, finalScore, perfectText;
    public readonly Button adButton;
    public readonly GameManager gameManager;

    /// <summary>
    /// Makes this the scene that SceneManager.LoadScene(0) builds.
    /// </summary>
    public static void Register()
    {
        // The lambda is only stored here; it runs once the engine processes the load at the end of
        // a frame.
        SceneManager.Register(0, () => Current = new GameScene());
    }

    private GameScene()
    {
        camera = Make("Main Camera", new Vector3(0, -7, -10));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var stalker = camera.AddComponent<PlayerStalker>();

        player = Make("Player", new Vector3(0, -5, 0));
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<DistanceJoint2D>();
        player.AddComponent<LineRenderer>();
        player.AddComponent<BoxCollider2D>();
        var controller = player.AddComponent<PlayerController>();
        Set(controller, "hittable", (LayerMask)(1 << HittableLayer));
        Set(controller, "UI", (LayerMask)(1 << UILayer));
        // The mouth is a child of the player, 0.5 to the right of it at the same height.
        Set(controller, "mouthPosition", Make("Mouth", new Vector3(0.5f, -5, 0), player).transform);
        Set(stalker, "player", player.transform);

        manager = Make("GameManager", Vector3.zero);
        manager.AddComponent<PlayGamesController>();
        manager.AddComponent<SaveSystem>();
        var ads = manager.AddComponent<AdManager>();
        var map = manager.AddComponent<GenerateMap>();
        gameManager = manager.AddComponent<GameManager>();
        manager.AddComponent<UIManager>();

        mainMenu = Make("Main Menu", Vector3.zero);
        mainMenu.layer = UILayer;
        var leaderboardButton = Make("Leaderboard Button", new Vector3(6, -10, 0), mainMenu);
        leaderboardButton.layer = UILayer;
        leaderboardButton.AddComponent<BoxCollider2D>();
        maxScore = Text("Highscore", mainMenu);
        totalLength = Text("Total Length", mainMenu);
        // The score and perfect texts have no parent, so hiding the main menu or the game-over
        // panel leaves them unaffected.
        scoreText = Text("Score", null);
        perfectText = Text("Perfect", null);
        perfectText.gameObject.SetActive(false);
        gameOver = Make("Game Over", Vector3.zero);
        gameOver.layer = UILayer;
        // GameManager receives this Canvas component, while AdManager receives the game-over
        // GameObject itself.
        var canvas = gameOver.AddComponent<Canvas>();
        finalScore = Text("Final Score", gameOver);
        adButton = Make("Extra Life", Vector3.zero, gameOver).AddComponent<Button>();
        adButton.interactable = false;
        gameOver.SetActive(false);

        background = Make("Background", new Vector3(0, -7, 0));
        background.AddComponent<ParticleSystem>();
        background.AddComponent<Background>();

        // This obstacle becomes a template at the Set call for "obstacle" below. Its child
        // collider carries the Wall tag and the hittable layer, so that copies of it match the
        // player's hittable mask.
        var block = Make("Obstacle", Vector3.zero);
        block.transform.localScale = new Vector3(4, 1, 1);
        var obstacle = block.AddComponent<Obstacle>();
        var blockCollider = Make("Collider", Vector3.zero, block);
        blockCollider.tag = "Wall";
        blockCollider.layer = HittableLayer;
        blockCollider.AddComponent<BoxCollider2D>();
        Set(obstacle, "spriteWall", Engine.Prefab(Make("Wall Sprite", Vector3.zero)));
        Set(obstacle, "colliderObject", blockCollider);

        var room = Make("Room", Vector3.zero);
        var ceiling = Make("Ceiling", new Vector3(0, 0.5f, 0), room);
        ceiling.transform.localScale = new Vector3(30, 1, 1);
        ceiling.layer = HittableLayer;
        ceiling.AddComponent<BoxCollider2D>();

        Set(map, "player", player.transform);
        Set(map, "obstacle", Engine.Prefab(block).GetComponent<Obstacle>());
        Set(map, "goHere", Engine.Prefab(Make("Go Here", Vector3.zero)));
        Set(map, "mainCam", camera.transform);
        Set(map, "room", Engine.Prefab(room));

        Set(gameManager, "maxScore", maxScore);
        // The name must match the script's field name exactly. Otherwise Field returns null and
        // SetValue throws a NullReferenceException.
        Set(gameManager, "totalLenght", totalLength);
        Set(gameManager, "scoreText", scoreText);
        Set(gameManager, "finalScore", finalScore);
        Set(gameManager, "perfectText", perfectText);
        // The value is boxed as a float, and SetValue needs it to match the field's type.
        Set(gameManager, "rightsideOffset", 1f);
        Set(gameManager, "deathWallPref", Engine.Prefab(Make("Death Wall", Vector3.zero)));
        Set(gameManager, "gameOver", canvas);
        Set(gameManager, "mainMenu", mainMenu);
        Set(ads, "showAdButton", adButton);
        Set(ads, "gameOverCanvas", gameOver);
    }

    /// <summary>
    /// The wall that GameManager spawned.
    /// </summary>
    public GameObject DeathWall => (GameObject)Field(gameManager, "deathWall").GetValue(gameManager);

    /// <summary>
    /// One line: where the player and the wall are, and what the screen shows.
    /// </summary>
    public string State()
    {
        // DeathWall is dereferenced below, so State needs GameManager to have spawned the wall
        // first.
        Vector3 p = player.transform.position;
        // The invariant culture keeps a dot as the decimal separator; for example, -4.5 prints as
        // -4.50. Perfect counts as shown only when its object is active and its x scale is above
        // zero. Newlines in the final score are escaped so the output stays on one line.
        return string.Format(CultureInfo.InvariantCulture,
            "x={0:F2} y={1:F2} wall={2:F2} score={3} menu={4} scoreShown={5} perfect={6} gameOver={7} "
            + "highscore=\"{8}\" length=\"{9}\" final=\"{10}\" ad={11}",
            p.x, p.y, DeathWall.transform.position.x, scoreText.text, mainMenu.activeInHierarchy, scoreText.enabled,
            perfectText.gameObject.activeInHierarchy && perfectText.transform.localScale.x > 0,
            gameOver.activeInHierarchy, maxScore.text, totalLength.text, finalScore.text.Replace("\n", "\\n"),
            adButton.interactable);
    }

    /// <summary>
    /// The world position is set first and the object is parented afterwards; a null parent leaves
    /// it at the root.
    /// </summary>
    private static GameObject Make(string name, Vector3 position, GameObject parent = null)
    {
        var obj = new GameObject(name);
        obj.transform.position = position;
        obj.transform.SetParent(parent?.transform);
        return obj;
    }

    private static TextMeshProUGUI Text(string name, GameObject parent)
    {
        var text = Make(name, Vector3.zero, parent);
        text.layer = UILayer;
        return text.AddComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// A private field of a script, as the scene fills it.
    /// </summary>
    public static FieldInfo Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>
    /// Only non-public instance fields declared on the target's own type are found, because private
    /// fields of base classes don't match these flags.
    /// </summary>
    private static void Set(object target, string name, object value) => Field(target, name).SetValue(target, value);
}
