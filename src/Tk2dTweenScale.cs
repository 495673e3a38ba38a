using UnityEngine;

/// <summary>
/// Tweens the scale of the tk2d sprite on its object from from to to.
/// </summary>
public class Tk2dTweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		tk2dBaseSprite Sprite = GetComponent<tk2dBaseSprite>();
		if (Sprite != null) Sprite.scale = from * (1f - factor) + to * factor;
	}
}
