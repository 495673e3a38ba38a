/*
 * Shows a number that pops in, fades and is handed back to GameScript for removal. Init resets the
 * object and restarts its scale and alpha tweens, MoveUP can nudge a non-critical number upward,
 * and Update moves it and asks for removal after Duration or once StoryPhase is nonzero. Critical
 * numbers draw 20 above the given depth, others 10.
 */
using UnityEngine;
using System.Collections.Generic;
	
public class DamageText : MonoBehaviour
{
	public GameObject CriticalIcon;
	public UIAtlas DamageAtlas;
	
	int TextType; // 0: 일반, 1: 치명타, 2: 연쇄기
	int Value;
	
	GameScript MyGame;
	UILabel MyUILabel;
	TweenScale MyTweenScale;
	TweenAlpha MyTweenAlpha;
	
	float SpawnedTime;
	
	public List<UIFont> FontList;
	
	bool bMoveUp;
	Vector3 MoveUpPos;
	
	float Duration;
	/// <summary>
	/// Undoes the offset Init added, so it returns the Depth that was passed to Init.
	/// </summary>
	public int GetDepth()
	{
		if (MyUILabel == null)
		{
			MyUILabel = GetComponent<UILabel>();
		}
		if (TextType == (int)eNumberText.Red) // Critical
		{
			return MyUILabel.depth - 20;
		}
		return MyUILabel.depth - 10;
	}
	
	/// <summary>
	/// Resets every per-show field so the object can be shown again; FontList needs an entry at
	/// index NewType.
	/// </summary>
	public void Init(GameScript NewGame, int NewType, int NewValue, Vector2 NewPos, int Depth)
	{
		SpawnedTime = 0.0f;
		MyGame = NewGame;
		TextType = NewType;
		Value = NewValue;
		MyUILabel = GetComponent<UILabel>();
		MyUILabel.text = Value.ToString();
		MyUILabel.bitmapFont = FontList[TextType];
		MyUILabel.alpha = 1;
		bMoveUp = false;
		
		gameObject.SetActive(true);
		
		if (TextType == (int)eNumberText.Red) // Critical
		{
			CriticalIcon.SetActive(true);
			MyUILabel.depth = Depth + 20;
			NewPos.y += 40.0f;
		}
		else
		{
			CriticalIcon.SetActive(false);
			MyUILabel.depth = Depth + 10;
		}
		transform.position = NewPos;
		
		Duration = 0.8f;
		// Tweens are configured only when added here; a tween already on the object keeps its own
		// settings and is just restarted.
		if (MyTweenScale == null)
		{
			MyTweenScale = GetComponent<TweenScale>();
		}
		if (MyTweenScale == null)
		{
			MyTweenScale = gameObject.AddComponent<TweenScale>();
			MyTweenScale.duration = Duration * 0.3f;
			MyTweenScale.from = new Vector3(3, 3, 1);
			MyTweenScale.to = new Vector3(1, 1, 1);
			MyTweenScale.method = UITweener.Method.BounceIn;
		}
		MyTweenScale.ResetToBeginning();
		MyTweenScale.PlayForward();
		
		MyUILabel.alpha = 1.0f;
		if (MyTweenAlpha == null)
		{
			MyTweenAlpha = GetComponent<TweenAlpha>();
		}
		if (MyTweenAlpha == null)
		{
			MyTweenAlpha = gameObject.AddComponent<TweenAlpha>();
			MyTweenAlpha.duration = Duration;
			MyTweenAlpha.from = 1;
			MyTweenAlpha.to = 0;
			// The fade waits Duration * 0.8 = 0.64 s before starting.
			MyTweenAlpha.delay = Duration * 0.8f;
		}
		MyTweenAlpha.ResetToBeginning();
		MyTweenAlpha.PlayForward();
	}
	
	/// <summary>
	/// Critical numbers were already raised 40 in Init; Update lifts the others 2 units per frame
	/// until they reach 40 above.
	/// </summary>
	public void MoveUP()
	{
		if (TextType != (int)eNumberText.Red)
		{
			MoveUpPos = transform.position;
			MoveUpPos.y +=  40.0f;
			bMoveUp = true;	
		}
	}
	
	void Update()
	{
		if (bMoveUp)
		{
			transform.position = new Vector3(MoveUpPos.x,transform.position.y + 2, MoveUpPos.z);
			
			if (transform.position.y >= MoveUpPos.y)
			{
				bMoveUp = false;
			}
		}
		SpawnedTime += Time.deltaTime;
		if (SpawnedTime > Duration)
		{
			MyGame.RemoveDamageText(gameObject);
		}
		else if (MyGame != null && MyGame.StoryPhase != 0)
		{
			MyGame.RemoveDamageText(gameObject);
		}
	}
}
