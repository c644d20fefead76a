/*
 * Turns left and right taps into lane moves and, during a wall event, into a shield hold. It also
 * resolves hits on collectables and walls. A single tap moves the character on release or after
 * tapDealy seconds, whichever comes first. Pressing the other side within that delay in the Wall
 * state starts a double tap instead, which updates the shield every frame until either side is
 * released.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    [SerializeField]
    private ShieldCharge shield;
    [SerializeField]
    private WallController wallController;
    public ParticleSystem leftEffect;
    public ParticleSystem rightEffect;

    private bool leftTap;
    private bool rightTap;
    private bool doubleTap;
    private float doubleTapDuration;
    private float tapTimer;

    public int currentJumpIndex = 2;
    private float tapDealy = 0.025f;

    void Start()
    {
        leftEffect.gameObject.SetActive(false);
        rightEffect.gameObject.SetActive(false);

        // Snaps to the starting lane's x so that currentJumpIndex and the position agree from the
        // first frame.
        transform.position = new Vector3(GameManager.Instance.lanes[currentJumpIndex], transform.position.y, transform.position.z);
    }

    void Update()
    {
        // A pending tap moves once its delay has passed. MoveLeft and MoveRight clear the flag, so
        // each tap moves at most once.
        if (leftTap && Time.time - tapTimer >= tapDealy)
        {
            MoveLeft();
        }
        else if (rightTap && Time.time - tapTimer >= tapDealy)
        {
            MoveRight();
        }
        else if (doubleTap)
        {
            OnDoubleTapUpdate();
        }
    }

    public void OnLeftTapDown()
    {
        // A double tap needs the right tap still pending, so both sides must go down within 0.025
        // seconds of each other, and only in the Wall state.
        if (rightTap && GameManager.Instance.State == SpawnState.Wall)
        {
            doubleTap = true;
            rightTap = false;
            OnDoubleTapBegin();
        }
        else
        {
            leftTap = true;
            rightTap = false;
        }
        // Every press restarts the timer, which OnDoubleTapEnd also uses to measure the hold.
        tapTimer = Time.time;
    }

    public void OnRightTapDown()
    {
        if (leftTap && GameManager.Instance.State == SpawnState.Wall)
        {
            doubleTap = true;
            leftTap = false;
            OnDoubleTapBegin();
        }
        else
        {
            rightTap = true;
            leftTap = false;
        }
        tapTimer = Time.time;
    }

    public void OnLeftTapUp()
    {
        // A tap already moved by Update has its flag cleared, so its release does nothing more.
        if (doubleTap)
        {
            OnDoubleTapEnd();
        }
        else if (leftTap)
        {
            MoveLeft();
        }
    }

    public void OnRightTapUp()
    {
        if (doubleTap)
        {
            OnDoubleTapEnd();
        }
        else if (rightTap)
        {
            MoveRight();
        }
    }

    private void OnDoubleTapBegin()
    {
        Debug.Log("Double tap begin");
        shield.InitShield();
    }

    private void OnDoubleTapUpdate()
    {
        Debug.Log("Double tap update");
        shield.UpdateShield();
    }

    private void OnDoubleTapEnd()
    {
        shield.EndShield();
        Debug.Log("Double tap end");
        doubleTap = false;
        doubleTapDuration = Time.time - tapTimer;
    }

    private void MoveRight()
    {
        rightTap = false;
        // At the last lane there is no move or effect, but the lane-change sound still plays.
        if (currentJumpIndex < GameManager.Instance.lanes.Length - 1)
        {
            leftEffect.gameObject.SetActive(false);
            rightEffect.gameObject.SetActive(true);
            Vector3 nextPos = new Vector3(GameManager.Instance.lanes[currentJumpIndex + 1], transform.position.y, transform.position.z);
            iTween.MoveTo(gameObject, iTween.Hash("position", nextPos, 
                                                  "time", VisualParameters.Instance.characterMoveAnimTime, 
                                                  "easeType", iTween.EaseType.easeOutExpo));
            // The index changes at once, while the tween takes characterMoveAnimTime to reach the
            // lane.
            currentJumpIndex++;
        }
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.LANE_CHANGE);
    }
    private void MoveLeft()
    {
        leftTap = false;
        if (currentJumpIndex > 0)
        {
            leftEffect.gameObject.SetActive(true);
            rightEffect.gameObject.SetActive(false);
            Vector3 nextPos = new Vector3(GameManager.Instance.lanes[currentJumpIndex - 1], transform.position.y, transform.position.z);
            iTween.MoveTo(gameObject, iTween.Hash("position", nextPos, 
                                                  "time", VisualParameters.Instance.characterMoveAnimTime, 
                                                  "easeType", iTween.EaseType.easeOutExpo));

            currentJumpIndex--;
        }
        AudioManager.Instance.PlaySound(AudioManager.SoundEffect.LANE_CHANGE);
    }

    void OnTriggerEnter(Collider _collider)
    {
        if (_collider.tag == "Collectable")
        {
            _collider.gameObject.GetComponent<Collectable>().Collect(transform.position);
        }
        else if (_collider.tag == "Wall")
        {
            wallController.Break();

            // The bonus is earned only when the shield charge has reached the wall's timeToBreak;
            // otherwise a life is lost. The shield breaks in both cases.
            if (wallController.timeToBreak <= shield.charged)
            {
                GameManager.Instance.score += wallController.bonusScore;
            }
            else 
            {
                EventManager.Instance.SendOnLoseLife();
            }
            shield.BreakShield();
        }
    }
}
