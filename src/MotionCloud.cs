/*
 * A tappable cloud that rains on the dog. For most dogs it drifts with InitVelocity until it
 * reaches DestPos.x, pauses 0.3 s, rains while shrinking to nothing by 1.3 s, then jumps back to
 * OrigPos and starts the dog's motion. For Lack it moves at 0.6 speed and rains from the start. It
 * stops raining 100 units short of DestPos, races off at 7 times that speed for 0.45 s, and then
 * returns. In both paths it regrows at OrigPos once the dog's motion has ended, and bPlay blocks
 * new taps until then.
 */
using UnityEngine;

public class MotionCloud : Motion
{
    public GameObject Rain;
    public Vector3 InitVelocity;
    public Vector3 OrigPos;
    public Vector3 DestPos;

    private Rigidbody2D CloudRigidBody2D;
    private tk2dBaseSprite CloudSprite;
    private tk2dBaseSprite RainSprite;

    void Start()
    {
        // The position at Start replaces the inspector value and serves as the home point for
        // every reset.
        OrigPos = transform.position;
    }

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
				gameObject.SetActive(SecurityPlayerPrefs.GetInt("dkfflaahtus19", 0) != 0);
            }
            else if (DogIdx == (int)GameData.DogType.Lack)
            {
                gameObject.SetActive(SecurityPlayerPrefs.GetInt("MotionAlramLack19", 0) != 0);
            }
        }

        CheckGem();
        if (bChangedDog == false) return;

        LandElapsedTime = 0f;
        Phase = 0;
        CloudRigidBody2D = GetComponent<Rigidbody2D>();
        CloudSprite = GetComponent<tk2dBaseSprite>();

        CloudRigidBody2D.velocity = Vector2.zero;
        transform.position = OrigPos;
        CloudSprite.scale = Vector3.one * 100f;
        bPlay = false;

        // Rain starts hidden and is switched on only by the phases below.
        Rain.SetActive(false);
    }

    void OnMouseDown()
    {
        if (UICamera.isOverUI) return;
        if (Dog != null && bPlay == false && DogData != null)
        {
            if (DogData.PlayingMotionIdx == -1 && DogData.IsUIWindowActivated() == false)
            {
                GiveGem();
                LandElapsedTime = 0f;
                Phase = 0;
                DogData.PlayingMotionIdx = MotionIdx;
                CloudRigidBody2D = GetComponent<Rigidbody2D>();
                CloudSprite = GetComponent<tk2dBaseSprite>();

                CloudRigidBody2D.velocity = InitVelocity;
                RainSprite = Rain.GetComponent<tk2dBaseSprite>();
                bPlay = true;

                // Lack skips the stop-and-pause phases. Its motion, sound and rain begin at the
                // moment of the tap, and it jumps to phase 10.
                if (DogData.MyDogIdx == (int)GameData.DogType.Lack)
                {
                    CloudRigidBody2D.velocity = CloudRigidBody2D.velocity * 0.6f;
                    Phase = 10;
                    DogData.PlayMotion(MotionIdx, 3);
                    DogData.MyFieldScene.PlaySfx(34, 0, 0, 1f, 1f);
                    Rain.SetActive(true);
                    RainSprite.scale = new Vector3(100, 300, 1f);
                }
            }
        }
    }

    void Update()
    {
        if (DogData != null && DogData.PlayingMotionIdx == MotionIdx)
        {
            if (Phase == 0)
            {
                // Arrival means x has reached DestPos.x or gone past it to the left, so
                // InitVelocity is expected to point left.
                if (transform.position.x <= DestPos.x)
                {
                    Phase = 1;
                    CloudRigidBody2D.velocity = Vector2.zero;
                }
            }
            else if (Phase == 1)    // 멈춰서 0.3초
            {
                LandElapsedTime += Time.deltaTime;
                // The same timer carries on into phase 2, so the shrink formula there counts from
                // 0.3 s.
                if (LandElapsedTime > 0.3f)
                {
                    DogData.MyFieldScene.PlaySfx(34, 0, 0, 1f, 1f);
                    Rain.SetActive(true);
                    RainSprite.scale = new Vector3(100, 300, 1f);
                    Phase = 2;
                }
            }
            else if (Phase == 2)    // 작아지면서 비 내림
            {
                LandElapsedTime += Time.deltaTime;
                // From LandElapsedTime 0.3 to 1.3 the cloud shrinks from 100 to 0. For example, at
                // LandElapsedTime 0.8 the scale is 0.5*100 = 50. The rain width follows the cloud.
                CloudSprite.scale = Vector3.one * ((1.3f - LandElapsedTime) * 100f);
                RainSprite.scale = new Vector3(CloudSprite.scale.x, 300, 1f);
                if (LandElapsedTime > 1.3f)
                {
                    Rain.SetActive(false);
                    Phase = 3;
                }
            }
            else if (Phase == 3)    // 작아짐
            {
                LandElapsedTime += Time.deltaTime;
                // Max keeps the scale at 0 between 1.3 s and 1.35 s instead of letting it turn
                // negative.
                CloudSprite.scale = Vector3.one * (Mathf.Max(0f, 1.3f - LandElapsedTime) * 100f);
                RainSprite.scale = new Vector3(CloudSprite.scale.x, 300, 1f);
                if (LandElapsedTime > 1.35f)
                {
                    Phase = 4;
                    LandElapsedTime = 0f;
                    // The cloud is moved home while it is invisible, and the timer is reset for
                    // the regrow.
                    transform.position = OrigPos;
                    DogData.PlayMotion(MotionIdx, 3);
                    DogData.MyFieldScene.PlaySfx(8, 0f, 0f, 1f, 0.5f);
                }
            }
            else if (Phase == 10)
            {
                // Lack's run ends 100 units before DestPos.x. Multiplying by 7 the velocity that
                // was already scaled by 0.6 gives 4.2 times InitVelocity.
                if (transform.position.x <= DestPos.x + 100f)
                {
                    DogData.MyFieldScene.PlaySfx(8, 0f, 0f, 1f, 0.5f);
                    Phase = 11;
                    Rain.SetActive(false);
                    CloudRigidBody2D.velocity = CloudRigidBody2D.velocity * 7f;
                }
            }
            else if (Phase == 11)
            {
                LandElapsedTime += Time.deltaTime;
                // After 0.45 s at that speed the cloud is stopped and handed to phase 12, which
                // waits for the dog's motion to end.
                if (LandElapsedTime > 0.45f)
                {
                    LandElapsedTime = 0f;
                    CloudRigidBody2D.velocity = Vector2.zero;
                    Phase = 12;
                }
            }
        }
        else
        {
            // Regrowth runs only once the dog's motion is no longer this one. The scale is
            // LandElapsedTime*200, which reaches 90 at 0.45 s and is then snapped to 100.
            if (Phase == 4)
            {
                LandElapsedTime += Time.deltaTime;
                CloudSprite.scale = Vector3.one * LandElapsedTime * 200f;
                if (LandElapsedTime > 0.45f)
                {
                    CloudSprite.scale = Vector3.one * 100f;
                    // Clearing bPlay allows taps again. Phases 5 and 13 do nothing further.
                    bPlay = false;
                    Phase = 5;
                }
            }
            else if (Phase == 12)
            {
                // The position is forced home on every frame of phase 12, because the cloud may
                // still be away after its fast exit.
                transform.position = OrigPos;

                LandElapsedTime += Time.deltaTime;
                CloudSprite.scale = Vector3.one * LandElapsedTime * 200f;
                if (LandElapsedTime > 0.45f)
                {
                    CloudSprite.scale = Vector3.one * 100f;
                    bPlay = false;
                    Phase = 13;
                }
            }
        }
    }
}
