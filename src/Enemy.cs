/*
 * Drives one enemy from spawn to removal. PreInit must run first, since it creates the gauge UI
 * that Init later reads. Init copies display data from a template object, resets the state flags,
 * and shows the enemy and its gauge. Update counts SpawnedTime until AttackTime and then charges
 * the enemy toward the dog. Heal applies damage or healing; at zero HP it switches gravity on so
 * the body falls. Update snaps the fallen body to DeadPosY and calls Die, and once DestroyEnemy
 * has also been called it fades the sprite and asks the game to remove the enemy.
 */
using System;
using UnityEngine;

public class Enemy : MonoBehaviour
{
	public int id;
	public int HPMax;
	public int HP;
	public float AttackTime;
	public int RewardGold;
	
	public string AnimIdle;
	public string AnimHit;
	public string AnimHeal;
	public string AnimAttack;
	public string AnimDie;
	GameObject	GaugeUI;
	GameScript MyGame;
	float SpawnedTime;
	bool bDestroyed;
	bool bDieLanded;
	public bool bCleared;
	bool bAttack;
	int	DeadPosY;
	public float SizeY;
	public bool bDieCamShake;
	Transform	MyTrans;
	Gauge		GaugeComponent;
	Transform	GaugeTrans;
	tk2dBaseSprite 			SpriteComponent;
	tk2dSpriteAnimator 		AnimatorComponent;
	Rigidbody2D				RigidBody2DComponent;
	GameObject				PreviousDamageText;
	Effect_Shade			MyShade;
	
	/// <summary>
	/// Adds one gauge instance under the game's UI panel and keeps it hidden until Init sizes,
	/// places and shows it.
	/// </summary>
	public void PreInit( GameScript NewGame )
	{
		MyGame = NewGame;

		GaugeUI = NGUITools.AddChild( MyGame.UIPanel, MyGame.EnemyGaugeUI );
		
		GaugeUI.SetActive( false );
	}
	
	public Transform GetTrans()
	{
		if( MyTrans == null )
			MyTrans = transform;
		if( MyTrans == null )
			return transform;
		return MyTrans;
	}
	
	/// <summary>
	/// Takes the id, animation names, camera-shake flag, sort order, scale and animation library
	/// from TargetGo's template, and starts HP at NewHPMax.
	/// </summary>
	public void Init( GameScript NewGame, Vector2 Pos, GameObject TargetGo, int NewHPMax, float NewAttackTime, int NewRewardGold )
	{
		MyGame = NewGame;
		MyTrans = transform;
		
		Enemy	TargetEnemy = TargetGo.GetComponent<Enemy>();
		id = TargetEnemy.id;
		HPMax = NewHPMax;
		HP = HPMax;
		// These are lower bounds: an attack time of 3 becomes 5 seconds and a reward of 10 becomes
		// 25 gold.
		AttackTime = Mathf.Max( NewAttackTime, 5.0f );
		RewardGold = Mathf.Max( NewRewardGold, 25 );
		
		AnimIdle = TargetEnemy.AnimIdle;
		AnimHit = TargetEnemy.AnimHit;
		AnimHeal = TargetEnemy.AnimHeal;
		AnimAttack = TargetEnemy.AnimAttack;
		AnimDie = TargetEnemy.AnimDie;
		bDieCamShake = TargetEnemy.bDieCamShake;
		SpawnedTime = 0.0F;
		bDestroyed = false;
		bDieLanded = false;
		bCleared = false;
		bAttack = false;
		PreviousDamageText  = null;
		Debug.Log( "HP" + HPMax + " Gold" + RewardGold + " Time" + AttackTime );
		// Components are looked up only when still null, so a reused object keeps the references
		// it cached earlier.
		if( RigidBody2DComponent == null )
			RigidBody2DComponent = GetComponent<Rigidbody2D>();
		
		if( SpriteComponent == null )
			SpriteComponent = GetComponent<tk2dBaseSprite>();
		if( AnimatorComponent == null )
			AnimatorComponent = GetComponent<tk2dSpriteAnimator>();
		if( GaugeComponent == null )
			GaugeComponent = GaugeUI.GetComponent<Gauge>();
		if( MyShade == null )
			MyShade = GetComponent<Effect_Shade>();
		
		if( GaugeTrans == null )
			GaugeTrans = GaugeUI.transform;
			
		MyTrans.position = Pos;
		
		
		
		tk2dSprite	TargetSpriteComponent = TargetGo.GetComponent<tk2dSprite>();
		SpriteComponent.SortingOrder = TargetSpriteComponent.SortingOrder;
		SpriteComponent.scale = TargetSpriteComponent.scale;
		
		tk2dSpriteAnimator	NewAnimComponent = TargetGo.GetComponent<tk2dSpriteAnimator>();
		if( NewAnimComponent != null )
		{
			AnimatorComponent.Stop();
			AnimatorComponent.Library = NewAnimComponent.Library;
			
			// Plays the die clip only long enough to measure its bounds, then switches to idle.
			// For example, height 200 and center y 20 give DeadPosY = 130 + 60 - 20 = 170,
			// truncated to an int.
			AnimatorComponent.Play(TargetEnemy.AnimDie);
			Bounds DieBounds = SpriteComponent.GetBounds();
			DeadPosY = (int)(130.0f + DieBounds.size.y*0.3f - DieBounds.center.y);
			AnimatorComponent.Play(TargetEnemy.AnimIdle);
		}
		
		// Restores full alpha because the fade in Update leaves a previous enemy's sprite at zero
		// alpha.
		Color	OldColor = SpriteComponent.color;
		OldColor.a = 1.0f;
		SpriteComponent.color = OldColor;
		
		Bounds TempBounds = SpriteComponent.GetBounds();
		// Also scales the spawn effect, the die effect, the gauge width and the gauge's height
		// above the enemy.
		SizeY = TempBounds.size.y - TempBounds.center.y;
		
		MyGame.PlayEffect(4, Pos, Vector3.zero, null, (SizeY*0.003f), UnityEngine.Random.Range(0,359));
		
		if( MyShade != null )
			MyShade.Init();
		
		gameObject.SetActive(true);
		
		Vector3	GaugePos = MyTrans.position;
		
		// Puts the gauge 0.4 × SizeY above the enemy, capped at y 600. For example, y 300 and
		// SizeY 250 give 400.
		GaugePos.y = Mathf.Min( 600.0f, MyTrans.position.y + SizeY*0.4f  );
		GaugeTrans.position = GaugePos;
		if( GaugeComponent != null )
		{
			// SizeY 250 gives a scale of 2.5, which Gauge.SetWidth turns into bars 145 wide.
			GaugeComponent.SetWidth( SizeY * 0.01f );

			// The sequence ends with both bars full: full health and a full countdown.
			GaugeComponent.SetRed( 0 );
			GaugeComponent.SetWhite( 0 );
			
			GaugeComponent.SetRed( 1 );
			GaugeComponent.SetWhite( 1 );

			
			GaugeUI.SetActive(true);
		}
		
		MyGame.PlaySfx( (int)eSfx.Enemy_Spwan, 0, 0, 1, 1 );		
	}

	/// <summary>
	/// True only while the enemy is charging, alive, not landed and not destroyed, and its x is
	/// less than 200 past the dog's x, which includes being behind it.
	/// </summary>
	public bool CanSmashDirectly()
	{
		if( bDestroyed || bCleared || bDieLanded || bAttack == false || HP <= 0 )
			return false;
		if( MyGame == null )
			return false;
		
		if( MyTrans.position.x - MyGame.DogPos.x < 200f )
			return true;
		
		return false;
	}
	
	/// <summary>
	/// A negative Amount is damage and anything else heals. HP is clamped to 0..HPMax, so HP 30 hit
	/// for -50 ends at 0.
	/// </summary>
	public void Heal( int Amount, int Causer, bool bCritical )
	{
		HP = Mathf.Clamp( HP + Amount, 0, HPMax );
		if( Amount < 0 )
		{
			MyGame.PlaySfx( (int)eSfx.Enemy_Hurt,0, 0 , 1.5f , 0.5f );
			if( HP > 0 )
			{
				// A charging enemy keeps its attack animation. Otherwise the hit clip plays and
				// Idle runs once it completes.
				if( bAttack == false )
				{
					AnimatorComponent.Stop();
					AnimatorComponent.Play( AnimHit );
					AnimatorComponent.AnimationCompleted = Idle;				
				}
			}
			else
			{
				MyGame.PlaySfx( (int)eSfx.Clear_Get_Gold, 0, 0, 1, 0.5f );			
				// The coin count is the reward times the bonus rate, truncated. Random.Range's
				// upper bound is exclusive, so under 100 coins gives 2 or 3 effects. Any tutorial
				// phase other than -1 spawns no effects.
				int	NumCoin = (int)( RewardGold * MyGame.GetBonusRate() );
				int i = 0;
				int	NumEffect = 0;
				if( MyGame.TutorialPhase != -1 )
				{
					NumEffect = 0;
				}
				else if( NumCoin < 100 )
					NumEffect = UnityEngine.Random.Range(2,4);
				else if( NumCoin < 1000 )
					NumEffect = UnityEngine.Random.Range(3,5);
				else if( NumCoin < 2000 )
					NumEffect = UnityEngine.Random.Range(4,6);
				else if( NumCoin < 5000 )
					NumEffect = UnityEngine.Random.Range(5,7);
				else if( NumCoin < 10000 )
					NumEffect = UnityEngine.Random.Range(6,8);
				else if( NumCoin < 20000 )
					NumEffect = UnityEngine.Random.Range(7,9);
				else
					NumEffect = UnityEngine.Random.Range(8,10);
					
				for(i=0; i <NumEffect; i++ )
				{
					MyGame.PlayEffect( (int)eEffect.Coin_Big, MyTrans.position, MyGame.CoinEffectDest , MyGame.PlayCoinWindow, 1.0f, NumCoin );
				}
				AnimatorComponent.Stop();
				AnimatorComponent.Play( AnimHit );		
				// Clearing the callback keeps the dying enemy from returning to idle after the hit
				// clip.
				AnimatorComponent.AnimationCompleted = null;
			}
			// The red text's return value is not stored, so PreviousDamageText stays the last
			// white or green text.
			if( bCritical )
				MyGame.SpawnDamageText( (int)eNumberText.Red, -Amount, MyTrans.position + new Vector3( 0.0f, 80 ) , PreviousDamageText );
			else
				PreviousDamageText = MyGame.SpawnDamageText( (int)eNumberText.White, -Amount, MyTrans.position + new Vector3( 0.0f, 80 ) , PreviousDamageText );
		}
		else
		{
			if( bAttack == false )
			{
				MyGame.PlaySfx( (int)eSfx.Enemy_Healed, 0, 0, 1, 0.5f );
				AnimatorComponent.Play( AnimHeal );
				AnimatorComponent.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
				AnimatorComponent.AnimationCompleted = Idle;
			}
			PreviousDamageText = MyGame.SpawnDamageText( (int)eNumberText.Green, Amount, MyTrans.position + new Vector3( 0.0f, 80 ) , PreviousDamageText );
		}
		
		
		// Zero HP pays RewardGold, hides the gauge and turns on gravity. Update then catches the
		// landing. Otherwise the red bar shows the HP ratio, for example 30/120 = 0.25.
		if( HP == 0 )
		{
			MyGame.GiveCoin(RewardGold);
			GaugeUI.SetActive( false );
			
			RigidBody2DComponent.gravityScale = 4.0f;
		}
		else
		{
			if( GaugeComponent != null )
				GaugeComponent.SetRed( (float)HP / (float)HPMax );
		}
	}
		
	/// <summary>
	/// Callback for AnimationCompleted. It clears itself so it fires only once.
	/// </summary>
	void Idle( tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip )
	{
		AnimatorComponent.Play( AnimIdle );
		AnimatorComponent.AnimationCompleted = null;
	}
	
	void Update()
	{
		if( bCleared )
			return;
		// Alpha drops by 0.015 each frame, so a full sprite takes about 67 frames to fade. After
		// that, bCleared stops all further updates.
		if( bDestroyed && bDieLanded )
		{
			Color	OldColor = SpriteComponent.color;
			if( OldColor.a <= 0.0f )
			{
				bCleared = true;
				MyGame.RemoveEnemy( gameObject );
			}
			else
			{
				OldColor.a= Mathf.Max( 0.0f, OldColor.a - 0.015f );
				SpriteComponent.color = OldColor;
			}
		}
		else
		{
			SpawnedTime += Time.deltaTime;
			
			if( GaugeUI != null && GaugeUI.activeInHierarchy && GaugeComponent != null )
			{
				// The white bar drains as time passes. With AttackTime 10, it reads 0.6 after 4
				// seconds.
				GaugeComponent.SetWhite( Mathf.Max( 0.0f, 1 - (SpawnedTime / AttackTime )) );
			}
			
			// Gravity is set above zero only in Heal when HP reaches 0. Landing snaps the body to
			// DeadPosY and zeroes gravity, so Die runs once and later frames take the else branch
			// with bDieLanded set.
			if( RigidBody2DComponent.gravityScale > 0.0f )
			{
				Vector3 CurrPos = MyTrans.position;
				
				if( CurrPos.y <= DeadPosY )
				{
					CurrPos.y = DeadPosY;
					MyTrans.position = CurrPos;
					
					RigidBody2DComponent.gravityScale = 0.0f;
					RigidBody2DComponent.velocity *= 0.0f;
					
					Die();
				}
			}
			else
			{
				// On game over, a living enemy stops, loops its heal clip and sets bCleared, which
				// ends its Update.
				if( MyGame.GetCurrentGameState() == GameScript.GameState.GameState_GameOver && HP > 0 )
				{
					RigidBody2DComponent.velocity = Vector2.zero;
					AnimatorComponent.Play( AnimHeal );
					AnimatorComponent.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop;
					
					bCleared = true;
					GaugeUI.SetActive( false );
				}
				else if( bAttack == false && bDestroyed == false && bDieLanded == false && SpawnedTime >= AttackTime )
				{
					Attack();
				}
				else if( bAttack == true && bDestroyed == false && bDieLanded == false )
				{
					//Move Gauge.
					GaugeTrans.position = MyTrans.position + new Vector3( 0, 50 );
					// A charging enemy that gets past the dog's x deals 999 damage through the
					// game, then removes itself.
					if( MyGame.DogPos.x > MyTrans.position.x )
					{
						MyGame.PlaySfx( (int)eSfx.Enemy_Hurt,0, 0 , 1,  1 );
						MyGame.Heal( -999, 999 );
						GaugeUI.SetActive(false);
						MyGame.RemoveEnemy( gameObject );
						MyGame.PlayDyingByGhost();						
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets a constant speed of 400 units per second along the normalized direction to the dog.
	/// Rigidbody physics then carries the enemy.
	/// </summary>
	void Attack()
	{
		bAttack = true;

		Vector2 NewVel = MyGame.MyDogTrans.position - MyTrans.position;
		NewVel.Normalize();

		RigidBody2DComponent.velocity = NewVel * 400 ;
		AnimatorComponent.Play( AnimAttack );
		AnimatorComponent.AnimationCompleted = null;
		MyGame.PlaySfx( (int)eSfx.Enemy_Attack, 0, 0, 1, 1 );
	}
	
	void Die()
	{
		MyGame.PlaySfx( (int)eSfx.Enemy_Died, 0, 0, 1, 0.5f );
		AnimatorComponent.Play( AnimDie );
		bDieLanded = true;

		Vector3	NewPos = MyTrans.position;
		
		// The death effect is placed below center: 0.28 × SizeY for id 80 and up, 0.3 × SizeY
		// otherwise. With SizeY 250, that is 70 versus 75 down, at scale 1.0.
		if( id >= 80 )
			NewPos.Set( NewPos.x, NewPos.y - SizeY*0.28f, NewPos.z );
		else
			NewPos.Set( NewPos.x, NewPos.y - SizeY*0.3f, NewPos.z );
			
		MyGame.PlayEffect( (int)eEffect.Die_Larva, NewPos, Vector3.zero, null, (SizeY*0.004f), 0 );
		if( bDieCamShake )
			MyGame.StartShake( 0.15f, 0.5f, null );
		
		if( MyShade != null )
			MyShade.Hide();
	}
	
	/// <summary>
	/// The fade in Update starts only when this flag and bDieLanded are both set.
	/// </summary>
	public void DestroyEnemy()
	{
		bDestroyed = true;
	}
}
