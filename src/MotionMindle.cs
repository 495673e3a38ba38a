/*
 * A click releases Bee at InitPos with InitVelocity, and each frame Update jitters its velocity
 * and steers it toward a point 20 right of the dog. When the bee crosses to the left of that
 * point, Lucky lets it hover at the dog for 1 second before the dog's motion plays and the bee is
 * sent left. Lack hides the bee at once and plays the motion. Lucky's exit runs in the else
 * branch, so it waits until PlayingMotionIdx stops matching MotionIdx, then flies the bee off past
 * x -200 and clears bPlay.
 */
using UnityEngine;

public class MotionMindle : Motion
{
    public GameObject Bee;
    public float DeltaY;
    public float DeltaX;
    public UnityEngine.Vector3 InitPos;
    public UnityEngine.Vector3 InitVelocity;
    Rigidbody2D BeeRigidBody2D;
    // Use this for initialization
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
                gameObject.SetActive(SecurityPlayerPrefs.GetInt("dkfflaahtus13", 0) != 0);
            }
            else if (DogIdx == (int)GameData.DogType.Lack)
            {
                gameObject.SetActive(SecurityPlayerPrefs.GetInt("MotionAlramLack13", 0) != 0);
            }
        }
        CheckGem();
        if (!bChangedDog) return;
        //반려견 교체 초기화
        LandElapsedTime = 0.0f;
        Phase = 0;
        bPlay = false;
        // On a dog swap the bee is hidden so it does not stay in flight.
        if (Bee != null) Bee.SetActive(false);
    }

    private void OnMouseDown()
    {
        if (!UICamera.isOverUI && Dog != null && Bee != null && !bPlay && DogData != null && DogData.PlayingMotionIdx == -1 && !DogData.IsUIWindowActivated())
        {
            GiveGem();
            LandElapsedTime = 0.0f;
            Phase = 0;
            DogData.PlayingMotionIdx = MotionIdx;
            Bee.transform.position = InitPos;
            BeeRigidBody2D = Bee.GetComponent<Rigidbody2D>();
            Bee.SetActive(true);
            BeeRigidBody2D.velocity = InitVelocity;
            bPlay = true;
            DogData.MyFieldScene.PlaySfx(21);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (DogData != null && DogData.PlayingMotionIdx == MotionIdx)
        {
            if (Phase == 0)
            {
                // Direct toDogHead by Bee;
                var BeePos = (Vector2)Bee.transform.position;
                var DogPos = (Vector2)Dog.transform.position + Vector2.right * 20;
                // Arrival is judged on x alone.
                if (BeePos.x < DogPos.x)
                {
                    if (DogData.MyDogIdx == (int)GameData.DogType.Lucky)
                    {
                        Phase = 1;
                    }
                    else
                    {
                        Phase = 10;
                        Bee.SetActive(false);
                        DogData.PlayMotion(MotionIdx, 3.0f);
                        DogData.MyFieldScene.PlaySfx(2, 0.00f, 0.00f, 1.00f, 0.50f);
                    }
                }
                else
                {
                    // The float overload of Random.Range includes both ends, so the jitter is
                    // anywhere from -DeltaX to DeltaX across and -DeltaY to DeltaY up.
                    BeeRigidBody2D.velocity += Random.Range(-DeltaX, DeltaX) * Vector2.right + Random.Range(-DeltaY, DeltaY) * Vector2.up;
                    var Dir = (DogPos - BeePos).normalized;
                    // The steer keeps 80 percent of the jittered velocity and adds 20 percent of
                    // its speed along the direction to the dog; for example, (100, 0) with the dog
                    // straight above becomes (80, 20).
                    BeeRigidBody2D.velocity = Dir * BeeRigidBody2D.velocity.magnitude * 0.2f + BeeRigidBody2D.velocity * 0.8f;
                }
            }
            else if (Phase == 1)
            {
                // Direct toDog Body;
                LandElapsedTime += Time.deltaTime;
                var BeePos = (Vector2)Bee.transform.position;
                var DogPos = (Vector2)Dog.transform.position + Vector2.right * 20;
                // Phase 0 does not advance LandElapsedTime, so this second counts from the bee's
                // arrival.
                if (LandElapsedTime > 1.0f)
                {
                    Phase = 2;
                    DogData.PlayMotion(MotionIdx, 1.0f);
                    DogData.MyFieldScene.PlaySfx(7);
                    BeeRigidBody2D.velocity = new Vector3(-100, 0, 0.0f);
                }
                else
                {
                    BeeRigidBody2D.velocity += Random.Range(-DeltaX, DeltaX) * Vector2.right + Random.Range(-DeltaY, DeltaY) * Vector2.up;
                    var Dir = (DogPos - BeePos).normalized;
                    BeeRigidBody2D.velocity = Dir * BeeRigidBody2D.velocity.magnitude * 0.2f + BeeRigidBody2D.velocity * 0.8f;
                }
            }
            else if (Phase == 10)
            {
                LandElapsedTime += Time.deltaTime;
                // For Lack the 0.83 seconds also count from the bee's arrival, and the click guard
                // opens once bPlay clears.
                if (LandElapsedTime > 0.83f)
                {
                    DogData.MyFieldScene.PlaySfx(7, 0.00f, 0.00f, 2.00f, 1.00f);
                    bPlay = false;
                    Phase = 11;
                }
            }
        }
        else
        {
            // Phase 2 is handled only after the dog's playing motion index moves off this one.
            if (Phase == 2)
            {
                if (Bee.transform.position.x < -200.0f)
                {
                    Bee.SetActive(false);
                    Phase = 3;
                    bPlay = false;
                }
                BeeRigidBody2D.velocity += Random.Range(-DeltaX, DeltaX) * Vector2.right + Random.Range(-DeltaY, DeltaY) * Vector2.up;
                // The velocity update still runs on the frame the bee is hidden; it keeps half the
                // jittered velocity and adds half its speed pointing left.
                BeeRigidBody2D.velocity = Vector2.left * BeeRigidBody2D.velocity.magnitude * 0.5f + BeeRigidBody2D.velocity * 0.5f;
            }
        }
    }
}
