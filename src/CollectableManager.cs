/*
 * Spawns and tracks the objects that move down the lanes: pooled collectables in the Collectables
 * state, and obstacles that BossController requests lane by lane. Spawning is paced by
 * GameManager.distance, and a new gap is drawn after each spawn. Each object gets this class's
 * callbacks, which change the score multiplier, play effects and take lives. The callbacks then
 * pool collectables or destroy obstacles.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CollectableManager : MonoBehaviour
{
    public ParticleSystem collectEffect;
    public ParticleSystem hitEffect;
    public Collectable collectablePref;
    public Collectable obstaclePrefab;
    public Transform spawnPoint;
    public Transform diePoint;
    
    public float startDistance = 5;
    public float spawnDistance = 10;

    public float minSpawnDistanceCap = 0.5f;
    public float maxSpawnDistanceCap = 1.5f;

    public float baseMinSpawnDistance = 2;
    public float baseMaxSpawnDistance = 3;

    public float minSpawnDistanceFactor = 0.01f;
    public float maxSpawnDistanceFactor = 0.05f;
    public int distanceMultiplierValue = 5;

    /// <summary>
    /// Inactive collectables kept for reuse; SpawnCollectable takes the front one before it
    /// instantiates a new one.
    /// </summary>
    private List<Collectable> collectablePoolList = new List<Collectable>();
    private List<Collectable> aliveObjects = new List<Collectable>();
    private List<Collectable> aliveObstacles = new List<Collectable>();

    private float tmpMinSpawnDistance;
    private float tmpMaxSpawnDistance;
    private float lastDistanceSpawned;
    private float speedDistanceFactor = 0.1f;
    private int lastIndex = -1;
    private bool spawnCollectables = true;

    /// <summary>
    /// Seconds left in a short window, counted down every frame in any state. An obstacle destroyed
    /// while the window is open is not counted as dodged.
    /// </summary>
    private float obstacleScoreHack;
    private int obstaclesDodged;

    private void Awake()
    {
        EventManager.Instance.StartGame += StartGame;
        EventManager.Instance.OnLose += OnLose;
    }

	private void Update ()
    {
        if (GameManager.Instance.State == SpawnState.Collectables)
        {
            CollectableState();
        }
        obstacleScoreHack -= Time.deltaTime;
    }

    private void CollectableState()
    {
        // A spawn happens once the distance since the last spawn reaches spawnDistance, and
        // CalculateDistance then picks the next gap.
        if (spawnCollectables && Mathf.Abs(GameManager.Instance.distance - lastDistanceSpawned) >= spawnDistance)
        {
            SpawnCollectable();
            CalculateDistance();
        }
    }

    public void SpawnObstacle(int lane)
    {
        Vector3 spawnPosition = new Vector3(GameManager.Instance.lanes[lane], spawnPoint.position.y, spawnPoint.position.z);
        var newObj = Instantiate(obstaclePrefab, spawnPosition, Quaternion.identity);
        newObj.Init(diePoint.transform.position, OnObstacleHit, OnDestroyObstacle);
        aliveObstacles.Add(newObj);
    }

    public void ClearAll()
    {
        foreach (var item in aliveObjects)
        {
            item.gameObject.SetActive(false);
            collectablePoolList.Add(item);
        }
        aliveObjects.Clear();

        foreach (var item in aliveObstacles)
        {
            // A hit obstacle is destroyed but stays in aliveObstacles, so entries that Unity
            // reports as destroyed are skipped.
            if (item != null)
                Destroy(item.gameObject);
        }
        aliveObstacles.Clear();
    }

    private void SpawnCollectable()
    {
        Collectable newObj;
        // The next lane is always next to the last one and reflects at the edges. From lane 0 both
        // choices are lane 1, and from lane 2 it is 1 or 3 at even odds. The starting -1 gives
        // lane 0 either way.
        var leftIndex = (lastIndex > 0) ? (lastIndex - 1) : (lastIndex + 1);
        var rightIndex = (lastIndex < GameManager.Instance.lanes.Length - 1) ? (lastIndex + 1) : (lastIndex - 1);

        var index = UnityEngine.Random.Range(0, 2) == 0 ? leftIndex : rightIndex;
        lastIndex = index;

        Vector3 spawnPosition = new Vector3(GameManager.Instance.lanes[index], spawnPoint.position.y, spawnPoint.position.z);
        if (collectablePoolList.Count > 0)
        {
            newObj = collectablePoolList[0];
            collectablePoolList.RemoveAt(0);
            newObj.transform.position = spawnPosition;
            newObj.gameObject.SetActive(true);
        }
        else
        {
            newObj = Instantiate(collectablePref, spawnPosition, Quaternion.identity);
        }

        newObj.Init(diePoint.transform.position, OnCollect, OnDestroyCollectable);

        lastDistanceSpawned = GameManager.Instance.distance;
        aliveObjects.Add(newObj);
    }

    private void OnObstacleHit(Collectable _collectable, bool _isPerfect)
    {
        iTween.PunchPosition(Camera.main.gameObject, iTween.Hash("amount", Vector3.one * VisualParameters.Instance.hitShakePower, "time", VisualParameters.Instance.cameraShakeAnimTime));

        var effect = Instantiate(hitEffect.gameObject).GetComponent<ParticleSystem>();
        effect.transform.position = _collectable.transform.position;

        GameManager.Instance.ScoreMultiplier = 1;
        // A hit resets the dodge streak and opens the 0.1 second window, so an obstacle destroyed
        // inside it does not start the next streak.
        obstacleScoreHack = 0.1f;
        obstaclesDodged = 0;

        EventManager.Instance.SendOnLoseLife();
        Destroy(_collectable.gameObject);
    }

    private void OnDestroyObstacle(Collectable _collectable)
    {
        // Obstacles of one row move together and reach the die point in the same frame, so the row
        // counts as a single dodge. Six counted dodges add one to the score multiplier.
        if (obstacleScoreHack <= 0)
        {
            obstaclesDodged++;
            obstacleScoreHack = 0.1f;
        }

        if (obstaclesDodged >= 6)
        {
            GameManager.Instance.ScoreMultiplier++;
            obstaclesDodged = 0;
        }

        if (aliveObstacles.Contains(_collectable))
        {
            aliveObstacles.Remove(_collectable);
        }
        Destroy(_collectable.gameObject);
    }

    private void OnCollect(Collectable _collectable, bool _isPerfect)
    {
        if (_isPerfect)
        {
            AudioManager.Instance.PlaySound(AudioManager.SoundEffect.COLLECT_PERFECT);
            GameManager.Instance.ScoreMultiplier++;
            PopupTextManager.Instance.SpawnText("PERFECT", GameManager.Instance.character.transform.position);
        }
        else
        {
            AudioManager.Instance.PlaySound(AudioManager.SoundEffect.COLLECT_NORMAL);
            GameManager.Instance.ScoreMultiplier = 1;
        }

        iTween.PunchPosition(Camera.main.gameObject, iTween.Hash("amount", Vector3.one * VisualParameters.Instance.cameraShakePower, "time", VisualParameters.Instance.cameraShakeAnimTime));

        var effect = Instantiate(collectEffect.gameObject).GetComponent<ParticleSystem>();
        effect.transform.position = _collectable.transform.position;

        AddCollectableToPool(_collectable);
    }

    private void OnDestroyCollectable(Collectable _collectable)
    {
        AddCollectableToPool(_collectable);

        // A collectable that reaches the die point uncollected costs a life.
        EventManager.Instance.SendOnLoseLife();
    }

    private void AddCollectableToPool(Collectable _collectable)
    {
        // The Contains checks mean that calling this again for the same object leaves both lists
        // unchanged.
        if (aliveObjects.Contains(_collectable))
        {
            aliveObjects.Remove(_collectable);
        }

        if (!collectablePoolList.Contains(_collectable))
        {
            _collectable.transform.position = spawnPoint.transform.position;
            _collectable.gameObject.SetActive(false);
            collectablePoolList.Add(_collectable);
        }
    }

    private void OnLose()
    {
        lastDistanceSpawned = 0;
    }

    private void StartGame()
    {
        ClearAll();
        // The first spawn waits for startDistance times distanceMultiplierValue, 25 with the
        // defaults.
        spawnDistance = startDistance * distanceMultiplierValue;
        lastDistanceSpawned = 0;
        lastIndex = GameManager.Instance.character.currentJumpIndex;
    }

    private void CalculateDistance()
    {
        // Both bounds grow with elapsed time and stay at or above their caps: at CurrentTime 20
        // with the defaults they are 2.2 and 4.
        tmpMinSpawnDistance = Mathf.Max(baseMinSpawnDistance + GameManager.Instance.CurrentTime * minSpawnDistanceFactor, minSpawnDistanceCap);
        tmpMaxSpawnDistance = Mathf.Max(baseMaxSpawnDistance + GameManager.Instance.CurrentTime * maxSpawnDistanceFactor, maxSpawnDistanceCap);

        speedDistanceFactor = 1.0f / GameManager.Instance.CollectableSpeed;
        // The speed and its reciprocal cancel, so the gap is a random value between the two bounds
        // times distanceMultiplierValue: 11 to 20 in the example above.
        spawnDistance = GameManager.Instance.CollectableSpeed * speedDistanceFactor * UnityEngine.Random.Range(tmpMaxSpawnDistance, tmpMinSpawnDistance) * distanceMultiplierValue;
    }
}
