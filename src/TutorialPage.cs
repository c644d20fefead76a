/*
 * Its button starts a new game through EventManager, then shows the in-game HUD.
 */
using UnityEngine;

public class TutorialPage : PanelBase
{
    public void OnGotItButton () {
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.UIBUTTONS);
        EventManager.Instance.SendStartGame();
        MenuManager.Instance.ingamePanel.Open();
    }
}
