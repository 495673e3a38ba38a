using UnityEngine;

/// <summary>
/// One pooled effect: plays its clip where it is put, or flies to a destination and calls back
/// there. StopEffect hides it and hands it back to its pool.
/// </summary>
public class Effect : MonoBehaviour
{
	/// <summary>
	/// Seconds a still effect stays when its clip does not end by itself.
	/// </summary>
	public float LifeTime = 1.0f;
	/// <summary>
	/// Seconds a moving effect takes to reach its destination.
	/// </summary>
	public float MoveTime = 0.5f;
	public System.Action<GameObject> OnStopped;

	Vector3 StartPos;
	Vector3 DestPos;
	bool bMove;
	float ElapsedTime;
	int Value;
	System.Action<int> CallBack;

	public void Play(Vector3 Pos, Vector3 Dest, System.Action<int> NewCallBack, float Scale, int NewValue)
	{
		CancelInvoke("StopEffect");
		transform.position = Pos;
		StartPos = Pos;
		DestPos = Dest;
		bMove = Dest != Vector3.zero;
		CallBack = NewCallBack;
		Value = NewValue;
		ElapsedTime = 0.0f;

		tk2dBaseSprite Sprite = GetComponent<tk2dBaseSprite>();
		if (Sprite != null) Sprite.scale = Vector3.one * Scale;
		else transform.localScale = Vector3.one * Scale;
		transform.rotation = Quaternion.Euler(0, 0, bMove ? 0 : NewValue);

		tk2dSpriteAnimator Animator = GetComponent<tk2dSpriteAnimator>();
		if (Animator != null && Animator.DefaultClip != null)
		{
			Animator.Play(Animator.DefaultClip);
			if (!bMove && Animator.DefaultClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once)
			{
				Animator.AnimationCompleted = ClipCompleted;
				return;
			}
		}
		if (!bMove) Invoke("StopEffect", LifeTime);
	}

	void ClipCompleted(tk2dSpriteAnimator Animator, tk2dSpriteAnimationClip Clip)
	{
		StopEffect();
	}

	void Update()
	{
		if (!bMove) return;
		ElapsedTime += Time.deltaTime;
		transform.position = Vector3.Lerp(StartPos, DestPos, Mathf.Clamp01(ElapsedTime / MoveTime));
		if (ElapsedTime >= MoveTime)
		{
			bMove = false;
			if (CallBack != null) CallBack(Value);
			StopEffect();
		}
	}

	public void StopEffect()
	{
		CancelInvoke("StopEffect");
		tk2dSpriteAnimator Animator = GetComponent<tk2dSpriteAnimator>();
		if (Animator != null) Animator.AnimationCompleted = null;
		if (!gameObject.activeSelf) return;
		gameObject.SetActive(false);
		if (OnStopped != null) OnStopped(gameObject);
	}
}
