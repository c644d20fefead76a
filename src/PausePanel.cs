/*
 * Pauses the game by setting Time.timeScale to 0 while open, and Close restores 1. Because
 * PanelBase.Open closes the current panel, opening any other panel from here also unpauses.
 */
using UnityEngine;

public class PausePanel : PanelBase
{
    public override void Open () {
        base.Open();
        Time.timeScale = 0;
    }

    public override void Close () {
        base.Close();
        Time.timeScale = 1;
    }

    public void OnContinueButton () {
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.UIBUTTONS);
        MenuManager.Instance.ingamePanel.Open();
        // Opening the in-game panel has already closed this panel through PanelBase.Open; this
        // call repeats the deactivation and the time scale reset.
        Close();
    }

    public void OnRetryButton () {
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.UIBUTTONS);
        EventManager.Instance.SendStartGame();
        MenuManager.Instance.ingamePanel.Open();
    }

    public void OnMenuButton () {
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.UIBUTTONS);
        MenuManager.Instance.mainPanel.Open();
    }
}
