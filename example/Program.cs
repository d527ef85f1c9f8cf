using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Hosts the game: loads scene 0, then reads one command a line, runs frames and prints the state
/// after each. Debug output goes to standard error.
/// </summary>
public static class Program
{
    private static bool quit;

    public static void Main()
    {
        Start();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
            Console.WriteLine(GameScene.Current.State());
        }
    }

    /// <summary>
    /// Registers and loads scene 0, and runs its first frame.
    /// </summary>
    public static void Start()
    {
        quit = false;
        Application.quitting -= Quit;
        Application.quitting += Quit;
        GameScene.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
        Engine.Frame();
    }

    public static bool Ended => quit;

    private static void Quit() => quit = true;

    /// <summary>
    /// press, release, touch X Y, lift, key K, wait N, click ad|restart|quit|leaderboard. Each
    /// but wait runs one frame.
    /// </summary>
    public static void Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameScene scene = GameScene.Current;
        int frames = 1;
        switch (words.Length > 0 ? words[0] : "")
        {
            case "press":
            case "release":
                Input.SetKey(KeyCode.Space, words[0] == "press");
                break;
            case "touch":
                Input.SetTouch(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
                break;
            case "lift":
                Input.SetTouch(null);
                break;
            case "key":
                KeyCode key = Enum.Parse<KeyCode>(words[1], true);
                Input.SetKey(key, true);
                Engine.Frame();
                Input.SetKey(key, false);
                frames = 0;
                break;
            case "wait":
                frames = int.Parse(words[1]);
                break;
            case "click" when words[1] == "ad":
                // A button answers only while it shows and is interactable.
                if (scene.adButton.gameObject.activeInHierarchy && scene.adButton.interactable)
                {
                    scene.gameManager.CallAD();
                }
                break;
            case "click" when words[1] == "restart":
                scene.gameManager.RestartGame();
                break;
            case "click" when words[1] == "quit":
                scene.manager.GetComponent<UIManager>().QuitGame();
                break;
            case "click" when words[1] == "leaderboard":
                scene.manager.GetComponent<PlayGamesController>().ShowLeaderboardUI();
                break;
            default:
                Console.Error.WriteLine("Unknown command: " + command);
                frames = 0;
                break;
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
        // A new scene shows its first frame before the next input, as on a screen.
        if (GameScene.Current != scene)
        {
            Engine.Frame();
        }
    }
}
