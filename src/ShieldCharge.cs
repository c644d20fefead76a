/*
 * Charge-up shield visual driven from outside. InitShield starts the effect and the charge sound,
 * UpdateShield fades the tint in each frame and vibrates, and BreakShield or EndShield stop it.
 * isLoaded keeps a repeated InitShield from resetting an ongoing charge.
 */
using UnityEngine;

public class ShieldCharge : MonoBehaviour {

	[SerializeField]
	Material shieldEffect;

	[SerializeField]
	ParticleSystem shieldSphere;

	[SerializeField]
	GameObject chargeEffect;

	public float charged;

	bool isLoaded;

	[SerializeField]
	Color newColor = new Color(12f / 255f, 242f / 255f, 118f / 255f, 0);

	[SerializeField] AudioSource audioSource;
	[SerializeField] AudioClip chargeSound;
	[SerializeField] AudioClip releaseSound;
	bool shiledMode;

	public ShieldCharge () { }

	public void InitShield () {

		if ( !isLoaded ) {
			shiledMode = true;

			shieldEffect.SetColor ("_TintColor", newColor);
			shieldSphere.Play ();
			chargeEffect.SetActive (true);

			isLoaded = true;
			charged = 0;
		}

		audioSource.clip = chargeSound;
		audioSource.Play ();
	}

	public void UpdateShield () {
		if ( shiledMode ) {
		
			// Alpha is charged / 3, capped at 1, using the value before this frame's increment. It
			// reaches 0.5 after 1.5 s and is full from 3 s.
			Color newNewColor = new Color (newColor.r, newColor.g, newColor.b, Mathf.Min (charged / 3f, 1f));

			charged += Time.deltaTime;

			shieldEffect.SetColor ("_TintColor", newNewColor);

			Handheld.Vibrate ();
		}
	}

	/// <summary>
	/// Leaves isLoaded set, so only BreakShield lets a later InitShield reset the charge.
	/// </summary>
	public void EndShield () {
		shieldSphere.Stop ();
		chargeEffect.SetActive (false);

		audioSource.Stop ();
	}

	public void BreakShield () {
		shiledMode = false;

		audioSource.clip = releaseSound;
		audioSource.Play ();

		shieldEffect.SetColor ("_TintColor", newColor);

		charged = 0;
		isLoaded = false;
	}

}
