/*
 * Drives the game end to end through text commands sent to Program.Command and checks what it
 * prints to the console. The constructor deletes the saved-data file, captures console output,
 * starts the program and seeds the random generator, so each test begins on a fresh title screen
 * with no saves. Run returns only the text printed by its own commands, and Until polls in
 * 0.1-second steps of game time until a condition holds. Tap, Play and KillCockroach build on
 * these helpers to reach a game state, and the tests then look for text such as "shown:", "text:"
 * or "sound:" lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Every console write from the game lands here for the life of one test, so later assertions
    /// can search either the whole log or a slice of it.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        File.Delete("PlayerPrefs.txt");
        Console.SetOut(output);
        Program.Start();
        // Seeding after Program.Start means the random draws made from this point on follow the
        // same sequence on every run.
        UnityEngine.Random.InitState(7);
    }

    string Run(params string[] commands)
    {
        // Remembers where the log ends so only text written by these commands is returned, not
        // output from earlier steps.
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            Program.Command(command);
        }
        return output.ToString().Substring(start);
    }

    void Until(Func<bool> condition, float seconds = 60)
    {
        // Each step advances 0.1 seconds, so the default of 60 seconds gives 600 steps before the
        // test fails with "timed out".
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < seconds * 10, "timed out");
            Run("wait 0.1");
        }
    }

    static BugController[] Bugs(BugController.BugType_t type) =>
        Object.FindObjectsOfType<BugController>().Where(b => b.BugType == type).ToArray();

    string Tap(Vector3 point)
    {
        // The bug's world position is projected to screen pixels, because the tap command takes
        // screen coordinates; the following "look" makes the returned text show the state after
        // the hit.
        Vector3 screen = Camera.main.WorldToScreenPoint(point);
        return Run("tap " + screen.x + " " + screen.y, "look");
    }

    void Play(float ladybugProbability)
    {
        // The first tap leaves the title screen; the ladybug chance is set only after play has
        // begun.
        Run("wait 1", "tap 0 0");
        GameManager.Instance.LedybugSpawnProbability = ladybugProbability;
    }

    string KillCockroach()
    {
        Until(() => Bugs(BugController.BugType_t.COCKROACH).Length > 0);
        return Tap(Bugs(BugController.BugType_t.COCKROACH)[0].transform.position);
    }

    [Fact]
    public void TitleScreenThenTapStartsPlay()
    {
        string title = Run("wait 1", "look");
        Assert.Contains("text: games played: 0", title);
        Assert.Contains("text: best score: 0", title);
        Assert.Contains("text: press tap for start", title);
        Assert.Contains("shown: LeaderboardButton", title);

        string play = Run("tap 10 10", "wait 1", "look");
        Assert.Contains("sound: Click", play);
        Assert.Contains("text: 0", play);
        Assert.Contains("power: 1.00", play);
        Assert.DoesNotContain("press tap", play);
        Assert.DoesNotContain("LeaderboardButton", play);
    }

    [Fact]
    public void ClearedWaveStartsNextLevelWithFiveMoreBugs()
    {
        Play(100);
        Until(() => Bugs(BugController.BugType_t.LADYBUG).Length > 0);
        Transform first = Bugs(BugController.BugType_t.LADYBUG)[0].transform;
        // A freshly spawned ladybug sits 4.3 to 4.5 units from the origin, and one second later it
        // is 3 to 3.6 units away, so it has moved inward.
        Assert.InRange(first.position.magnitude, 4.3f, 4.5f);
        Run("wait 1");
        Assert.InRange(first.position.magnitude, 3f, 3.6f);

        // Every bug seen at any poll is collected, so the counts cover the whole wave: 5 bugs
        // before "level 2" appears and 10 before "level 3".
        HashSet<BugController> seen = new HashSet<BugController>();
        Until(() => Watch(seen).Contains("text: level 2"), 120);
        Assert.Equal(5, seen.Count);
        // No bug is left alive at the moment the next level's text appears.
        Assert.Empty(Object.FindObjectsOfType<BugController>());
        seen.Clear();
        Until(() => Watch(seen).Contains("text: level 3"), 120);
        Assert.Equal(10, seen.Count);
    }

    string Watch(HashSet<BugController> seen)
    {
        seen.UnionWith(Object.FindObjectsOfType<BugController>());
        return Run("look");
    }

    [Fact]
    public void TapKillsCockroachForScoreAndLadybugCostsPower()
    {
        Play(0);
        string kill = KillCockroach();
        Assert.Equal(1, GameManager.Instance.Score);
        Assert.Contains("dead bug at", kill);

        GameManager.Instance.LedybugSpawnProbability = 100;
        Until(() => Bugs(BugController.BugType_t.LADYBUG).Length > 0);
        // Hitting a ladybug drops power from 1.00 to 0.80 and leaves the score unchanged at 1.
        Assert.Contains("power: 0.80", Tap(Bugs(BugController.BugType_t.LADYBUG)[0].transform.position));
        Assert.Equal(1, GameManager.Instance.Score);
    }

    [Fact]
    public void TapOnEmptyGroundKillsNothing()
    {
        Play(0);
        Until(() => Bugs(BugController.BugType_t.COCKROACH).Length > 0);
        int bugs = GameManager.Instance.BugCountCurrent;
        // This spot is expected to hold no bug, so the tap must change neither the score, the bug
        // count nor the power.
        string look = Tap(new Vector3(-4, 0, 9));
        Assert.Equal(0, GameManager.Instance.Score);
        Assert.Equal(bugs, GameManager.Instance.BugCountCurrent);
        Assert.DoesNotContain("dead bug", look);
        Assert.Contains("power: 1.00", look);
    }

    [Fact]
    public void CockroachEatsBreadDownToSmall()
    {
        Play(0);
        Until(() => Object.FindObjectsOfType<BugController>().Any(b => b.State == BugController.State_t.EATING));
        // The whole log is searched because the loop sound may be printed during the earlier
        // polling rather than in a later slice.
        Assert.Contains("sound: Eating (loop)", output.ToString());
        Assert.Contains("shown: BreadLarge", Run("look"));
        Until(() => Run("look").Contains("shown: BreadMedium"));
        Until(() => Run("look").Contains("shown: BreadSmall"));
        // Once the small bread shows, the medium one must be hidden, so only one bread stage is
        // displayed at a time.
        Assert.DoesNotContain("BreadMedium", Run("look"));
    }

    [Fact]
    public void DeadBugSinksAndBlotEvaporates()
    {
        Play(0);
        KillCockroach();
        // Timeline of a kill: after 1 s the body is at height -0.50; after 3 s the blot has size
        // 0.50 and the body is gone; after 4.1 s the blot is gone too.
        Assert.Contains("height -0.50", Run("wait 1", "look"));
        string sunk = Run("wait 2", "look");
        Assert.Contains("size 0.50", sunk);
        Assert.DoesNotContain("dead bug", sunk);
        Assert.DoesNotContain("blot", Run("wait 1.1", "look"));
    }

    [Fact]
    public void GameOverSavesPostsShowsAdAndRestarts()
    {
        Play(0);
        KillCockroach();
        // With no ladybugs and one cockroach killed, the game eventually ends with a score of 1,
        // which then becomes the saved best score.
        Until(() => Run("look").Contains("press tap for restart"));
        string over = Run("wait 1", "look");
        Assert.Contains("sound: GameOver", output.ToString());
        Assert.Contains("ad: interstitial", output.ToString());
        Assert.Contains("text: game over", over);
        Assert.Contains("text: games played: 1", over);
        Assert.Contains("text: best score: 1", over);
        Assert.Contains("leaderboard LEADERBOARD_ID: 1 posted", output.ToString());

        string title = Run("tap 0 0", "wait 2", "look");
        Assert.Contains("text: press tap for start", title);
        Assert.Contains("text: games played: 1", title);
        Assert.Contains("text: best score: 1", title);
        Assert.Contains("ad: interstitial ca-app-pub-0000000000000000/0000000000 destroyed", title);
    }

    [Fact]
    public void SavesOutliveTheProgram()
    {
        Play(0);
        Until(() => Run("look").Contains("press tap for restart"));
        // Restarting the program reloads the saved data from the file, so the count of games
        // played carries over.
        Program.Start();
        Assert.Contains("text: games played: 1", Run("wait 1", "look"));
    }

    [Fact]
    public void SaveReadsBackWholeAndTamperedAsDefault()
    {
        // A save of "1000 1000" written straight to storage shows up as a best score of 1000 on
        // the title screen and is posted to the leaderboard.
        SecurePlayerPrefs.SetString("PlayerSaves", "1000 1000");
        SecurePlayerPrefs.Save();
        Program.Start();
        string title = Run("wait 1", "look");
        Assert.Contains("text: best score: 1000", title);
        Assert.Contains("leaderboard LEADERBOARD_ID: 1000 posted", title);

        // An "A" is inserted after the first tab of each stored line; the next start must reject
        // the altered data and fall back to 0 games played.
        File.WriteAllLines("PlayerPrefs.txt", File.ReadAllLines("PlayerPrefs.txt").Select(l => l.Insert(l.IndexOf('\t') + 1, "A")));
        Program.Start();
        Assert.Contains("text: games played: 0", Run("wait 1", "look"));
    }

    [Fact]
    public void LeaderboardButtonShowsLeaderboard()
    {
        Assert.Contains("leaderboard LEADERBOARD_ID: best", Run("wait 1", "click LeaderboardButton"));
    }

    [Fact]
    public void EscapeQuits()
    {
        Run("key escape");
        Assert.True(Host.Quit);
    }
}
