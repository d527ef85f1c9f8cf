/*
 * Gates a rewarded video behind the game-over screen and turns a finished viewing into an extra
 * life. While the game-over canvas is active, Update enables the ad button only if no extra life
 * has been used and the "rewardedVideo" placement is ready. ShowRewardedAD shows the ad, and its
 * callback calls GameManager.ExtraLife only when the result is Finished.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    public bool hasUsedExtraLife { get; set; }

    [SerializeField]
    private Button showAdButton;

    [SerializeField]
    private GameObject gameOverCanvas;

    private string gameID = "YOUR_GAME_ID";

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!gameOverCanvas.active)
        {
            return;
        }
        if (!hasUsedExtraLife && Advertisement.IsReady("rewardedVideo"))
        {
            Debug.Log("Yes");
            showAdButton.interactable = true;
        }
        else
        {
            Debug.Log("No");
            showAdButton.interactable = false;
        }
    }

    public void ShowRewardedAD()
    {
        var showOptions = new ShowOptions();
        showOptions.resultCallback = AdCallbackHandler;

        if (Advertisement.IsReady("rewardedVideo"))
        {
            Advertisement.Show("rewardedVideo", showOptions);
            // This flag is set when the ad starts, not when it finishes. A skipped or failed ad
            // therefore still uses up the single extra life and keeps the button disabled.
            hasUsedExtraLife = true;
        }
        else
        {
            Debug.Log("No Extra Lives For You!");
        }
    }

    private void AdCallbackHandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                print("You watched it!");
                GameManager.Instance.ExtraLife();
                break;

            case ShowResult.Skipped:
                print("Why you have to skip man?");
                break;

            case ShowResult.Failed:
                print("Oppsiedoopsie no internet");
                break;
        }
    }
}
