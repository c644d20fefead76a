using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Send score and leaderboard against the server stand-in, started on a free loopback port.</summary>
public class LeaderboardTests : SceneTest, IDisposable
{
    readonly LeaderboardServer server;

    public LeaderboardTests()
    {
        // Port 0 lets the system pick a free port. The probe is stopped so the server can bind
        // that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = new LeaderboardServer(port);
        // SERVER_IP is static, so each test points it at its own server.
        GameManager.SERVER_IP = "http://127.0.0.1:" + port + "/";
    }

    /// <summary>
    /// xUnit disposes each test instance, so every server is stopped after its test.
    /// </summary>
    public void Dispose() => server.Stop();

    /// <summary>
    /// The call blocks on Result, and EnsureSuccessStatusCode throws if the server rejects the
    /// post.
    /// </summary>
    void Post(string name, int score) =>
        new HttpClient().PostAsync(GameManager.SERVER_IP + "leaderboard/add_result",
            new StringContent("{\"user_name\":\"" + name + "\",\"score\":" + score + "}", Encoding.UTF8)).Result.EnsureSuccessStatusCode();

    [Fact]
    public void ASentScoreShowsInItsPlaceOnceSent()
    {
        Post("TOP", 100000);
        Post("LOW", 0);
        Run("StartGameButton", "OnGotItButton", "wait 3");
        Lose();
        var score = Mathf.FloorToInt(session.game.score);
        Assert.Contains("score: " + score, Run("OnNextPageButton"));
        // Z from A backwards, B from one step, and C from two steps give "ZBC".
        Run("OnDecreaseLetter 1", "OnIncreaseLetter 2", "OnIncreaseLetter 3", "OnIncreaseLetter 3");
        var screen = Run("OnDoneButton", "wait 0.1");
        Assert.Contains("panel: LeaderboardPanel", screen);
        // The sent score falls between TOP at 100000 and LOW at 0.
        Assert.Contains("position: 2\n  name: ZBC\n  score: " + score + "\n", screen);
        Assert.Contains("position: 3\n  name: LOW", screen);
        Assert.Equal(3, Regex.Matches(screen, "position:").Count);
        // The Done button is disabled once the score is sent, so it cannot be sent twice.
        Assert.False(session.menu.sendScorePanel.transform.children.Find(t => t.gameObject.name == "OnDoneButton").GetComponent<UnityEngine.UI.Button>().enabled);
    }

    [Fact]
    public void TheLeaderboardShowsTenRows()
    {
        // Scores 0 to 10 are posted. Only the top ten show, so P0 drops off.
        for (int i = 0; i < 11; i++) Post("P" + i, i);
        var screen = Run("OnLeaderboardButton", "wait 0.1");
        Assert.Equal(10, Regex.Matches(screen, "position:").Count);
        Assert.Contains("position: 1\n  name: P10", screen);
        Assert.DoesNotContain("name: P0", screen);
        Assert.Contains("panel: MainPanel", Run("OnBackButton"));

        // With the server gone the list is emptied, and nothing throws.
        server.Stop();
        Assert.DoesNotContain("Exception", Logged("OnLeaderboardButton", "wait 0.1"));
        Assert.DoesNotContain("position:", session.Screen());
    }
}
