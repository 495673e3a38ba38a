/*
 * A tapped flower sends a bee from InitPos that wanders toward a point 20 units left of the dog.
 * For Lack that point is 60 units further right. On arrival, Lucky's bee vanishes, and 0.5 s later
 * the dog's motion starts and the bee drifts off left until x < -100. Other dogs start their
 * motion at once, and the bee is flung up and right under gravity 3, then left to physics. Phase 3
 * is the end state in both cases.
 */
using UnityEngine;

public class MotionFlower : Motion
{
    public GameObject Bee;
    public float DeltaY;
    public float DeltaX;
    public Vector3 InitPos;
    public Vector3 InitVelocity;

    private Rigidbody2D BeeRigidBody2D;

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
				gameObject.SetActive(SecurityPlayerPrefs.GetInt("dkfflaahtus10", 0) != 0);
            }
            else if (DogIdx == (int)GameData.DogType.Lack)
            {
                gameObject.SetActive(SecurityPlayerPrefs.GetInt("MotionAlramLack10", 0) != 0);
            }
        }

        CheckGem();
        if (bChangedDog == false) return;

        LandElapsedTime = 0f;
        Phase = 0;
        // The bee is hidden only when the dog has changed. CheckGem runs on every call.
        if (Bee != null)
        {
            Bee.SetActive(false);
        }
    }

    void OnMouseDown()
    {
        if (UICamera.isOverUI) return;
        if (Dog != null && Bee != null && DogData != null)
        {
            if (DogData.PlayingMotionIdx == -1 && DogData.IsUIWindowActivated() == false)
            {
                GiveGem();
                LandElapsedTime = 0f;
                Phase = 0;
                DogData.PlayingMotionIdx = MotionIdx;
                Bee.transform.position = InitPos;
                BeeRigidBody2D = Bee.GetComponent<Rigidbody2D>();
                Bee.SetActive(true);
                BeeRigidBody2D.velocity = InitVelocity;
                BeeRigidBody2D.gravityScale = 0f;
				DogData.MyFieldScene.PlaySfx(20, 0f, 0f, 1f, 1f);
            }
        }
    }

    void Update()
    {
        if (DogData != null && DogData.PlayingMotionIdx == MotionIdx)
        {
            if (Phase == 0) // 나한테 올 때까지
            {
                Vector2 TempBeePos = Bee.transform.position;
                // Example: with the dog at x 500 the target x is 480, or 540 for Lack.
                Vector2 TempDestPos = Dog.transform.position - Vector3.right * 20f;
                if (DogData.MyDogIdx == (int)GameData.DogType.Lack) TempDestPos = TempDestPos + Vector2.right * 60f;

                // Arrival is detected when the bee's x passes left of the target, so the bee is
                // expected to come from the right.
                if (TempBeePos.x < TempDestPos.x)   // 내 위치 도달
                {
                    if (DogData.MyDogIdx == (int)GameData.DogType.Lucky)
                    {
                        BeeRigidBody2D.velocity = Vector2.zero;
                        Bee.SetActive(false);
                        Phase = 1;
                    }
                    else
                    {
                        DogData.PlayMotion(MotionIdx, 2);
						DogData.MyFieldScene.PlaySfx(20, 0f, 0f, 2f, 1f);
                        DogData.MyFieldScene.PlaySfx(0, 0f, 0f, 1.5f, 1f);
                        BeeRigidBody2D.velocity = new Vector2(700f, 500f);
                        BeeRigidBody2D.gravityScale = 3f;
                        Phase = 3;
                    }
                }
                else
                {
                    // Random jitter is added, then 20% of the speed is steered toward the target
                    // and 80% of the old velocity is kept. Example: speed 100 pointing straight up
                    // with the target straight left gives (-20, 80), a gradual turn.
                    BeeRigidBody2D.velocity = BeeRigidBody2D.velocity + Random.Range(-DeltaX, DeltaX) * Vector2.right + Random.Range(-DeltaY, DeltaY) * Vector2.up;
                    BeeRigidBody2D.velocity = ((TempDestPos - TempBeePos).normalized * BeeRigidBody2D.velocity.magnitude) * 0.2f + (BeeRigidBody2D.velocity * 0.8f);
                }
            }
            else if (Phase == 1)    // 0.5초동안 기다림
            {
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 0.5f)
                {
                    // The dog's motion starts after the 0.5 s wait, and the same bee reappears
                    // where it vanished.
                    DogData.PlayMotion(MotionIdx, 1);
                    Bee.SetActive(true);
                    Phase = 2;
					DogData.MyFieldScene.PlaySfx(20, 0f, 0f, 1f, 1f);
                }
            }
            else if (Phase == 2)    // 다시 사라짐
            {
                if(Bee.transform.position.x < -100f)
                {
                    Bee.SetActive(false);
                    Phase = 3;
                }
                else
                {
                    BeeRigidBody2D.velocity = BeeRigidBody2D.velocity + Random.Range(-DeltaX, DeltaX) * Vector2.right + Random.Range(-DeltaY, DeltaY) * Vector2.up;
                    // Blending 20% of (-300, 100) with 80% of the current velocity pulls the
                    // velocity toward (-300, 100) over a few frames, aside from jitter.
                    BeeRigidBody2D.velocity = new Vector2(-300f, 100f) * 0.2f + (BeeRigidBody2D.velocity * 0.8f);
                }
            }
        }
    }
}
