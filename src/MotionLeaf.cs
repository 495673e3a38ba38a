/*
 * A click drops a leaf from InitPos with InitVelocity under gravity, and Update steers it onto the
 * dog, where it rests until the dog reacts; then it is flung away to the left. The rigid body's
 * gravityScale doubles as the flight flag: nonzero means the leaf is moving, and zero means it is
 * resting or parked at InitPos. Once bPlay clears, the last branch parks the leaf back at InitPos
 * after it passes x -150.
 */
using UnityEngine;

public class MotionLeaf : Motion
{
    public GameObject Leaf;
    public float DeltaX;
    public UnityEngine.Vector3 InitPos;
    public UnityEngine.Vector3 InitVelocity;
    Rigidbody2D LeafRigidBody2D;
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
                gameObject.SetActive(SecurityPlayerPrefs.GetInt("dkfflaahtus9", 0) != 0);
            }
            else if (DogIdx == (int)GameData.DogType.Lack)
            {
                gameObject.SetActive(SecurityPlayerPrefs.GetInt("MotionAlramLack9", 0) != 0);
            }
        }
        CheckGem();
        // The rigid body is fetched only here and on click, so until one of them runs
        // LeafRigidBody2D is null, which the last branch of Update checks for.
        if (!bChangedDog) return;
        //반려견 교체 초기화
        LandElapsedTime = 0.0f;
        Phase = 0;
        bPlay = false;
        LeafRigidBody2D = Leaf.GetComponent<Rigidbody2D>();
        Leaf.transform.position = InitPos;
        LeafRigidBody2D.gravityScale = 0.0f;
        LeafRigidBody2D.velocity = Vector2.zero;
    }

    private void OnMouseDown()
    {
        if (!UICamera.isOverUI && Dog != null && Leaf != null && DogData != null && DogData.PlayingMotionIdx == -1 && !DogData.IsUIWindowActivated())
        {
            GiveGem();
            bPlay = true;
            // Lucky's dog motion starts at the click; Lack only claims the motion slot and starts
            // its motion after the leaf lands.
            if (DogData.MyDogIdx == (int)GameData.DogType.Lucky)
                DogData.PlayMotion(MotionIdx, 3.0f);
            else
                DogData.PlayingMotionIdx = MotionIdx;
            LandElapsedTime = 0.0f;
            Leaf.transform.position = InitPos;
            LeafRigidBody2D = Leaf.GetComponent<Rigidbody2D>();
            LeafRigidBody2D.velocity = InitVelocity;
            LeafRigidBody2D.gravityScale = 1.0f;
            DogData.MyFieldScene.PlaySfx(19);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (bPlay && DogData != null && DogData.PlayingMotionIdx == MotionIdx)
        {
            if (LeafRigidBody2D.gravityScale != 0.0f)
            {
                var LeafPos = Leaf.transform.position;
                var DogPos = Dog.transform.position + Vector3.up * 30;
                if (LeafPos.y < 340.0f)
                {
                    // Below y 340 the leaf heads for the dog: Dir points at DogPos with length
                    // equal to the speed minus DeltaX, and the new velocity is the average of Dir
                    // and the old velocity; with speed 100 and DeltaX 10, Dir has length 90.
                    var Dir = (Vector2)((DogPos - LeafPos).normalized * (LeafRigidBody2D.velocity.magnitude - DeltaX));
                    LeafRigidBody2D.velocity = (Dir + LeafRigidBody2D.velocity) * 0.5f;
                }
                else
                {
                    // Above y 340 each frame adds DeltaX of sideways speed away from InitPos.x.
                    if (InitPos.x > LeafPos.x)
                        LeafRigidBody2D.velocity = LeafRigidBody2D.velocity - DeltaX * Vector2.right;
                    else
                        LeafRigidBody2D.velocity = LeafRigidBody2D.velocity + DeltaX * Vector2.right;
                }
                // The catch box is anywhere from 10 above DogPos.y downward, with x between
                // DogPos.x - 10 and DogPos.x + 50.
                if (LeafPos.y <= DogPos.y + 10.0f && Mathf.Abs(LeafPos.x - DogPos.x - 20.0f) < 30.0f)
                {
                    LeafRigidBody2D.velocity = Vector2.zero;
                    LeafRigidBody2D.gravityScale = 0.0f;
                }
            }
            else if (DogData.MyDogIdx == (int)GameData.DogType.Lucky && Dog.GetComponent<tk2dSprite>().CurrentSprite.name == "lucky_motion_sit_5")
            {
                LeafRigidBody2D.velocity = new Vector3(-300, 100, 0.0f);
                LeafRigidBody2D.gravityScale = 1.0f;
                bPlay = false;

            }
            else if (DogData.MyDogIdx == (int)GameData.DogType.Lack)
            {
                // LandElapsedTime only grows in this branch, so Lack's throw comes 0.5 seconds
                // after landing.
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 0.5f)
                {
                    DogData.PlayMotion(MotionIdx, 3.0f);
                    LeafRigidBody2D.velocity = new Vector3(-300, 100, 0.0f);
                    LeafRigidBody2D.gravityScale = 1.0f;
                    bPlay = false;
                }
            }
        }
        else if (LeafRigidBody2D != null && LeafRigidBody2D.gravityScale != 0.0f)
        {
            if (Leaf.transform.position.x < -150.0f)
            {
                Leaf.transform.position = InitPos;
                LeafRigidBody2D.gravityScale = 0.0f;
                LeafRigidBody2D.velocity = Vector2.zero;
            }
        }
    }
}
