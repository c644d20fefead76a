/*
 * Runs the wall phase. Entering SpawnState.Wall clears the collectables and grows the wall at its
 * start point. Update counts chargeTime down, then slides the wall back each frame. Break, or
 * leaving the state, hides the wall, and Break also returns the state to Collectables.
 */
using UnityEngine;

public class WallController : MonoBehaviour
{
	public CollectableManager collectable;
	public GameObject startPosition;

	public float chargeTime = 3f;
	public float timeToBreak = 1f;
	public ParticleSystem hitEffect;
	public GameObject wallObj;

	public int bonusScore = 10;
	public float wallSpeed;

	float currentTime;
	bool inAnim;

	void Awake()
	{
		EventManager.Instance.StateChange += OnStateChange;

	}

	public void Break()
	{
		iTween.PunchPosition(Camera.main.gameObject,
		                     iTween.Hash (
							"amount", Vector3.one * VisualParameters.Instance.hitShakePower,
							"time", VisualParameters.Instance.cameraShakeAnimTime
						 ));

		var hitFX = Instantiate(hitEffect.gameObject).GetComponent<ParticleSystem>();
		hitFX.transform.position = wallObj.transform.position;
		wallObj.gameObject.SetActive(false);
		// Clearing inAnim stops Update from moving the hidden wall.
		inAnim = false;

		GameManager.Instance.State = SpawnState.Collectables;

	}

	private void OnStateChange(SpawnState _state)
	{
		// The inAnim check keeps a repeated Wall notification from restarting a wall that is
		// already moving.
		if(_state == SpawnState.Wall && !inAnim)
		{
			EnterState();
		}
		else if(_state != SpawnState.Wall)
		{
			wallObj.gameObject.SetActive(false);
			inAnim = false;
			MenuManager.Instance.ingamePanel.ShowArrows();
		}
	}
	
	
	void EnterState()
	{
		MenuManager.Instance.ingamePanel.ShowPress();
		collectable.ClearAll();
		currentTime = chargeTime;
		wallObj.gameObject.SetActive(true);
		wallObj.transform.position = startPosition.transform.position;

		// Flattening the Y scale to 0 lets the elastic tween grow the wall's height to full size
		// over 0.5 seconds.
		wallObj.transform.localScale = new Vector3(1,0,1);

		iTween.ScaleTo(wallObj.gameObject, iTween.Hash( 
			                                           "scale", Vector3.one, 
		                                     		   "time", 0.5f,
												       "easeType",iTween.EaseType.easeOutElastic
		                                   		)  );
		                                                                          

	}

	void Update()
	{
		if(inAnim)
		{
			// Moves along the wall's local back axis at wallSpeed units per second, independent of
			// frame rate.
			wallObj.transform.Translate(  Vector3.back * wallSpeed  * Time.deltaTime ); 
			return;
		}


		if(GameManager.Instance.State == SpawnState.Wall)
		{
			// With chargeTime 3, the wall starts moving after about 3 seconds, roughly 180 frames
			// at 60 fps.
			currentTime -= Time.deltaTime;

			if( currentTime <= 0 )
			{
				inAnim = true;
			}
		}

	}

}
