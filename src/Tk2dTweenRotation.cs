using UnityEngine;

/// <summary>
/// Tweens the z rotation of a tk2d object from from.z to to.z degrees.
/// </summary>
public class Tk2dTweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.rotation = Quaternion.Euler(0f, 0f, from.z * (1f - factor) + to.z * factor);
	}
}
