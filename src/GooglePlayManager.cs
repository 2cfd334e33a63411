/*
 * Routes sign-in, score posting and leaderboard or achievement screens through Unity's Social API
 * with Google Play Games activated. Nothing starts in Awake. The first access to Instance finds
 * the scene's component, keeps it across scene loads, activates the platform and signs in. A
 * completed sign-in then posts GameManager's best score to the leaderboard named by
 * BestScoreLBIndex.
 */
using UnityEngine;

public class GooglePlayManager : MonoBehaviour
{
    [Tooltip("Уникальный индекс из консоли разработчика")]
    public string BestScoreLBIndex = "LEADERBOARD_ID";

    public bool Authenticated;

	private static GooglePlayManager mInstance = null;
    public static GooglePlayManager Instance
    {
        get
        {
            // Unity's Object-to-bool conversion is false for destroyed objects too, so a destroyed
            // instance is looked up again.
            if (mInstance)
            {
                return mInstance;
            }

            // With no GooglePlayManager in the scene, this returns null and the next line throws.
            mInstance = FindObjectOfType<GooglePlayManager>();
            DontDestroyOnLoad(mInstance.gameObject);
            mInstance.Initialize();
            return mInstance;
        }
    }

    private void Initialize()
	{
        // Activate the Google Play Games platform
        GooglePlayGames.PlayGamesPlatform.Activate();
	    SignIn();
    }

    void Awake()
	{
		
	}

    public void SignIn()
    {
        Social.localUser.Authenticate((bool success) => {
                // Set before posting, because PostScoresToALeaderboard returns at once unless
                // Authenticated is true. After a failed sign-in the post is skipped.
                Authenticated = success;
            PostScoresToALeaderboard(GameManager.Instance.BestScore);
        });
    }

    public void PostScoresToALeaderboard(int value)
    {
        if (!Authenticated)
        {
            return;
        }

        // The report's success flag is ignored.
        Social.ReportScore(value, BestScoreLBIndex, (bool success) => {
        });
    }

    public void ShowAllLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    public void ShowLeaderboard()
	{
        // Opens only the board for BestScoreLBIndex, whereas ShowAllLeaderboard opens the general
        // leaderboard screen.
        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(BestScoreLBIndex);
    }

    public void ShowAchievementWindow()
	{
        Social.ShowAchievementsUI();
    }
}
