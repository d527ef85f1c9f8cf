/*
 * Signs the player in to Google Play Games at start and reports or displays the leaderboard. The
 * platform is initialised and activated before Social.localUser authenticates. SaveSystem calls
 * PostToLeaderboard whenever a best score is loaded or beaten, and both callbacks only log the
 * outcome.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class PlayGamesController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        AuthenticateUser();
    }

    void AuthenticateUser()
    {
        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());

        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                Debug.Log("Logged in");
            }
            else
            {
                Debug.LogError("Could not log in");
            }
        });
    }

    public void PostToLeaderboard(long newScore)
    {
        Social.ReportScore(newScore, "YOUR_LEADERBOARD_ID", success =>
        {
            if (success)
            {
                Debug.Log("Highscore sent!");
            }
            else
            {
                Debug.Log("Highscore not sent!");
            }
        });

    }

    public void ShowLeaderboardUI()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }

}
