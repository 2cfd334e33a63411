/*
 * Runs one game session. As a singleton it wires up the other managers and loads saved stats. A
 * coroutine then steps through the start screen, the waves and the game-over screen, and finally
 * reloads scene 0. Power resets to 1 each wave and falls while cockroaches eat and when ladybugs
 * are killed. UpdatePower maps power onto the bread size and calls GameOver at zero. GameOver
 * saves the stats and sets GAME_OVER, which Playing polls to stop spawning.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public enum GameState_t
    {
        START,
        PLAY,
        GAME_OVER
    };

    public static GameManager Instance = null;
    private GameState_t GameState;

    public float StartWait;
    public float SpawnWait;
    public float WaveWait;
    public float SpawnRadius;
    public int BugCount = 5;
    public int BugCountCurrent;
    public int CockroachEatingCount;
    public float LedybugSpawnProbability = 10f;

    public GameObject[] BugPrefabs;
    public GameObject LedybugPrefab;
    private float Power = 1f;
    public float PowerDecreaseSpeed = 0.1f;
    public float PowerDecByLedybug = 0.2f;

    private bool GameOverFlag;
    private bool RestartFlag;
    public int Score;
    public int BestScore;
    private int GamesPlayed;

    public float AdsProbability = 100f;

    private GooglePlayManager GooglePlay;
    private AdmobManager Admob;
    private GuiManager Gui;
    private TapController Tap;
    private SoundsManager Sound;
    private EatController Eat;

    private int LevelNumber = 1;

    void Awake()
    {
        // Only the first instance registers itself; any later copy removes its own object.
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            // Reading each Instance here makes those singletons find and initialise themselves
            // before Start and the coroutines use them.
            GooglePlay = GooglePlayManager.Instance;
            Admob = AdmobManager.Instance;
            Gui = GuiManager.Instance;
            Tap = TapController.Instance;
            Sound = SoundsManager.Instance;
            Eat = EatController.Instance;
        }
    }

    void Start ()
	{
		Score = 0;

        // Stored as games played and best score separated by a space. Split() with no arguments
        // splits on whitespace, so any other number of pieces skips loading.
        string playerSaves = SecurePlayerPrefs.GetString("PlayerSaves", string.Empty);
		string[] playerSavesPieces = playerSaves.Split();
		if (playerSavesPieces.Length == 2)
		{
			int.TryParse(playerSavesPieces[0], out GamesPlayed);
			int.TryParse(playerSavesPieces[1], out BestScore);
		}

        StartCoroutine(GameLoop());
    }

    IEnumerator GameLoop()
    {
        yield return StartCoroutine(Starting());
        yield return StartCoroutine(Playing());
        yield return StartCoroutine(Ending());
    }

    IEnumerator Starting()
    {
        Admob.RequestInterstitial();
        Eat.SetState(EatController.State_t.EMPTY);
        Gui.GameShow(true);
        Gui.SetGamesPlayed(GamesPlayed);
        Gui.GamesPlayedShow(true);
        Gui.SetBestScore(BestScore);
        Gui.BestScoreShow(true);
        // Each wait loop repeats the show call every frame until its fade reports fully shown,
        // then waits for a tap.
        Gui.SetPressTap("press tap for start");
        while (!Gui.PressTapShow(true)) yield return null;
        while (!Tap.CheckTouch()) yield return null;

        Sound.PlayClick();

        Gui.GameShow(false);
        Gui.GamesPlayedShow(false);
        Gui.BestScoreShow(false);
        Gui.PressTapShow(false);
        Gui.ShowLeaderboardButton(false);
        Gui.SetScore(Score);
        Gui.ScoreShow(true);
        Gui.SetProgressBar(Power);
        Gui.ProgressBarShow();

        // Enabling tap control and entering PLAY together turn on the power drain in Update and
        // scoring in KillBugs.
        Tap.EnableControl = true;
        GameState = GameState_t.PLAY;
        yield return null;
    }

    IEnumerator Playing()
    {
        Eat.SetState(EatController.State_t.LARGE);
        yield return new WaitForSeconds(StartWait);
        while (true)
        {
            Power = 1f;
            UpdatePower();
            // Before bugs spawn, the level label fades in, holds for 0.5 s and fades out.
            Gui.SetLevel(LevelNumber++);
            while (!Gui.LevelShow(true)) yield return null;
            yield return new WaitForSeconds(0.5f);
            while (!Gui.LevelShow(false)) yield return null;
            Sound.PlayRoaches(true);

            BugCountCurrent = 0;
            for (int i = 0; i < BugCount; i++)
            {
                if (GameState != GameState_t.PLAY)
                {
                    break;
                }

                // A random point in the unit circle is moved onto the XZ plane and pushed out to
                // SpawnRadius, facing the origin. For example, (0.3,0.4) becomes (0.3,0,0.4),
                // which normalises to (0.6,0,0.8) and is then scaled by SpawnRadius.
                Vector3 spawnPosition = UnityEngine.Random.insideUnitCircle;
                spawnPosition.z = spawnPosition.y;
                spawnPosition.y = 0;
                spawnPosition.Normalize();
                spawnPosition *= SpawnRadius;
                Quaternion spawnRotation = Quaternion.LookRotation(-spawnPosition);
                // Integer Range(0,100) yields 0 to 99, so the probability acts as a percentage;
                // with 10, a roll of 0 to 9 spawns a ladybug.
                if (UnityEngine.Random.Range(0, 100) < LedybugSpawnProbability)
                {
                    Instantiate(LedybugPrefab, spawnPosition, spawnRotation);
                }
                else
                {
                    Instantiate(BugPrefabs[UnityEngine.Random.Range(0, BugPrefabs.Length)], spawnPosition, spawnRotation);
                }
                BugCountCurrent++;

                yield return new WaitForSeconds(SpawnWait);
            }
            // Each later wave spawns five more bugs.
            BugCount += 5;
            // Waits until boundary exits and kills bring the live count to zero, or until GameOver
            // ends play.
            while (GameState == GameState_t.PLAY && BugCountCurrent > 0)
            {
                yield return null;
            }

            if (GameState != GameState_t.PLAY)
            {
                break;
            }

            Sound.PlayRoaches(false);
            yield return new WaitForSeconds(WaveWait);
        }

        yield return null;
    }

    IEnumerator Ending()
    {
        Tap.EnableControl = false;
        Sound.PlayGameOver();
        Gui.ProgressBarHide();
        Gui.ScoreShow(false);
        Gui.ShowLeaderboardButton(true);
        Gui.GameOverShow(true);
        Gui.SetGamesPlayed(GamesPlayed);
        Gui.GamesPlayedShow(true);
        Gui.SetBestScore(BestScore);
        Gui.BestScoreShow(true);
        Gui.SetPressTap("press tap for restart");
        while (!Gui.PressTapShow(true)) yield return null;

        // AdsProbability is the percentage chance to show the interstitial that Starting
        // requested.
        if (UnityEngine.Random.Range(0f, 100f) < AdsProbability)
        {
            Admob.ShowInterstitial();
        }

        while (!Tap.CheckTouch()) yield return null;
        Sound.PlayClick();
        yield return new WaitForSeconds(0.2f);
		// Reloading scene 0 starts a new session, and Start reads back the stats that GameOver
		// saved.
		SceneManager.LoadScene(0);
    }

    private void UpdatePower()
    {
        // Clamping keeps Power in 0..1. The thresholds then choose the bread size: for example,
        // 0.5 gives MEDIUM and 0.2 gives SMALL.
        Power = Mathf.Clamp01(Power);
        Gui.SetProgressBar(Power);

        if (Power <= 0)
        {
            Eat.SetState(EatController.State_t.EMPTY);
            GameOver();
        }
        else if (Power < 0.33f)
        {
            Eat.SetState(EatController.State_t.SMALL);
        }
        else if (Power < 0.66f)
        {
            Eat.SetState(EatController.State_t.MEDIUM);
        }
        else
        {
            Eat.SetState(EatController.State_t.LARGE);
        }
    }

	void Update()
	{
		if (Input.GetKey("escape"))
		{
			Application.Quit();
		}

		if (GameState == GameState_t.PLAY)
		{
            if (CockroachEatingCount > 0)
            {
                // The drain scales with the number of eating cockroaches. With a speed of 0.1 and
                // three eaters, Power falls 0.3 per second, so a full bar empties in about 3.3 s.
                Power -= PowerDecreaseSpeed * Time.deltaTime * CockroachEatingCount;
                UpdatePower();
            }
		}
	}

	public void KillBugs(int cockroachCount, int ladybugCount)
	{
		if (GameState == GameState_t.PLAY)
		{
			// Ladybugs add no score, but each one costs PowerDecByLedybug (for example 0.2). Every
			// kill also lowers the live count that ends the wave.
			if (cockroachCount > 0 || ladybugCount > 0)
			{
				Score += cockroachCount;
				Gui.SetScore(Score);
				Power -= PowerDecByLedybug * ladybugCount;
				UpdatePower();
				BugCountCurrent -= (cockroachCount + ladybugCount);
			}
		}
	}

    public void ChangeCockroachEatingCount(int count)
    {
        CockroachEatingCount += count;
        // The eating sound plays while at least one cockroach is eating.
        if (CockroachEatingCount > 0)
        {
            Sound.PlayEating(true);
        }
        else
        {
            Sound.PlayEating(false);
        }
    }

    public void GameOver()
	{
	    // Saves the stats in the space-separated form that Start parses. Setting GAME_OVER at the
	    // end stops the Update drain and KillBugs from reaching UpdatePower again.
	    GooglePlay.PostScoresToALeaderboard(Score);
		GamesPlayed++;
		if (Score > BestScore)
			BestScore = Score;
		string playerSaves = GamesPlayed.ToString() + " " + BestScore.ToString();
        SecurePlayerPrefs.SetString("PlayerSaves", playerSaves);
        SecurePlayerPrefs.Save();

		GameState = GameState_t.GAME_OVER;
	}

}
