/*
 * Drives every LineEffect in lines with the game's current collectable speed, capped at maxSpeed,
 * after setting zero at Start.
 */
using UnityEngine;

public class BackgroundController : MonoBehaviour
{
    public LineEffect[] lines;
    public int maxSpeed = 5;

	void Start ()
    {
        SetSpeed(0);
    }
	
	void Update ()
    {
        SetSpeed(Mathf.Min(GameManager.Instance.CollectableSpeed, maxSpeed));
    }

    public void SetSpeed(float _progress)
    {
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i].SetSpeed(_progress);
        }
    }
}
