/*
 * A tap launches a ball that grows toward the camera for one second, bounces under physics while
 * the dog plays its motion, and is then kicked up and out of view. OnMouseDown claims the dog's
 * PlayingMotionIdx and arms the rigidbody. FixedUpdate runs the timed phases 0, 1 and 2 while that
 * claim holds. Once the dog's motion is no longer this one, it parks the ball again (phase 3).
 * PlayBounce fires once for each fall-then-rise. Init decides visibility from a stored flag for
 * each dog type and, when the dog has changed, parks the ball.
 */
using UnityEngine;

public class MotionBall : Motion
{
    public GameObject Ball;
    public Vector3 InitPos;
    public Vector3 InitVelocity;

    private Rigidbody2D BallRigidBody2D;
    private tk2dBaseSprite BallSprite;
    private Effect_Shade BallShade;
    private Transform BallScaleTrans;
    private TweenScale BallTweenScale;
    private bool bNeedToBounce = false;

    /// <summary>
    /// bTest forces the object visible. Otherwise only the Lucky and Lack types read a flag, and
    /// other dog types keep their current active state. CheckGem runs on every call, but the reset
    /// below runs only when bChangedDog is true.
    /// </summary>
    public override void Init(int DogIdx, bool bChangedDog = false, bool bTest = false)
    {
        DogData = Dog.GetComponent<MainDog>();

        if (bTest)
        {
            gameObject.SetActive(true);
        }
        else
        {
            if (DogIdx == (int)GameData.DogType.Lucky)
            {
				gameObject.SetActive(SecurityPlayerPrefs.GetInt("dkfflaahtus12", 0) != 0);
            }
            else if(DogIdx == (int)GameData.DogType.Lack)
            {
                gameObject.SetActive(SecurityPlayerPrefs.GetInt("MotionAlramLack12", 0) != 0);
            }

        }

        CheckGem();
        if (bChangedDog == false) return;

        LandElapsedTime = 0f;
        Phase = 0;
        Ball.transform.position = InitPos;
        BallRigidBody2D = Ball.GetComponent<Rigidbody2D>();
        BallSprite = Ball.GetComponent<tk2dBaseSprite>();

        // Parked state: no gravity, no velocity, collider off, shade hidden and a small scale of
        // 30, so the ball sits still and does not collide.
        BallRigidBody2D.gravityScale = 0f;
        BallRigidBody2D.velocity = Vector2.zero;
        BallSprite.scale = Vector3.one * 30f;
        Ball.GetComponent<CircleCollider2D>().enabled = false;
        Ball.GetComponent<Effect_Shade>().Hide();
    }

    void OnMouseDown()
    {
        if (UICamera.isOverUI) return;
        if (Dog != null && Ball != null && DogData != null)
        {
            // Starts only when no motion is playing (-1) and no UI window is open. Writing
            // MotionIdx into PlayingMotionIdx is what makes FixedUpdate drive this ball.
            if (DogData.PlayingMotionIdx == -1 && DogData.IsUIWindowActivated() == false)
            {
                GiveGem();
                LandElapsedTime = 0f;
                Phase = 0;
                DogData.PlayingMotionIdx = MotionIdx;
                Ball.transform.position = InitPos;
                BallRigidBody2D = Ball.GetComponent<Rigidbody2D>();
                BallSprite = Ball.GetComponent<tk2dBaseSprite>();
                BallRigidBody2D.velocity = InitVelocity;
                BallRigidBody2D.gravityScale = 4f;
                BallSprite.scale = Vector3.one * 30f;
                Ball.GetComponent<CircleCollider2D>().enabled = true;
                BallShade = Ball.GetComponent<Effect_Shade>();
                BallShade.Init();
                // The shade effect's transform is kept because its localScale, which PlayBounce
                // tweens, is copied onto the ball sprite.
                BallScaleTrans = BallShade.ShadeEffect.transform;
                bNeedToBounce = false;
            }
        }
    }

    void FixedUpdate()
    {
        if (DogData != null && DogData.PlayingMotionIdx == MotionIdx)
        {
            LandElapsedTime += Time.deltaTime;

            // A downward velocity arms bNeedToBounce. The first later step with upward velocity
            // counts as a bounce off the collider, so each fall-and-rise plays PlayBounce exactly
            // once.
            if (bNeedToBounce)
            {
                if (BallRigidBody2D.velocity.y > 0f)
                {
                    PlayBounce();
                    bNeedToBounce = false;
                }
            }
            else
            {
                if (BallRigidBody2D.velocity.y < 0f)
                {
                    bNeedToBounce = true;
                }
                else
                {
                    // While the ball is not falling, the sprite follows the tweened shade scale
                    // times 200. In phase 0 this value is overwritten a few lines below.
                    BallSprite.scale = BallScaleTrans.localScale * 200f;
                }
            }

            if (Phase == 0)
            {
                // The ball grows and the shade rises as time passes. At 0.5 s the scale is
                // 0.5*170+30 = 115 and FixedY is 0.5*-120+250 = 190. At 1 s these reach 200 and
                // 130, which are the values fixed below.
                BallSprite.scale = Vector3.one * ((LandElapsedTime) * 170f + 30f);
                BallShade.FixedY = (LandElapsedTime) * -120f + 250f;
                BallShade.Init();
                if (LandElapsedTime > 1f)
                {
                    BallShade.FixedY = 130f;
                    BallSprite.scale = Vector3.one * 200f;
                    DogData.PlayMotion(MotionIdx, 4f);
                    Phase = 1;
                }
            }
            else if (Phase == 1)
            {
                if (LandElapsedTime > 3.5f)
                {
                    // After 3.5 s the kick waits until the ball is not falling, so it leaves on an
                    // upswing with velocity (600, 2000).
                    if (BallRigidBody2D.velocity.y >= 0f)
                    {
                        BallRigidBody2D.velocity = new Vector3(600f, 2000f, 0f);
                        Phase = 2;
                    }
                }
            }
        }
        else
        {
            // This runs only after the dog's motion has moved on from this one. The ball is
            // re-parked once it is above y 800, and phase 3 stops this reset from repeating.
            if (Phase == 2 && Ball.transform.position.y > 800f)
            {
                Ball.transform.position = InitPos;
                BallRigidBody2D.gravityScale = 0f;
                BallRigidBody2D.velocity = Vector2.zero;
                BallSprite.scale = Vector3.one * 30f;
                Ball.GetComponent<CircleCollider2D>().enabled = false;
                Ball.GetComponent<Effect_Shade>().Hide();
                Phase = 3;
            }
        }
    }

    private void PlayBounce()
    {
        // The tween is added once and reused on later bounces. It runs from squashed (1.5, 0.5) to
        // stretched (0.5, 1.5) over 0.8 s. The curve weights swing between the two shapes and end
        // at 0.5, which is the midpoint scale (1, 1, 1).
        BallTweenScale = BallShade.ShadeEffect.GetComponent<TweenScale>();
        if (BallTweenScale == null)
        {
            BallTweenScale = BallShade.ShadeEffect.AddComponent<TweenScale>();
            BallTweenScale.duration = 0.8f;
            BallTweenScale.from = new Vector3(1.5f, 0.5f, 1f);
            BallTweenScale.to = new Vector3(0.5f, 1.5f, 1f);
            BallTweenScale.animationCurve = new AnimationCurve(
                new Keyframe(0f, 1f),
                new Keyframe(0.2f, 0.3f),
                new Keyframe(0.4f, 0.6f),
                new Keyframe(0.6f, 0.4f),
                new Keyframe(0.8f, 0.5f));
        }
        // Rewinding first lets every bounce replay the whole squash, even if the last one has not
        // finished.
        BallTweenScale.ResetToBeginning();
        BallTweenScale.PlayForward();
        DogData.MyFieldScene.PlaySfx(23, 0f, 0f, 1f, 1f);
    }
}
