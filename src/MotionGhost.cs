/*
 * A ghost the player drags onto the dog. A tap while idle sets the landing target at the dog's
 * position plus GhostLandOffset, records the pointer's world position and shows the guide arrow.
 * Dragging moves the ghost by the pointer's offset from DragOrigin. Releasing it within 80
 * horizontal and 60 vertical units of the target snaps it there, grants the gem and starts a
 * stomp. A release anywhere else calls Stop. Update starts the dog's motion at 1 s and plays a
 * stomp variant at 1.9 s. Once the dog's motion has ended and 2 more seconds pass, Stop puts
 * everything back.
 */
using UnityEngine;

public class MotionGhost : Motion
{
    public GameObject GuideArrow;
    public Vector3 GhostLandOffset;

    private Rigidbody2D LeafRigidBody2D;
    private Vector3 DragOrigin;
    private Vector3 DragDeltaOrigin;
    private Vector3 GhostLandPos;
    private tk2dSpriteAnimator MyAnim;

    void Start()
    {
        // The rest position is the base for dragging and the place Stop returns the ghost to.
        DragOrigin = transform.position;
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
				gameObject.SetActive(SecurityPlayerPrefs.GetInt("dkfflaahtus17", 0) != 0);
            }
            else if (DogIdx == (int)GameData.DogType.Lack)
            {
                gameObject.SetActive(SecurityPlayerPrefs.GetInt("MotionAlramLack17", 0) != 0);
            }
        }

        CheckGem();
        // The arrow is hidden on every Init, not only when the dog has changed.
        GuideArrow.SetActive(false);
        if (bChangedDog == false) return;

        LandElapsedTime = 0f;
        Phase = 0;
        bPlay = false;
        MyAnim = GetComponent<tk2dSpriteAnimator>();
        MyAnim.Play("Ghost01_Idle");
        MyAnim.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop;
    }

    void OnMouseDown()
    {
        if (UICamera.isOverUI) return;
        if (Dog != null && bPlay == false && DogData != null)
        {
            if (DogData.PlayingMotionIdx == -1 && DogData.IsUIWindowActivated() == false)
            {
                // The target is fixed at tap time, so a dog that moves afterwards does not shift
                // it.
                GhostLandPos = Dog.transform.position + GhostLandOffset;
                DragDeltaOrigin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                LandElapsedTime = 0f;
                Phase = 0;
                DogData.PlayingMotionIdx = MotionIdx;
                bPlay = true;
                MyAnim.Play("Ghost01_Heal");
                MyAnim.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop;
                GuideArrow.SetActive(true);
            }
        }
    }

    void OnMouseDrag()
    {
        if (UICamera.isOverUI) return;
        if (Dog != null && bPlay == true && DogData.PlayingMotionIdx == MotionIdx && Phase == 0)
        {
            // Example: DragOrigin (100, 200), pointer down at (300, 300) and now at (350, 280)
            // places the ghost at (150, 180).
            transform.position = DragOrigin + Camera.main.ScreenToWorldPoint(Input.mousePosition) - DragDeltaOrigin;
        }
    }

    void OnMouseUp()
    {
        if (UICamera.isOverUI) return;
        if (bPlay == true && DogData.PlayingMotionIdx == MotionIdx && Phase == 0)
        {
            // Example: with the target at (400, 150), a release at (460, 200) is within 60 < 80
            // and 50 < 60, so it lands. A release at (400, 215) is 65 units off vertically, so
            // Stop runs.
            if (Mathf.Abs(transform.position.x - GhostLandPos.x) < 80f)
            {
                if (Mathf.Abs(transform.position.y - GhostLandPos.y) < 60f)
                {
                    GiveGem();
                    transform.position = GhostLandPos;
                    MyAnim.Play("Motion_Stomp");
                    DogData.MyFieldScene.PlaySfx(13, 0f, 0f, 1f, 1f);
                    Phase = 1;
                    GuideArrow.SetActive(false);
                }
                else
                {
                    Stop();
                }
            }
            else
            {
                Stop();
            }
        }
    }

    void Stop()
    {
        // The claim is released only if this ghost still holds it, so Stop leaves another motion's
        // claim alone. The puff effect plays at the drop point and again at the rest point.
        if (DogData.PlayingMotionIdx == MotionIdx)
        {
            DogData.PlayingMotionIdx = -1;
        }
        DogData.MyFieldScene.PlaySfx(31, 0f, 0f, 1f, 1f);
        bPlay = false;
        DogData.MyFieldScene.PlayEffect(4, transform.position, Vector3.zero, null, 0.2f, Random.Range(0, 359));
        transform.position = DragOrigin;
        GetComponent<tk2dSpriteAnimator>().Play("Ghost01_Idle");
        GetComponent<tk2dSpriteAnimator>().CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop;
        DogData.MyFieldScene.PlayEffect(4, transform.position, Vector3.zero, null, 0.2f, Random.Range(0, 359));
        GuideArrow.SetActive(false);
    }

    void Update()
    {
        if (DogData != null && DogData.PlayingMotionIdx == MotionIdx)
        {
            if (Phase == 1)
            {
                LandElapsedTime += Time.deltaTime;

                if (LandElapsedTime > 1f)
                {
                    DogData.PlayMotion(MotionIdx, 3);
                    Phase = 2;
                }
            }
            else if (Phase == 2)
            {
                LandElapsedTime += Time.deltaTime;
                // The timer is not reset between phases 1 and 2, so the second stomp comes 0.9 s
                // after the dog's motion starts. It is then reset so phase 3 counts from 0.
                if (LandElapsedTime > 1.9f)
                {
                    LandElapsedTime = 0f;
                    // Only Lucky gets the shake and the extra sound; every other dog gets the
                    // second stomp clip.
                    if (DogData.MyDogIdx == (int)GameData.DogType.Lucky)
                    {
                        DogData.PlayShake(0.33f, 1);
                        MyAnim.Play("Motion_Stomp_1");
                        DogData.MyFieldScene.PlaySfx(11, 0f, 0f, 1f, 0.5f);
                    }
                    else
                    {
                        MyAnim.Play("Motion_Stomp_2");
                    }
                    Phase = 3;
                }
            }
        }
        else
        {
            // Phase 3 advances only after the dog's motion has moved on from this one. Two seconds
            // later Stop returns the ghost to rest.
            if (bPlay && Phase == 3)    // 사라짐
            {
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 2f)
                {
                    Stop();
                }
            }
        }
    }
}
