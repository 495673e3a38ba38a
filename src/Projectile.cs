/*
 * Drives one thrown projectile. Init resets it and copies an id and sprite from a template object.
 * The game queries CanSmash and CanEat, and Smash grades timing against the dog's x position.
 * Update removes the projectile, asks for a slow-down, or applies its effect to the first enemy it
 * touches. Ids of 200 and above take the smash path with negative amounts, and lower ids get a
 * positive range. Update does nothing until Init has set MyGame.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public int      id = 0;

    public bool     bSmash;
    public bool     bExploded;
    public bool     bUse;
    public bool     bHelped;
    public int      Judgement;

    private GameScript      MyGame;
    private Transform       MyTrans;
    private tk2dSprite      MyTk2dSprite;
    public  Rigidbody2D     MyRigidbody2D;
    private tk2dSpriteAnimator  MyTk2dSpriteAnimator;

    private Effect_Shade    MyShade;

    public  Vector2         TestVelo;
    public  float           TestCalcGravityZ;

    //--------------------------------------------------------------------
    // Functions
    //--------------------------------------------------------------------
    public void Init( GameScript NewGame, Vector3 SpawnPos, Vector2 NewVelocity, GameObject TargetGo )
    {
        // Init can run again on the same object. Components are fetched only on the first call,
        // while flags, position, id, color, gravity and velocity are reset on every call. TargetGo
        // must carry Projectile and tk2dSprite components, which supply the id and sprite.
        if( MyTk2dSprite == null )              MyTk2dSprite = GetComponent<tk2dSprite>();
        if( MyRigidbody2D == null )             MyRigidbody2D= GetComponent<Rigidbody2D>();
        if( MyTk2dSpriteAnimator == null )      MyTk2dSpriteAnimator = GetComponent<tk2dSpriteAnimator>();
        if( MyShade == null )                   MyShade = GetComponent<Effect_Shade>();

        MyGame = NewGame;

        Judgement = 0;
        bSmash    = false;
        bExploded = false;
        bUse      = true;
        bHelped   = false;

        MyTrans = transform;
        MyTrans.position = SpawnPos;

        id = TargetGo.GetComponent<Projectile>().id;
        if( MyGame != null ){
            int Level = MyGame.GetLevel();
            // Below level 10, ids of 200 and above are tinted red, fading toward white as the
            // level rises: level 5 gives (1, 0.5, 0.5) and level 0 gives pure red.
            if( Level < 10 &&  ( id >= 200 )  ) {
                MyTk2dSprite.color = new Color(1,Level*0.1f,Level*0.1f);        // Red
            }
            else {
                MyTk2dSprite.color = Color.white;
            }
        }
        // Above level 80, gravity and vertical launch speed are both multiplied by 4, so a
        // vertical speed of 100 becomes 400.
        if( MyGame != null && MyGame.GetLevel() > 80 ) {
            MyRigidbody2D.gravityScale = 4;
            NewVelocity.y *= 4;
        }
        else {
            MyRigidbody2D.gravityScale = 1;
        }

        tk2dSpriteAnimator PrefabAnimator = TargetGo.GetComponent<tk2dSpriteAnimator>();
        if( PrefabAnimator != null ) {
            MyTk2dSpriteAnimator.Stop();
            MyTk2dSpriteAnimator.playAutomatically = false;
            MyTk2dSprite.SetSprite( TargetGo.GetComponent<tk2dSprite>().spriteId );
            MyTk2dSpriteAnimator.Play(PrefabAnimator.DefaultClip);
        }
        else {
            MyTk2dSpriteAnimator.Stop();
            MyTk2dSpriteAnimator.playAutomatically = false;
            MyTk2dSprite.SetSprite( TargetGo.GetComponent<tk2dSprite>().spriteId );
        }
        
        gameObject.SetActive(true);
        MyRigidbody2D.velocity = NewVelocity;

        MyShade.Init();
    }

    public Vector3 GetPos()
    {
        // Returns Vector3.zero before Init has cached the transform.
        if( MyTrans != null )   return MyTrans.position;
        else                    return Vector3.zero;
    }

    public bool CanSmash()
    {
        if( bSmash || bExploded )   return false;
        if( MyTrans.position.x < 0 || MyTrans.position.y < (-30) ) {
            return false;
        }
        return true;
    }
    public bool CanEat(float DogXPos)
    {
        if( bSmash || bExploded )   return false;
        if( MyTrans.position.x < 0 || MyTrans.position.y < (-30) ) {
            return false;
        }
        // Past the checks shared with CanSmash, the projectile must also have reached or passed
        // the given x.
        if( MyTrans.position.x <= DogXPos )   return true;
        return false;
    }

    public void Smash()
    {
        bSmash = true;

        float projX = MyTrans.position.x;
        float dogX  = MyGame.DogPos.x;
        // For example, a total ability of 200 gives a perfectBonus of 0.2 and a perfect window of
        // 15 * 1.2 = 18. So projX < dogX + 18 is grade 3, below dogX + 100 is grade 2, below dogX
        // + 150 is grade 1, and anything else is 0. A time scale of exactly 0.01 also forces grade
        // 3.
        float perfectBonus = MiniDogManager.GetTotalMiniDogAbility( 3, MyGame.MyGameData ) * 0.001f;
        if( projX < dogX + (15f * (perfectBonus + 1)) || Time.timeScale == 0.01f) {        // Perfect
            Judgement = 3;
        }
        else if( projX < dogX + 100 ) {
            Judgement = 2;
        }
        else if( projX < dogX +150 ) {
            Judgement = 1;
        }
        else {
            Judgement = 0;
        }
    }
    public void HitWall()
    {
        Rigidbody2D Body2d = GetComponent<Rigidbody2D>();
        Vector2 v = Body2d.velocity;
        // Reverses both components and keeps 80%, so (100, 50) becomes (-80, -40); gravity
        // quadruples on each hit.
        v.x = -v.x;
        v.y = -v.y;
        v *= 0.8f;
        Body2d.velocity = v;
        Body2d.gravityScale *= 4;
    }

    void Update()
    {
        if( MyGame == null )    return;

        Vector3 Pos = MyTrans.position;
        MyTrans.position = Pos;
        // Calcurate area
        if( Pos.y < -30 ) {                                                             // Out of Screen
            MyGame.RemoveProj( gameObject );
            return;
        }

        if( MyGame != null && MyGame.StoryPhase != 0 ) {
            MyGame.RemoveProj( gameObject );
            return;
        }

        if( MyGame.GetCurrentGameState() == GameScript.GameState.GameState_GameOver ) {
            return;
        }

        // bHelped limits the slow-down request to one per projectile, made when an id of 200 or
        // more comes within 15 units of the dog's x.
        if( !bHelped && !bSmash && !bExploded ) {              // bHelpingTime == false, Projectile can help time slow
            if( id >= 200 && Pos.x < MyGame.DogPos.x + 15 ) {     // Smash timing
                bHelped = true;
                MyGame.HelpingSlow();
            }       
        }
        

        // Apply Damages
        if( bSmash && !bExploded ) {
            // Only smashed projectiles that have not yet exploded hit anything. The loop takes the
            // first living enemy within 50 horizontally and 120 vertically, and the break means
            // one projectile affects at most one enemy.
            for( int k = 0; k < MyGame.EnemyDataList.Count; k++ ) {
                Enemy enemy = MyGame.EnemyDataList[k];
                if( enemy != null && enemy.HP > 0 ) {
                    Vector3 EnemyPos = MyGame.EnemyDataList[k].GetTrans().position;
                    if( Mathf.Abs(EnemyPos.x - Pos.x) < 50 && 
                        Mathf.Abs(EnemyPos.y - Pos.y) < 120
                     ) {                                   // Damage the enemies
                        // Setting this flag first keeps the hit block from running again for this
                        // projectile.
                        bExploded = true;
                        // Amounts are random multiples of DogPower truncated to int. With DogPower
                        // 100, grade 2 draws from -100 to -111, grade 1 from -90 to -111 and grade
                        // 0 from -80 to -101. Perfect draws from -180 - 100*bonus to -221 -
                        // 100*bonus, and ids below 200 draw from 80 to 101.
                        int DogPower = MiniDogManager.GetDogPower( MyGame.MyGameData );
                        if( id < 200 ) {
                            MyGame.PlayEffect( (int)EFFECT.effect_8_MissFire, Pos, Vector3.zero, null, enemy.SizeY * 0.003f,0 );
                            enemy.Heal ( (int)Random.Range(DogPower*0.8f, DogPower*1.01f), id, false );
                        }
                        else {
                            MyGame.PlayEffect( 1, Pos, Vector3.zero, null, 1,0 );
                            if( Judgement == 3 ) {     // PERFECT!!
                                float bonus = MiniDogManager.GetTotalMiniDogAbility( 4, MyGame.MyGameData ) * 0.001f;
                                enemy.Heal ( (int)Random.Range(DogPower*(-1.8f -bonus), DogPower*(-2.21f-bonus)), id, true );
                            }
                            else if( Judgement == 2 ) {
                                enemy.Heal ( (int)Random.Range(DogPower*-1   , DogPower*-1.11f), id, false );
                            }
                            else if( Judgement == 1 ) {
                                enemy.Heal ( (int)Random.Range(DogPower*-0.9f, DogPower*-1.11f), id, false );
                            }
                            else {
                                enemy.Heal ( (int)Random.Range(DogPower*-0.8f, DogPower*-1.01f), id,false );
                            }
                        }
                        if( GetComponent<Effect_Shade>() != null ) GetComponent<Effect_Shade>().Hide();
                        MyGame.RemoveProj( gameObject );
                        break;
                    }
                }
            }
        }        
    }
}
