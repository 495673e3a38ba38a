/*
 * Runs one wandering pet sprite through a small state machine that its manager drives by calling
 * Init once and then Tick every frame. Tick advances the idle and walk timers, and walking moves
 * the sprite by Velocity through MovePoint, which clamps it to the play area. Heart, yawn and move
 * clips go back to Idle through the animator's completion callback. Mouse events select or wake
 * the dog, grant gems on wake, and drag it with the pointer once a distance or hold threshold is
 * passed. The manager's selected ID, bounds and scene are shared state read throughout.
 */
using UnityEngine;
using System;

public class MiniDog : MonoBehaviour 
{
	public int DogID;
	public string AnimIdle;
	public string AnimBab;
	public string AnimBab2;
	public string AnimHeart;
	public string AnimMove;
	public string AnimWalk;
	public string AnimYawn;
	public string AnimSleep;
	public string AnimDie_0;
	public string AnimDie_1;
	
	/// <summary>
	/// Only Idle and Walk end by timer in Tick; Heart, Yawn and Drag leave through the completion
	/// callback or mouse release, and Sleep leaves only through a tap.
	/// </summary>
	public enum MiniDogState
	{
		MiniDogState_Idle,
		MiniDogState_Bab,
		MiniDogState_Heart,
		MiniDogState_Drag,
		MiniDogState_Walk,
		MiniDogState_Yawn,
		MiniDogState_Sleep,
	}
	//v current state
	MiniDog.MiniDogState CurrState;
		
	//v 메인 스크립트
	MiniDogManager MyMiniDogManager;
	
	//v static member
	public static float Speed = 160;
	
	//v transform member
	Transform				MyTrans;
	tk2dSpriteAnimator 		AnimatorComponent;
	public tk2dSprite 		SpriteComponent;
	
	Effect_Shade MyShade;
	tk2dSprite MyShadeSprite;

	Vector3 DragOrigin;
	Vector3 DragDeltaOrigin;
	/// <summary>
	/// Hold time added up in OnMouseDrag and reset on each press, so the one-second drag threshold
	/// counts from the latest press.
	/// </summary>
	float DragStartTime;
	
	/// <summary>
	/// Corners of the movement rectangle, set in Init: the bottom-left is fixed at (60,120) and the
	/// top-right comes from the manager.
	/// </summary>
	Vector3 MoveBotLeft;
	Vector3 MoveTopRight;
	
	Vector2 Velocity;
	
	/// <summary>
	/// NextActionTime is the random length of the current Idle or Walk, and ElapsedActionTime
	/// counts up to it in Tick; both are reset whenever Idle or Walk starts.
	/// </summary>
	float NextActionTime = 0.0f;
	float ElapsedActionTime = 0.0f;
	
	public GameObject Effect_Zzz;
	public GameObject Effect_ThinkBalloon;
	public GameObject Effect_Gem;
	
	/// <summary>
	/// Must run before Tick or any mouse event, since it caches the manager, transform and
	/// components they all use; with null data the inspector values are kept.
	/// </summary>
	public void Init(MiniDogManager NewMiniDogManager, MiniDog TargetData, GameData.MiniDogAbilityData TargetAbilityData)
	{
		MyMiniDogManager = NewMiniDogManager;
		
		MyTrans = transform;
		
		if(TargetData != null)
		{
			AnimIdle = TargetData.AnimIdle;
			AnimBab = TargetData.AnimBab;
			AnimHeart = TargetData.AnimHeart;
			AnimMove = TargetData.AnimMove;
			AnimWalk = TargetData.AnimWalk;
			AnimYawn = TargetData.AnimYawn;
			AnimSleep = TargetData.AnimSleep;
		}
		
		if(TargetAbilityData != null)
		{
			DogID = TargetAbilityData.ID;
		}
		
		
		
		// Components are looked up only when unset, so calling Init again reuses them.
		if(AnimatorComponent == null)
		{
			AnimatorComponent = GetComponent<tk2dSpriteAnimator>();
		}
		
		if(SpriteComponent == null)
		{
			SpriteComponent = GetComponent<tk2dSprite>();
		}
		
		if(MyShade == null) 
		{
			MyShade = GetComponent<Effect_Shade>();
		}
		
		if(MyShade != null)
		{
			MyShade.Init();
			MyShadeSprite = MyShade.ShadeSprite;
		}
		
		MoveBotLeft = new Vector3(60, 120);
		MoveTopRight = MyMiniDogManager.MiniDogBoundPos;
		
		// With a bound of (600,500) the dog starts with x in 60..600 and y in 120..500, and z is 0
		// through the Vector2.
		Vector3 NewPos = new Vector2(UnityEngine.Random.Range(MoveBotLeft.x, MoveTopRight.x), UnityEngine.Random.Range(MoveBotLeft.y, MoveTopRight.y));
		MyTrans.position = NewPos;
			
		// Idle must come first because CheckSleep only acts in the Idle state.
		Idle(null, null);
		
		if(UnityEngine.Random.Range(0.0f, 1.0f) > 0.5)
		{
			SpriteComponent.FlipX = false;
		}
		else
		{
			SpriteComponent.FlipX = true;
		}
		
		CheckSleep();
	}
	
	//v Idle
	void Idle(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		CurrState = MiniDogState.MiniDogState_Idle;
		NextActionTime = UnityEngine.Random.Range(2.0f, 4.0f);
		ElapsedActionTime = 0.0f;
		
		AnimatorComponent.Play(AnimIdle);
		AnimatorComponent.AnimationCompleted = null;
	}
	
	//v Eat
	public void Eat()
	{
		CurrState = MiniDogState.MiniDogState_Bab;
		AnimatorComponent.AnimationCompleted = null;
		AnimatorComponent.Stop();
		AnimatorComponent.Play(AnimBab);
		// When the eating clip completes, Idle runs.
		AnimatorComponent.AnimationCompleted = Idle;
		
		GameObject NewEffObj = MyMiniDogManager.MyMainScene.PlayEffect(15, MyTrans.position, Vector3.zero, null, 0.5f);
		if(NewEffObj != null)
		{
			tk2dSprite NewEffSprite = NewEffObj.GetComponent<tk2dSprite>();
			if(NewEffSprite != null)
			{
				NewEffSprite.FlipX = SpriteComponent.FlipX;
				NewEffSprite.SortingOrder = SpriteComponent.SortingOrder + 1;
			}				
		}
		
		PlayEatSound();
		// Sounds play at 0, 0.4, 0.8 and 1.2 seconds; cancelling first drops pending calls from an
		// earlier Eat so rapid feeding does not stack them.
		CancelInvoke("PlayEatSound");
		Invoke("PlayEatSound", 0.4f);
		Invoke("PlayEatSound", 0.8f);
		Invoke("PlayEatSound", 1.2f);
	}
	
	public void PlayEatSound()
	{
		MyMiniDogManager.MyMainScene.PlaySfx(38, 0.0f, 0.0f, 2.0f);
	}
	
	public void PlayLevelUp()
	{
		MyMiniDogManager.MyMainScene.PlaySfx(41, 0.0f, 0.0f);
		
		Vector3 NewEffectPos = MyTrans.position;
		NewEffectPos.y += 50;
		MyMiniDogManager.MyMainScene.PlayEffect(14, NewEffectPos);
		
		MyMiniDogManager.LevelUp.SetActive(true);
		
		TweenPosition NewTweenPos = MyMiniDogManager.LevelUp.GetComponent<TweenPosition>();
		if(NewTweenPos != null)
		{
			// The tween works relative to ButtonWindow: with the dog at (200,300) and the window
			// at (0,100), the label rises from (200,250) to (200,280).
			NewEffectPos -= MyMiniDogManager.MyMainScene.ButtonWindow.transform.position;
			NewTweenPos.from = NewEffectPos;
			NewEffectPos.y += 30.0f;
			NewTweenPos.to = NewEffectPos;
			NewTweenPos.ResetToBeginning();
			NewTweenPos.PlayForward();
		}
		
		TweenAlpha NewTweenAlpha = MyMiniDogManager.LevelUp.GetComponent<TweenAlpha>();
		if(NewTweenAlpha != null)
		{
			NewTweenAlpha.ResetToBeginning();
			NewTweenAlpha.PlayForward();
		}
		
		// Cancelling first means a repeat level-up gets a full second before hiding.
		CancelInvoke("HideLevelUp");
		Invoke("HideLevelUp", 1);
	}
	
	void HideLevelUp()
	{
		MyMiniDogManager.LevelUp.SetActive(false);
	}
	
	//v Touch
	public void Touch()
	{
		CurrState = MiniDogState.MiniDogState_Heart;
		AnimatorComponent.Play(AnimHeart);
		AnimatorComponent.AnimationCompleted = Idle;
		
		// With no UI window open, the first tap selects this dog and a further tap refreshes its
		// info.
		if(!MyMiniDogManager.MyMainScene.IsUIWindowActivated())
		{
			if(MyMiniDogManager.CurrentSelectMiniDogID != DogID)
			{
				MyMiniDogManager.SelectDog(DogID);
			}
			else
			{
				MyMiniDogManager.UpdateMiniDogInfo();
			}
		}
	}
	
	//v 순서 설정
	public void SetOrder(int NewOrderInLayer)
	{
        SpriteComponent.SortingOrder = NewOrderInLayer;
	}
	
	/// <summary>
	/// Picks a random direction and flips any component pointing out past an edge: at x=80,
	/// (-0.3,0.2) becomes (0.3,0.2) and, normalized times 160, about (133,89).
	/// </summary>
	void CalcWalkVelocity()
	{
		Velocity = UnityEngine.Random.insideUnitCircle;
		
		if(MyTrans.position.x <= 100.0f)
		{
			if(Velocity.x < 0)
			{
				Velocity.x *= -1.0f;
			}
		}
		else if(MyTrans.position.x >= MyMiniDogManager.MiniDogBoundPos.x)
		{
			if(Velocity.x > 0)
			{
				Velocity.x *= -1.0f;
			}
		}
		
		if(MyTrans.position.y >= MyMiniDogManager.MiniDogBoundPos.y)
		{
			if(Velocity.y > 0)
			{
				Velocity.y *= -1.0f;
			}
		}
		else if(MyTrans.position.y <= MoveBotLeft.y)
		{
			if(Velocity.y < 0)
			{
				Velocity.y *= -1.0f;
			}
		}
		
		Velocity.Normalize();
		Velocity *= Speed;
		
		// The sprite faces right unflipped; a zero x, including a zero vector after Normalize,
		// faces left.
		if(Velocity.x > 0)
		{
			SpriteComponent.FlipX = false;
		}
		else
		{
			SpriteComponent.FlipX = true;
		}
	}
	
	//v 걷기
	void Walk()
	{
		CurrState = MiniDogState.MiniDogState_Walk;
		NextActionTime = UnityEngine.Random.Range(1.0f, 2.0f);
		ElapsedActionTime = 0.0f;
		
		CalcWalkVelocity();
		
		AnimatorComponent.Play(AnimWalk);
		AnimatorComponent.AnimationCompleted = null;
	}
	
	//v 드래그
	public void Drag()
	{
		CurrState = MiniDogState.MiniDogState_Drag;
		
		AnimatorComponent.Play(AnimMove);
		AnimatorComponent.AnimationCompleted = Idle;
	}
	//v 드래그
	public void StopDrag()
	{
		Idle(null, null);
	}
	
	//v 하품
	void Yawn()
	{
		CurrState = MiniDogState.MiniDogState_Yawn;
		AnimatorComponent.Play(AnimYawn);
		AnimatorComponent.AnimationCompleted = Idle;
	}


	//v 잠자기
	void Sleep()
	{
		CurrState = MiniDogState.MiniDogState_Sleep;
		AnimatorComponent.Play(AnimSleep);
		AnimatorComponent.AnimationCompleted = null;
		
		// These stay visible until StopSleep gets a positive gem grant.
		Effect_Zzz.SetActive(true);
		Effect_Gem.SetActive(true);
		Effect_ThinkBalloon.SetActive(true);
	}
	
	void StopSleep()
	{
		// Gem tier: below the basic max level uses tier 0, from basic up to full max uses tier 1,
		// and at or above full max uses tier 2.
		int GemCount = GameData.PLZ_DO_NOT_EDIT_FREEGEM_MINIDOG_0;
		
		GameData.MiniDogAbilityData MyDogData = MiniDogManager.GetMiniDogData(DogID, MyMiniDogManager.MyMainScene.MyGameData);
		
		int CurrentLevel = MiniDogManager.GetMiniDogLevel(DogID);
		
		int BasicMaxLevel = MiniDogManager.GetMiniDogDataBasicMaxLevel(MyDogData.Grade);
		int FullMaxLevel = MiniDogManager.GetMiniDogDataFullMaxLevel(MyDogData.Grade);
		
		if(CurrentLevel >= FullMaxLevel)
		{
			GemCount = GameData.PLZ_DO_NOT_EDIT_FREEGEM_MINIDOG_2;
		}
		else if(CurrentLevel >= BasicMaxLevel)
		{
			GemCount = GameData.PLZ_DO_NOT_EDIT_FREEGEM_MINIDOG_1;
		}
		
		// The reward key is per dog ID. Only a positive grant hides the effects and schedules
		// Idle; otherwise OnMouseDown still moves the state on through Touch and Yawn.
		if(GPManager.GiveFreeGem("FreeGem_MiniDog_" + DogID.ToString(), GemCount) > 0)
		{
			MyMiniDogManager.MyMainScene.PlayGemEffect(Effect_Gem.transform.position, MyMiniDogManager.MyMainScene.GemIcon.transform.position, GemCount);
			Invoke("StopSleepComplete", 0.3f);
			
			Effect_Zzz.SetActive(false);
			Effect_Gem.SetActive(false);
			Effect_ThinkBalloon.SetActive(false);
		}
	}
	void StopSleepComplete()
	{
		Idle (null, null);
	}
	
	void CheckSleep()
	{
		// This is called only from Init here, so a dog can fall asleep only at setup.
		if(CurrState == MiniDogState.MiniDogState_Idle)
		{
			if(GPManager.CheckFreeDate("FreeGem_MiniDog_" + DogID.ToString()) == true)
			{
				Sleep();
			}
		}
	}
	
	void MovePoint(Vector2 newPos)
	{		
		float BoundLeft = MoveBotLeft.x;
		float BoundRight = MoveTopRight.x;
		
		float BoundBot = MoveBotLeft.y;
		float BoundTop = MoveTopRight.y;

		Vector2 OriginalPos = newPos;
		
		newPos.y = Mathf.Clamp(newPos.y, BoundBot, BoundTop);
		
		// Above y=300 the left bound moves right toward the top: with top 500, y=450 adds
		// (1-0.5)*80=40, so left becomes 100, and y=500 adds 80.
		if(newPos.y > 300.0f)
		{
			BoundLeft += (1.0f - ((BoundTop - newPos.y) * 0.01f)) * 80;
		}
		
		    newPos.x = Mathf.Clamp(newPos.x,  BoundLeft, BoundRight);
			
		
		MyTrans.position = newPos;
		
		// A walking dog whose unclamped target left the adjusted bounds stops in Idle; a dragged
		// dog is only clamped.
		if(CurrState == MiniDogState.MiniDogState_Walk)
		{
			if(OriginalPos.x > BoundRight || OriginalPos.x < BoundLeft || OriginalPos.y > BoundTop || OriginalPos.y < BoundBot)
			{
				Idle(null, null);
			}
		}
		
	}

	
	public void Tick()
	{
		ElapsedActionTime += Time.deltaTime;
		
		switch(CurrState)
		{
		case MiniDogState.MiniDogState_Idle:
			if(ElapsedActionTime > NextActionTime)
			{
				// About one idle period in three ends in a yawn and the rest in a walk.
				if(UnityEngine.Random.Range(0.0f, 1.0f) < 0.33f)
				{
					Yawn();
				}
				else
				{
					Walk();	
				}
			}
			break;
		case MiniDogState.MiniDogState_Walk:
			Vector2 NewPos = MyTrans.position;
			NewPos += Velocity * Time.deltaTime;
			MovePoint(NewPos);
			
			if(ElapsedActionTime > NextActionTime)
			{
				Idle(null, null);
			}
			break;
		}
		
		// Lower dogs draw in front: y=120 gives order 380 and y=400 gives 100.
		SpriteComponent.SortingOrder = 500 - (int)MyTrans.position.y;
		
		if(DogID == MyMiniDogManager.CurrentSelectMiniDogID)
		{			
			// The selection circle follows the selected dog's shade position and scale, which
			// needs MyShade to be set.
			MyMiniDogManager.SelectCircleTransform.position = MyShade.MyTrans.position;
			MyMiniDogManager.SelectCircleSprite.scale = MyShadeSprite.scale;
		}
	}
	
	void OnMouseDown()
	{
		if(!MyMiniDogManager.MyMainScene.IsUIWindowActivated())
		{
			if(CurrState == MiniDogState.MiniDogState_Idle ||
				CurrState == MiniDogState.MiniDogState_Heart ||
				CurrState == MiniDogState.MiniDogState_Walk ||
				CurrState == MiniDogState.MiniDogState_Yawn)
			{
				MyMiniDogManager.MyMainScene.PlaySfx(3, 0, 0, 2.0f, 0.5f);
				Touch();
				// Records where the press began and resets hold time, so OnMouseDrag can measure
				// against them.
				DragOrigin = MyTrans.position;
				DragStartTime = 0.0f;
				DragDeltaOrigin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			}
			else if(CurrState == MiniDogState.MiniDogState_Sleep)
			{
				// Touch selects and sets Heart, then Yawn replaces that clip, so the yawn plays
				// and then returns to Idle.
				MyMiniDogManager.MyMainScene.PlaySfx(3, 0, 0, 2.0f, 0.5f);
				StopSleep();
				Touch();
				Yawn();
			}
		}
	}
	
	void OnMouseDrag()
	{
		if(CurrState != MiniDogState.MiniDogState_Drag)
		{
			if(!UICamera.isOverUI)
			{
				if(CurrState == MiniDogState.MiniDogState_Idle ||
				CurrState == MiniDogState.MiniDogState_Heart ||
				CurrState == MiniDogState.MiniDogState_Walk ||
				CurrState == MiniDogState.MiniDogState_Yawn)
				{
					// Drag starts once the pointer is more than 40 world units from the press
					// point, or once more than one second of hold time has built up since the
					// press.
					if(DragStartTime > 1.0f || (Camera.main.ScreenToWorldPoint(Input.mousePosition) - DragDeltaOrigin).magnitude > 40)
					{
						Drag();
					}
					else
					{
						DragStartTime += Time.deltaTime;
					}
				}
			}
		}
		else
		{
			// While dragging, the dog follows the pointer's world position and MovePoint clamps
			// it.
			MovePoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
		}
	}
	
	void OnMouseUp()
	{
		// A short tap never reaches Drag, so its heart clip ends through the completion callback
		// instead.
		if(CurrState == MiniDogState.MiniDogState_Drag)
		{
			DragStartTime = 0.0f;
			Idle(null, null);
		}
	}
}
