/*
 * Clicking this object throws a food sprite from InitPos toward a point beside the dog, and Update
 * runs the rest as a phase machine held in Phase and LandElapsedTime. While the food flies, its
 * scale grows from 30 toward 100 as it closes the horizontal gap, and once it falls to the target
 * height it is pinned there. For Lucky the food stays put while sounds and the dog's motion play,
 * then hides; for Lack it hides at once, then reappears with the dog's motion and drifts off to
 * the left. OnMouseDown must run before those phases, because it caches the food components that
 * Update uses.
 */
using UnityEngine;

public class MotionHouse : Motion
{
    public GameObject Food;
    public UnityEngine.Vector3 InitPos;
    public UnityEngine.Vector3 InitVelocity;

    Vector2 DogPos;
    float InitDistX;
    Rigidbody2D FoodRigidBody2D;
    tk2dBaseSprite FoodSprite;
    tk2dSpriteAnimator FoodAnim;

    /// <summary>
    /// With bTest the object is always shown; otherwise Lucky and Lack each read their own stored
    /// flag and show the object when it is nonzero, and any other dog index leaves the active state
    /// as it was.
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
                gameObject.SetActive(SecurityPlayerPrefs.GetInt("dkfflaahtus11", 0) != 0);
            }
            else if (DogIdx == (int)GameData.DogType.Lack)
            {
                gameObject.SetActive(SecurityPlayerPrefs.GetInt("MotionAlramLack11", 0) != 0);
            }
        }
        CheckGem();
        // Play state is reset only when the dog was swapped, so a plain re-init leaves a running
        // sequence alone.
        if (!bChangedDog) return;
        //반려견 교체 초기화
        LandElapsedTime = 0.0f;
        Phase = 0;
        bPlay = false;
        Food.SetActive(false);
    }

    private void OnMouseDown()
    {
        // Writing MotionIdx into PlayingMotionIdx claims the dog, and the -1 check means no click
        // starts while any motion is playing.
        if (!UICamera.isOverUI && Dog != null && Food != null && DogData != null && DogData.PlayingMotionIdx == -1 && !DogData.IsUIWindowActivated())
        {
            GiveGem();
            LandElapsedTime = 0.0f;
            Phase = 0;
            DogData.PlayingMotionIdx = MotionIdx;
            Food.transform.position = InitPos;
            FoodRigidBody2D = Food.GetComponent<Rigidbody2D>();
            FoodSprite = Food.GetComponent<tk2dBaseSprite>();
            FoodAnim = Food.GetComponent<tk2dSpriteAnimator>();
            Food.SetActive(true);
            FoodRigidBody2D.gravityScale = 4.0f;
            DogData.MyFieldScene.PlaySfx(22);

            // Lucky's target sits 60 below and 20 right of the dog; Lack's sits 20 left of it, and
            // Lack's throw also starts 80 units faster to the left.
            if (DogData.MyDogIdx == (int)GameData.DogType.Lucky)
            {
                FoodRigidBody2D.velocity = InitVelocity;
                DogPos = Dog.transform.position - Vector3.up * 60.0f + Vector3.right * 20.0f;
                FoodAnim.Stop();
                FoodSprite.SetSprite("motion_sheek_4");
            }
            else
            {
                FoodRigidBody2D.velocity = InitVelocity - Vector3.right * 80.0f;
                DogPos = Dog.transform.position - Vector3.right * 20.0f;
                FoodAnim.Play();
            }
            FoodSprite.scale = Vector3.one * 30.0f;
            // Example: InitPos.x 200 and target x 0 give InitDistX 200; with the food at x 100,
            // Update sets the scale to (200 - 100) / 200 * 70 + 30 = 65.
            InitDistX = Mathf.Abs(InitPos.x - DogPos.x);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (DogData != null && DogData.PlayingMotionIdx == MotionIdx)
        {
            if (Phase == 0)
            {
                Vector2 FoodPos = Food.transform.position;
                FoodSprite.scale = Vector3.one * ((InitDistX - Mathf.Abs(FoodPos.x - DogPos.x)) / InitDistX * 70.0f + 30.0f);
                // Landing is judged by height alone; the food then snaps to the target at full
                // scale with gravity off.
                if (FoodPos.y <= DogPos.y)
                {
                    FoodSprite.scale = Vector3.one * 100.0f;
                    Food.transform.position = DogPos;
                    FoodRigidBody2D.velocity = Vector2.zero;
                    FoodRigidBody2D.gravityScale = 0.0f;
                    Phase = 1;
                    if (DogData.MyDogIdx == (int)GameData.DogType.Lack)
                    {
                        Food.SetActive(false);
                        Phase = 10;
                    }
                }
            }
            else if (Phase == 1)
            {
                // LandElapsedTime keeps counting from landing, so the thresholds are cumulative:
                // sounds at 0.4, 0.9 and 1.4 seconds, food hidden at 2.0.
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 0.4f)
                {
                    DogData.MyFieldScene.PlaySfx(2);
                    DogData.PlayMotion(MotionIdx, 4.0f);
                    Phase = 2;
                }
            }
            else if (Phase == 2)
            {
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 0.9f)
                {
                    DogData.MyFieldScene.PlaySfx(2);
                    Phase = 3;
                }
            }
            else if (Phase == 3)
            {
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 1.4f)
                {
                    DogData.MyFieldScene.PlaySfx(2);
                    Phase = 4;
                }
            }
            else if (Phase == 4)
            {
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 2.0f)
                {
                    Food.SetActive(false);
                    // No branch handles Phase 5, so Update does nothing further for this throw.
                    Phase = 5;
                }
            }
            else if (Phase == 10)
            {
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 0.5f)
                {
                    DogData.MyFieldScene.PlaySfx(20);
                    Phase = 11;
                    DogData.PlayMotion(MotionIdx, 4.0f);
                    Food.SetActive(true);
                }
            }
            else if (Phase == 11)
            {
                if (Food.transform.position.x < -100.0f)
                {
                    Food.SetActive(false);
                    Phase = 12;
                }
                else
                {
                    // The integer overload of Random.Range excludes its upper bound, so each
                    // jitter term runs from -80 to 79; the next line keeps 80 percent of the
                    // result and mixes in 20 percent of (-300, 100), pulling the drift toward that
                    // heading.
                    FoodRigidBody2D.velocity +=
                        Random.Range(-80, 80) * Vector2.right + Random.Range(-80, 80) * Vector2.up;
                    FoodRigidBody2D.velocity = new Vector2(-300, 100) * 0.2f + FoodRigidBody2D.velocity * 0.8f;
                }
            }
        }
    }
}
