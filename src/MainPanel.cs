/*
 * Title screen buttons: start opens the tutorial page, leaderboard opens the leaderboard panel,
 * and share only logs a message; each plays the UI click sound.
 */
using UnityEngine;

public class MainPanel : PanelBase {
	public void StartGameButton () {
		MenuManager.Instance.tutorialPanel.Open ();
		AudioManager.Instance.PlaySound (AudioManager.SoundEffect.UIBUTTONS);
	}

	public void OnLeaderboardButton () {
		MenuManager.Instance.leaderboardPanel.Open ();
		AudioManager.Instance.PlaySound (AudioManager.SoundEffect.UIBUTTONS);
	}

	public void OnShareButton () {
		Debug.Log ("Not implemented yet");
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.UIBUTTONS);
    }
}
