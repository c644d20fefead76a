/*
 * Runs the boss event. At Awake it loads obstacle patterns from a CSV text asset. When GameManager
 * switches to the Boss state, it slides the boss in and spawns pattern rows through
 * CollectableManager as distance accumulates. After enough patterns it slides out and returns the
 * game to Collectables. While inAnim is set, the boss is moving in or out and Update spawns
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System;

public class Pattern
{
    /// <summary>
    /// Indexed as [lane][row]: five lanes with six rows each, read one row at a time by SpawnLine.
    /// </summary>
    public bool[][] pattern;

    public Pattern()
    {
        pattern = new bool[5][];
        for(int i = 0; i < 5; i++)
        {
            pattern[i] = new bool[6];
        }
    }
}

public class BossController : MonoBehaviour
{
    public GameObject outAnchor;
    public GameObject inAnchor;
    public GameObject bossGameobject;
    public CollectableManager objManager;
    public float distanceBetweenLines;
    public int beaten;

    public TextAsset patternCVS;
    public int patternCount;
    public Pattern[] patterns;

    private float currentDistance;
    private int currentPatterCount;
    private int currentLine;
    private int currentPattern;
    private bool coinFlip;
    private bool inAnim;

	private void Awake ()
    {
        CreatePatern();
        EventManager.Instance.StateChange += OnStateChange;
    }

    public void EnterState()
    {
        inAnim = true;
        objManager.ClearAll();
        StartCoroutine(ShowBoss());
    }

    private IEnumerator ShowBoss()
    {
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.BOSS);
        currentDistance = GameManager.Instance.distance;
        // Patterns still to play. The boss leaves once this falls below zero, so with beaten = 0
        // it plays 11 patterns (66 rows).
        currentPatterCount = 10 + beaten * 2;
        currentLine = 0;
        // The int max of Random.Range is exclusive, so this pick draws from beaten+2 patterns and
        // the later picks in Update draw from beaten+3, never more than patternCount.
        currentPattern = UnityEngine.Random.Range(0, Mathf.Min(beaten + 2, patternCount));
        coinFlip = UnityEngine.Random.Range(0, 2) == 1;
        iTween.MoveTo(bossGameobject.gameObject, iTween.Hash("position", inAnchor.transform.position, "time", 1f, "easeType", iTween.EaseType.easeOutExpo));
        yield return new WaitForSeconds(0.8f);
        iTween.PunchPosition(Camera.main.gameObject, iTween.Hash("amount", Vector3.one * VisualParameters.Instance.cameraShakePower, "time", VisualParameters.Instance.cameraShakeAnimTime));
        yield return new WaitForSeconds(3f);
        // inAnim stays set for about 3.8 seconds from the start, so the first row comes only after
        // the entry and the camera shake.
        inAnim = false;
    }

    private IEnumerator HideBoss()
    {
        iTween.MoveTo(bossGameobject.gameObject, iTween.Hash("position", outAnchor.transform.position, "time", 1f, "easeType", iTween.EaseType.easeInExpo));
        yield return new WaitForSeconds(2f);
        // Setting Collectables fires StateChange, and OnStateChange then snaps the boss to
        // outAnchor.
        GameManager.Instance.State = SpawnState.Collectables;
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.THEME);
        inAnim = false;
    }

    private void OnStateChange(SpawnState _state)
    {
        if (_state == SpawnState.Boss && inAnim == false)
        {
            EnterState();
        }
        else if (_state != SpawnState.Boss)
        {
            bossGameobject.transform.position = outAnchor.transform.position;
        }
    }

	private void Update ()
    {
        if (GameManager.Instance.State != SpawnState.Boss)
        {
            return;
        }

        if (inAnim)
        {
            return;
        }

        // One row spawns each time distanceBetweenLines has been travelled since the last row. Six
        // rows finish a pattern, and then a new one is drawn.
        if (Math.Abs(GameManager.Instance.distance - currentDistance) > distanceBetweenLines)
        {
            currentDistance = GameManager.Instance.distance;

            SpawnLine();
            currentLine++;
            if (currentLine >= 6)
            {
                currentPatterCount--;
                currentLine = 0;
                currentPattern = UnityEngine.Random.Range(0, Mathf.Min(beaten + 3, patternCount));
            }
        }

        if (currentPatterCount < 0)
        {
            beaten++;
            inAnim = true;
            StartCoroutine(HideBoss());
        }
    }

    private void SpawnLine()
    {
        for (var laneIndex = 0; laneIndex < 5; laneIndex++)
        {
            // When coinFlip is false the pattern is mirrored: lane 0 reads column 4 and lane 4
            // reads column 0.
            var index = coinFlip ? laneIndex : 4 - laneIndex;
            if (patterns[currentPattern].pattern[index][currentLine])
            {
                objManager.SpawnObstacle(laneIndex);
            }
        }
    }

    private void CreatePatern()
    {
        // The first field of the first line is the pattern count. Each pattern then uses seven
        // lines: six rows of five comma-separated lane values, then one skipped line.
        string[] lines = patternCVS.text.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        var firstLine = lines[0].Split(',');
        patternCount = int.Parse(firstLine[0]);

        var totalLine = 7;
        int currentLine = 1;
        int totalLines = patternCount * totalLine;

        patterns = new Pattern[patternCount];
        for (int index = 0; currentLine < totalLines; index++, currentLine++)
        {
            patterns[index] = new Pattern();
            for (int i = 0; i < 6; i++)
            {
                var splited = lines[currentLine].Split(',');
                for (int j = 0; j < 5; j++)
                {
                    // Only the value 1 sets a flag, and a field that is not an integer throws.
                    patterns[index].pattern[j][i] = int.Parse(splited[j]) == 1;
                }
                currentLine++;
            }
            coinFlip = UnityEngine.Random.Range(0, 2) == 1;
        }
    }
}
