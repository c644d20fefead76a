/*
 * Singleton holding tunable animation times and shake strengths; WallController reads the hit
 * shake values.
 */
using UnityEngine;

public class VisualParameters : Singleton<VisualParameters>
{
	public float characterMoveAnimTime = 0.1f;
	public float collectShowAnimtime = 2f;
	public float cameraShakeAnimTime = 0.3f;
	public float cameraShakePower = 1.1f;
	public float hitShakePower = 1.3f;
}
