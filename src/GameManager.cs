/*
 * Holds one run's state (lanes, lives, score, distance, speed and SpawnState) and shares it
 * through the static Instance. Each frame it advances distance and score. In the Collectables
 * state it also counts down to the next wall or boss event. Runs start and end through
 * EventManager's StartGame, OnLoseLife and OnLose events, and multiplier and state changes are
 * sent back out through it.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static string SERVER_IP = "http://10.18.30.51:9000/";
    public char[] Inputchars;
    public static GameManager Instance;
    public Character character;
    public float[] lanes;

    [HideInInspector]
    public float startTime;

    public float score;
    public float distance;
    public int startingLifes = 3;
    public float perfectMinXAxisDelay = 0.3f;

    public float totalTimeSpeedFactor = 0.07f;
    public float speedFactor = 0.05f;
    private float collectableSpeed;
    public int collectableStartSpeed = 1;

    [HideInInspector]
    public int lifes = 3;

    /// <summary>
    /// Set to 0 on a loss, which freezes distance, score, speed and the event countdown until
    /// StartGame.
    /// </summary>
    private int globalSpeedMultiplier = 1;
    private int scoreMultiplier = 1;
    private float comboTime;

    public float eventInterval = 15;
    public int eventRandomExtra = 5;
    public float eventBossWallModifier = 25f;
    private float currentEventTime = 25;

    private SpawnState currentState;
    private float currentBossChance;

    public int ScoreMultiplier
    {
        get
        {
            return scoreMultiplier;
        }
        set
        {
            // Values of 99 or more are stored as 99, and every set is broadcast, even when the
            // value is unchanged.
            if (value < 99)
            {
                scoreMultiplier = value;
            }
            else
            {
                scoreMultiplier = 99;
            }
            EventManager.Instance.SendMultiplierChanged(scoreMultiplier);
            if (scoreMultiplier == 2) // enter in combo
            {
                comboTime = CurrentTime;
            }
        }
    }

    public float CollectableSpeed
    {
        get
        {
            // With base 1 at 30 seconds and no combo, this gives 1 + 30 × 0.07 = 3.1.
            return (collectableSpeed + CurrentTime * totalTimeSpeedFactor + speedBuff) * globalSpeedMultiplier;
        }
        set
        {
            collectableSpeed = value;
        }
    }

    public SpawnState State
    {
        get
        {
            return currentState;
        }
        set
        {
            // The event fires before currentState changes, so handlers that read State still see
            // the old value. Setting the same state fires nothing.
            if (currentState != value)
                if (EventManager.Instance.StateChange != null)
                    EventManager.Instance.StateChange(value);

            currentState = value;
        }
    }

    private float speedBuff
    {
        get
        {
            if (scoreMultiplier > 1)
            {
                // For example, 10 seconds in a combo at multiplier 3 with speedFactor 0.05 adds
                // 1.5.
                return (CurrentTime - comboTime) * ScoreMultiplier * speedFactor;
            }
            return 0;
        }
    }

    public float CurrentTime
    {
        get { return Time.time - startTime; }
    }

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);

        EventManager.Instance.StartGame += StartGame;
        EventManager.Instance.OnLoseLife += OnLoseLife;
        EventManager.Instance.OnLose += OnLose;
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.THEME);
    }

    private void Update()
    {
        // These use the collectableSpeed field, not the CollectableSpeed property, so the time
        // ramp and combo buff do not speed them up.
        distance += Time.deltaTime * collectableSpeed * globalSpeedMultiplier;
        score += Time.deltaTime * collectableSpeed * scoreMultiplier * globalSpeedMultiplier;

        if (State == SpawnState.Collectables)
        {
            MenuManager.Instance.ingamePanel.ShowArrows();
            // The event countdown runs only in the Collectables state, so it pauses during boss
            // and wall events, and it stops with the game after a loss.
            if (currentEventTime <= 0)
            {
                TriggerEvent();
            }
            else
            {
                currentEventTime -= Time.deltaTime * globalSpeedMultiplier;
            }
        }
    }

    private void OnLose()
    {
        MenuManager.Instance.losePanel.Open();
        globalSpeedMultiplier = 0;
    }

    private void TriggerEvent()
    {
        // The +1 allows up to eventRandomExtra extra seconds; StartGame's first countdown omits
        // it.
        currentEventTime = eventInterval + UnityEngine.Random.Range(0, eventRandomExtra + 1);

        int number = UnityEngine.Random.Range(0, 101);
        // The roll runs from 0 to 100, so the first event after a reset is always a wall. With the
        // default modifier of 25, the next boss chance is then 25 in 101.
        if (number < currentBossChance)
        {
            State = SpawnState.Boss;
            currentBossChance = 0;
        }
        else
        {
            State = SpawnState.Wall;
            currentBossChance += eventBossWallModifier;
        }
    }

    private void StartGame()
    {
        globalSpeedMultiplier = 1;
        startTime = Time.time;
        lifes = startingLifes;
        score = 0;
        distance = 0;
        ScoreMultiplier = 1;
        collectableSpeed = collectableStartSpeed;
        State = SpawnState.Collectables;
        currentEventTime = eventInterval + UnityEngine.Random.Range(0, eventRandomExtra);
        currentBossChance = 0;
    }

    private void OnLoseLife()
    {
        // With 3 lives, the third loss raises OnLose without decrementing.
        if (lifes > 1)
        {
            lifes--;
            ScoreMultiplier = 1;
        }
        else
        {
            EventManager.Instance.SendOnLose();
        }
    }
}
