/*
 * Holds the scene-wide panel references that panels use to switch screens, and opens the main
 * panel at Start.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance;

    public IngamePanel ingamePanel;
    public MainPanel mainPanel;
    public LeaderboardPanel leaderboardPanel;
    public PausePanel pausePanel;
    public LosePanel losePanel;
    public SendScorePanel sendScorePanel;
    public TutorialPage tutorialPanel;


    private void Awake() {
        // A second MenuManager destroys its whole GameObject, keeping the first Instance.
        if ( Instance == null ) { Instance = this; }
        else { Destroy( gameObject ); }
    }

    private void Start() {
        mainPanel.Open();
    }
}
