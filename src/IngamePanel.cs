/*
 * Drives the in-game HUD. The score label refreshes every frame from GameManager, while the
 * multiplier and life icons change only on Open and through EventManager events. ShowArrows and
 * ShowPress swap the button sprites when called from outside.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngamePanel : PanelBase
{
    [SerializeField] Text uiScore, uiMultiplier;
    [SerializeField] Image[] lifes;
    public Sprite leftArrow, rightArrow, press;
    public Image rightButton, leftButton;

    /// <summary>
    /// Handlers are removed before they are added, so reopening keeps one subscription.
    /// </summary>
    public override void Open() {
        base.Open();

        // The multiplier is shown as "x" plus the number, the same format OnScoreMultiplier uses.
        uiMultiplier.text = "x" + GameManager.Instance.ScoreMultiplier.ToString();
        SetLife();

        EventManager.Instance.OnScoreMultiplier -= OnScoreMultiplier;
        EventManager.Instance.OnScoreMultiplier += OnScoreMultiplier;
        EventManager.Instance.OnLoseLife -= SetLife;
        EventManager.Instance.OnLoseLife += SetLife;
    }

     public void ShowArrows() {
        rightButton.sprite = rightArrow;
        leftButton.sprite = leftArrow;
    }

     public void ShowPress() {
        rightButton.sprite = press;
        leftButton.sprite = press;
    }

    void SetLife() {
        // Icon x stays visible while lifes is at least x + 1. With three icons and lifes = 2,
        // icons 0 and 1 show and icon 2 hides.
        for (var x = lifes.Length - 1; x >= 0; x--) {
            lifes[ x ].gameObject.SetActive( GameManager.Instance.lifes >= x + 1 );
        }
    }

    void Update () {
        // The score is floored, so 12.9 shows as 12.
        uiScore.text = Mathf.FloorToInt ( GameManager.Instance.score ).ToString();
    }

    void OnScoreMultiplier (int _multiplier) {
        uiMultiplier.text = "x" + _multiplier.ToString();
    }

    public void OnPauseButton () {
        MenuManager.Instance.pausePanel.Open();
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.UIBUTTONS);

    }
}
