/*
 * Moves a spawned object down its lane and reports one outcome to its owner: collected, through
 * OnCollect, or past the die point, through OnDie. Init must run first to set both callbacks.
 */
using System;
using UnityEngine;

public class Collectable : MonoBehaviour
{
    public float speedMultiplier = 10;
    private Vector3 diePoint;
    private Action<Collectable> OnDie;
    private Action<Collectable, bool> OnCollect;

    public void ShowAnim()
    {
        transform.localScale = Vector3.one * 0.0001f;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one,
                                                "time", VisualParameters.Instance.collectShowAnimtime, 
                                                "easeType", iTween.EaseType.easeOutElastic));
    }

    public void Init(Vector3 _diePoint, Action<Collectable, bool> _onCollect, Action<Collectable> _onDie)
    {
        diePoint = _diePoint;
        OnCollect = _onCollect;
        OnDie = _onDie;
        ShowAnim();
    }

    private void Update ()
    {
        if (transform.position.z < diePoint.z)
        {
            Die();
        }
        else
        {
            // With speed 2 and the default multiplier of 10, the object moves 20 units a second.
            transform.Translate(Vector3.back * GameManager.Instance.CollectableSpeed * speedMultiplier * Time.deltaTime);
        }
    }

    private void Die()
    {
        if (OnDie != null)
        {
            OnDie(this);
        }
        // Clearing both callbacks after the first outcome means later calls report nothing until
        // Init runs again.
        OnCollect = null;
        OnDie = null;
     }

    public void Collect(Vector3 _inpactPosition)
    {
        if (OnCollect != null)
        {
            // The flag is true when the horizontal gap is at least perfectMinXAxisDelay: a
            // character at x 0 and an object at x 0.4 give true with the default 0.3.
            OnCollect(this, Mathf.Abs(_inpactPosition.x - transform.position.x) >= GameManager.Instance.perfectMinXAxisDelay);
        }
        OnCollect = null;
        OnDie = null;
    }
}
