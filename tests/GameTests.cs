using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh scene of the start, played through its typed commands.</summary>
public class SceneTest
{
    protected readonly Session session;

    public SceneTest()
    {
        // EventManager keeps its handlers for the whole process, as in Unity: each scene gets a fresh one.
        typeof(EventManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // A fixed seed makes lanes and spawn picks repeat on every run, so the lane checks below
        // see the same collectables each time.
        UnityEngine.Random.generator = new System.Random(7);
        session = new Session();
        // A long interval keeps scheduled events away. Tests that want a wall or boss set State
        // themselves, or shorten the interval.
        session.game.eventInterval = 1000;
    }

    protected string Run(params string[] commands)
    {
        // Only the screen after the last command is returned. With no commands it is empty.
        var screen = "";
        foreach (var command in commands) screen = session.Run(command);
        return screen;
    }

    protected string Until(Func<string, bool> done, string step = "wait 0.02")
    {
        // At the default step this allows 60 simulated seconds, and at "wait 0.5" it allows 1500,
        // before giving up.
        for (int i = 0; i < 3000; i++)
        {
            var screen = Run(step);
            if (done(screen)) return screen;
        }
        throw new Exception("never happened");
    }

    /// <summary>The last life goes to a wall met without the shield.</summary>
    protected string Lose()
    {
        // With one life left, the wall forced here ends the game.
        session.game.lifes = 1;
        session.game.State = SpawnState.Wall;
        return Until(screen => screen.Contains("panel: LosePanel"), "wait 0.5");
    }

    /// <summary>Runs the commands and returns what was logged meanwhile.</summary>
    protected string Logged(params string[] commands)
    {
        // The old stream is restored in the finally block, so a throwing command cannot leave
        // Console.Error redirected for later tests.
        var (error, log) = (Console.Error, new StringWriter());
        Console.SetError(log);
        try { Run(commands); }
        finally { Console.SetError(error); }
        return log.ToString();
    }

    /// <summary>
    /// Each life shown on screen is one "lifeN: life" line.
    /// </summary>
    protected static int Lives(string screen) => Regex.Matches(screen, @"life\d: life").Count;
}

public class GameTests : SceneTest
{
    [Fact]
    public void MenuStartsAGame()
    {
        Assert.Contains("panel: MainPanel", session.Screen());
        Assert.Contains("panel: TutorialPage", Run("StartGameButton"));
        var screen = Run("OnGotItButton");
        Assert.Contains("panel: IngamePanel", screen);
        Assert.Contains("uiScore: 0", screen);
        Assert.Contains("uiMultiplier: x1", screen);
        Assert.Equal(3, Lives(screen));
        Assert.Equal(SpawnState.Collectables, session.game.State);
    }

    [Fact]
    public void TapsMoveOneLaneAndStopAtTheEdges()
    {
        Run("StartGameButton", "OnGotItButton");
        Assert.Contains("lane: 1", Run("left"));
        Assert.Contains("lane: 0", Run("left"));
        Assert.Contains("lane: 0", Run("left"));
        Assert.Contains("lane: 1", Run("hold right 1"));
        Assert.Contains("lane: 4", Run("right", "right", "right", "right"));
        Run("wait 0.2");
        Assert.Equal(4, session.character.transform.position.x);
    }

    [Fact]
    public void CatchingRaisesTheMultiplierAndMissingCostsALife()
    {
        Run("StartGameButton", "OnGotItButton");
        // The first 24 seconds must pass with no collectable.
        Assert.DoesNotContain("collectable:", Run("wait 24"));
        var match = Regex.Match(Until(s => s.Contains("collectable:")), @"collectable: lane (\d)");
        // Invariant culture keeps the decimal point parsing the same under any locale.
        Until(s => float.Parse(Regex.Match(s, @"collectable: lane \d, ([-\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture) < 2.5f);
        // Reached while still moving, the catch is perfect.
        Run(match.Groups[1].Value == "1" ? "left" : "right");
        var screen = Run("wait 0.2");
        Assert.Contains("uiMultiplier: x2", screen);
        Assert.Contains("TextBonus(Clone): PERFECT", screen);
        Assert.Contains("collectPerfect", screen);

        // The next collectable goes by uncaught, which costs a life and drops the multiplier back
        // to x1.
        screen = Until(s => Lives(s) < 3, "wait 0.5");
        Assert.Equal(2, Lives(screen));
        Assert.Contains("uiMultiplier: x1", screen);
    }

    [Fact]
    public void AWallBreaksOnTheChargedShieldAndCostsALifeWithout()
    {
        Run("StartGameButton", "OnGotItButton");
        session.game.State = SpawnState.Wall;
        var screen = Run("wait 0.1");
        // A forced wall always starts 30.0 ahead.
        Assert.Contains("wall: 30.0 ahead", screen);
        Assert.Contains("leftButton: press", screen);
        var before = session.game.score;
        // Holding both sides charges the shield before the wall arrives.
        Assert.Contains("charge", Run("hold both 4"));
        screen = Until(s => !s.Contains("wall:"));
        // Breaking the wall is worth more than 10 points on top of the running score.
        Assert.True(session.game.score - before > 10);
        Assert.Contains("release", screen);
        Assert.Equal(3, Lives(screen));
        Assert.Equal(SpawnState.Collectables, session.game.State);

        session.game.State = SpawnState.Wall;
        screen = Until(s => !s.Contains("wall:"));
        Assert.Equal(2, Lives(screen));

        // A retry while the wall slides ends the slide, so the next wall comes again.
        session.game.State = SpawnState.Wall;
        // After 3.5 s the wall is between 10.0 and 29.9 ahead, so it is still sliding when the
        // pause comes.
        Assert.Matches(@"wall: [12]\d\.\d ahead", Run("wait 3.5", "OnPauseButton"));
        Run("OnRetryButton");
        session.game.State = SpawnState.Wall;
        Assert.Contains("wall: 30.0 ahead", Run("wait 0.1"));
    }

    [Fact]
    public void ABossWaveComesFromThePatternFileAndAnObstacleHitCostsALife()
    {
        Run("StartGameButton", "OnGotItButton");
        // Eight patterns are loaded from the shipped file.
        Assert.Equal(8, session.boss.patternCount);
        // Waves past those the shipped patterns cover still draw among them.
        session.boss.beaten = 20;
        session.game.State = SpawnState.Boss;
        Assert.Contains("boss", Run("wait 1"));
        var screen = Until(s => s.Contains("obstacle:"));
        // The first line on screen is the first row of a shipped pattern, as it is or mirrored.
        var lanes = Regex.Matches(screen, @"obstacle: lane (\d)").Select(m => int.Parse(m.Groups[1].Value)).OrderBy(l => l);
        // Mirroring reads lane l from row 4 - l, across the five lanes 0 to 4.
        Assert.Contains(session.boss.patterns, p => Enumerable.Range(0, 5).Where(l => p.pattern[l][0]).SequenceEqual(lanes)
            || Enumerable.Range(0, 5).Where(l => p.pattern[4 - l][0]).SequenceEqual(lanes));
        screen = Until(s => Lives(s) < 3, "wait 0.1");
        Assert.Equal(2, Lives(screen));
        // Play goes on for 3 s after the hit without logging any exception.
        Assert.DoesNotContain("Exception", Logged("wait 3"));
    }

    [Fact]
    public void TheLastLifeLostOpensTheLosePanelAndRetryStartsFresh()
    {
        Run("StartGameButton", "OnGotItButton", "wait 5");
        // A raised multiplier makes the final score an unround float. The panel shows its floor.
        session.game.ScoreMultiplier = 3;
        var screen = Lose();
        Assert.Contains("uiScore: " + Mathf.FloorToInt(session.game.score), screen);
        Assert.Contains("panel: TutorialPage", Run("OnRetryButton"));
        screen = Run("OnGotItButton");
        Assert.Contains("uiScore: 0", screen);
        Assert.Contains("uiMultiplier: x1", screen);
        Assert.Equal(3, Lives(screen));
        // The first collectable comes after startDistance × distanceMultiplierValue, not at once.
        Assert.DoesNotContain("collectable:", Run("wait 24"));
        Assert.Contains("collectable:", Run("wait 2"));
    }

    [Fact]
    public void PauseFreezesTimeUntilContinueRetryOrMenu()
    {
        Run("StartGameButton", "OnGotItButton", "wait 2");
        Assert.Contains("panel: PausePanel", Run("OnPauseButton"));
        var (time, score) = (Time.time, session.game.score);
        // A tap while paused is ignored: the lane stays 2, and neither time nor score moves.
        Assert.Contains("lane: 2", Run("wait 3", "left"));
        Assert.Equal((time, score), (Time.time, session.game.score));

        Assert.Contains("panel: IngamePanel", Run("OnContinueButton"));
        // Continue resumes time, and Retry afterwards does not freeze it.
        Assert.True(Time.time > time);
        Run("OnPauseButton");
        var screen = Run("OnRetryButton");
        Assert.Contains("panel: IngamePanel", screen);
        Assert.Contains("uiScore: 0", screen);
        Assert.True(Time.time > time);
        Run("OnPauseButton");
        Assert.Contains("panel: MainPanel", Run("OnMenuButton"));
        // Leaving for the menu from the pause sets timeScale back to 1.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LetterPickersWrapBothWays()
    {
        // At 15 s a wall would be due within the 30 s wait below, unless the loss stops events.
        session.game.eventInterval = 15;
        Run("StartGameButton", "OnGotItButton");
        Lose();
        var screen = Run("OnNextPageButton");
        Assert.Contains("panel: SendScorePanel", screen);
        Assert.Contains("firstLetter: A", screen);
        // A goes back to Z and Z goes forward to A.
        Assert.Contains("firstLetter: Z", Run("OnDecreaseLetter 1"));
        Assert.Contains("firstLetter: A", Run("OnIncreaseLetter 1"));
        screen = Run("OnIncreaseLetter 2");
        Assert.Contains("secondLetter: B", screen);
        Assert.Contains("thirdLetter: A", screen);
        // After the loss no wall comes to take the player off the initials.
        Assert.Contains("panel: SendScorePanel", Run("wait 30"));
    }

    [Fact]
    public void MusicSwitchesBetweenThemeAndBoss()
    {
        var audio = AudioManager.Instance;
        Assert.True(audio.theme.isPlaying);
        // So many lives keep the boss wave from ending the game.
        session.game.startingLifes = 1000;
        Run("StartGameButton", "OnGotItButton");
        session.game.State = SpawnState.Boss;
        Assert.Contains("sounds: boss", Run("wait 1"));
        Assert.False(audio.theme.isPlaying);
        // The theme only comes back once the boss wave is over and State is Collectables again.
        var screen = Until(s => s.Contains("theme"), "wait 1");
        Assert.Equal(SpawnState.Collectables, session.game.State);
        Assert.DoesNotContain("boss", screen);
        Assert.False(audio.boss.isPlaying);
    }

    [Fact]
    public void BackgroundLinesFollowTheSpeedUpToMaxSpeed()
    {
        var glow = session.background.lines.Select(line => line.transform.children[0].GetComponent<ParticleSystem>()).ToArray();
        // A high speed-up factor reaches the speed cap within the next 7 seconds.
        session.game.totalTimeSpeedFactor = 1;
        Run("StartGameButton", "OnGotItButton", "wait 2");
        Assert.All(glow, g => Assert.Equal(session.game.CollectableSpeed, g.main.simulationSpeed, 0.1f));
        Assert.InRange(glow[0].main.simulationSpeed, 2, 4);
        Run("wait 5");
        // From here on the glow stays at the cap of 5.
        Assert.All(glow, g => Assert.Equal(5, g.main.simulationSpeed));
    }
}
