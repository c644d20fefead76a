/*
 * Game-over screen that shows the floored final score on Open. Its buttons lead to score entry, to
 * a new round, or to the leaderboard, each with the UI click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class LosePanel : PanelBase
{
    [SerializeField] Text uiScore;

    public override void Open() {
        base.Open();

        uiScore.text = Mathf.FloorToInt( GameManager.Instance.score ).ToString();
    }

    public void OnNextPageButton () {
        MenuManager.Instance.sendScorePanel.Open();
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.UIBUTTONS);
    }

    public void OnRetryButton () {
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.UIBUTTONS);
        // Retry goes through the tutorial page, whose button starts the game.
        MenuManager.Instance.tutorialPanel.Open();
    }

    public void OnLeaderboardButton () {
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.UIBUTTONS);
        MenuManager.Instance.leaderboardPanel.Open();
    }
}
