/*
 * A click plays this object's Motion_Water animation and a sound and claims the dog's motion slot,
 * and 0.4 seconds later Update starts the dog's motion. Init shows the object when bTest is set,
 * or from the stored flag for Lucky or Lack.
 */
using UnityEngine;

public class MotionWater : Motion
{
    Rigidbody2D LeafRigidBody2D;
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
                gameObject.SetActive(SecurityPlayerPrefs.GetInt("dkfflaahtus16", 0) != 0);
            }
            else if (DogIdx == (int)GameData.DogType.Lack)
            {
                gameObject.SetActive(SecurityPlayerPrefs.GetInt("MotionAlramLack16", 0) != 0);
            }
        }
        CheckGem();
        // Only a dog swap resets the phase and play state.
        if (!bChangedDog) return;
        //반려견 교체 초기화
        LandElapsedTime = 0.0f;
        Phase = 0;
        bPlay = false;
    }

    private void OnMouseDown()
    {
        if (!UICamera.isOverUI && Dog != null && !bPlay && DogData != null && DogData.PlayingMotionIdx == -1 && !DogData.IsUIWindowActivated())
        {
            GiveGem();
            LandElapsedTime = 0.0f;
            Phase = 0;
            DogData.PlayingMotionIdx = MotionIdx;
            GetComponent<tk2dSpriteAnimator>().Play("Motion_Water");
            bPlay = true;
            DogData.MyFieldScene.PlaySfx(25, 0.0f, 0.0f, 1.0f, 1.0f);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (DogData != null && DogData.PlayingMotionIdx == MotionIdx)
        {
            if (Phase == 0)
            {
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 0.4f)
                {
                    DogData.PlayMotion(MotionIdx, 3.0f);
                    Phase = 1;
                    // bPlay clears as soon as the dog's motion starts, so after that only
                    // PlayingMotionIdx and the other guard checks hold back the next click.
                    bPlay = false;
                }
            }
        }
    }
}
