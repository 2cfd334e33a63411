/*
 * Fades a set of UI texts and controls the power bar and the leaderboard button, as a scene
 * singleton. Each TextParams entry is addressed by TextIndex_t and carries a fade state. The Show
 * methods only request SHOWING or HIDING and return true once that fade has finished, which lets
 * GameManager's coroutines poll them each frame. Update advances every fade by its speed and
 * settles the state at full or zero alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiManager : MonoBehaviour
{
    private enum TextIndex_t
    {
        GAME,
        GAME_OVER,
        PRESS_TAP,
        SCORE,
        BEST_SCORE,
        GAMES_PLAYED,
        LEVEL
    }

    public enum UIState_t
    {
        HIDED,
        SHOWEN,
        HIDING,
        SHOWING
    };

    /// <summary>
    /// Must match TextIndex_t in order and length, because entries are reached by casting the enum
    /// to an int.
    /// </summary>
    public TextParams_t[] TextParams;
	private GameObject ProgressBar;
	private Renderer SliderRenderer;
    private Transform LeaderboardButton;

    private static GuiManager mInstance = null;
	private void Initialize()
	{
		for (int i = 0; i < TextParams.Length; i++)
		{
			// Texts that start hidden are made fully transparent, so their first fade-in starts
			// from zero alpha.
			if (TextParams[i].State == UIState_t.HIDED)
			{
				Color tmpColor = TextParams[i].UI.color;
				tmpColor.a = 0;
				TextParams[i].UI.color = tmpColor;
			}
		}

		ProgressBar = GameObject.Find("ProgressBar");
		// The slider must be the bar's first child; SetProgressBar scales its renderer.
		SliderRenderer = ProgressBar.transform.GetChild(0).GetComponent<Renderer>();
        Transform canvas = GameObject.Find("Canvas").transform;
        LeaderboardButton = canvas.Find("LeaderboardButton");

        ProgressBarHide();
    }	

    public static GuiManager Instance
    {
        get
        {
            if (mInstance)
            {
                return mInstance;
            }

            mInstance = FindObjectOfType<GuiManager>();
            mInstance.Initialize();
            return mInstance;
        }
    }


    void Start() {
		
	}

	private bool UIShow(TextIndex_t textIndex, bool state)
	{
		int tp = (int)textIndex;
		// Returns true only when the requested end state has been reached; otherwise it starts or
		// continues the fade and returns false. A first show call returns false, and a later call
		// after Update reached SHOWEN returns true. Asking to show while HIDING reverses the fade.
		if (state)
		{
			if (TextParams[tp].State == UIState_t.SHOWEN)		return true;
			if (TextParams[tp].State == UIState_t.SHOWING)	return false;
			TextParams[tp].State = UIState_t.SHOWING;
			return false;
		}
		
		if (TextParams[tp].State == UIState_t.HIDED)		return true;
		if (TextParams[tp].State == UIState_t.HIDING)	return false;
		TextParams[tp].State = UIState_t.HIDING;
		return false;
	}
	
	public bool GameShow(bool state)
	{
		return UIShow(TextIndex_t.GAME, state);
	}
	
	public bool GameOverShow(bool state)
	{
		return UIShow(TextIndex_t.GAME_OVER, state);
	}
	
	public void SetPressTap(string text)
	{
		(TextParams[(int)TextIndex_t.PRESS_TAP].UI as Text).text = text;
	}
	public bool PressTapShow(bool state)
	{
		return UIShow(TextIndex_t.PRESS_TAP, state);
	}
	
	public void SetScore(int score)
	{
		(TextParams[(int)TextIndex_t.SCORE].UI as Text).text = score.ToString();
	}
	public bool ScoreShow(bool state)
	{
		return UIShow(TextIndex_t.SCORE, state);
	}

	public void SetBestScore(int bestScore)
	{
		(TextParams[(int)TextIndex_t.BEST_SCORE].UI as Text).text = "best score: " + bestScore;
	}
	public bool BestScoreShow(bool state)
	{
		return UIShow(TextIndex_t.BEST_SCORE, state);
	}

	public void SetGamesPlayed(int gamesPlayed)
	{
		(TextParams[(int)TextIndex_t.GAMES_PLAYED].UI as Text).text = "games played: " + gamesPlayed;
	}
	public bool GamesPlayedShow(bool state)
	{
		return UIShow(TextIndex_t.GAMES_PLAYED, state);
	}

	public void SetLevel(int number)
	{
	    (TextParams[(int) TextIndex_t.LEVEL].UI as Text).text = "level " + number;
	}
	public bool LevelShow(bool state)
	{
		return UIShow(TextIndex_t.LEVEL, state);
	}

	public void ProgressBarShow()
	{
		ProgressBar.SetActive(true);
	}

	public void ProgressBarHide()
	{
		ProgressBar.SetActive(false);
	}

    public void SetProgressBar(float value)
    {
		// For example, 0.25 sets the slider's local Z scale and its texture X tiling both to 0.25,
		// so the texture shrinks with the bar instead of being squeezed.
		value = Mathf.Clamp(value, 0f, 1f);
		Vector3 ls = SliderRenderer.transform.localScale;
		ls.z = value;
		SliderRenderer.transform.localScale = ls;
	    Vector2 tmpVector2 = SliderRenderer.material.mainTextureScale;
	    tmpVector2.x = value;
	    SliderRenderer.material.mainTextureScale = tmpVector2;
    }

    public void ShowLeaderboardButton(bool state)
    {
        LeaderboardButton.gameObject.SetActive(state);
    }

    public void OnLeaderboardButtonClick()
    {
        GooglePlayManager.Instance.ShowLeaderboard();
    }

    void Update()
	{
		for (int i = 0; i < TextParams.Length; i++)
		{
			// Alpha moves at ShowSpeed or HideSpeed per second. For example, a ShowSpeed of 2
			// fades in over half a second, and the state then settles to SHOWEN or HIDED.
			Color tmpColor = TextParams[i].UI.color;
			if (TextParams[i].State == UIState_t.SHOWING)
			{
				tmpColor.a += TextParams[i].ShowSpeed * Time.deltaTime;
				if (tmpColor.a >= 1)
				{
					tmpColor.a = 1;
					TextParams[i].State = UIState_t.SHOWEN;
				}
			}
			else if (TextParams[i].State == UIState_t.HIDING)
			{
				tmpColor.a -= TextParams[i].HideSpeed * Time.deltaTime;
				if (tmpColor.a <= 0)
				{
					tmpColor.a = 0;
					TextParams[i].State = UIState_t.HIDED;
				}
			}
			// Written back every frame for every entry, including entries that are not fading.
			TextParams[i].UI.color = tmpColor;
		}
	}
}
