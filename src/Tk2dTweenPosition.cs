using UnityEngine;

/// <summary>
/// Tweens the world position of a tk2d object from from to to.
/// </summary>
public class Tk2dTweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.position = from * (1f - factor) + to * factor;
	}
}
