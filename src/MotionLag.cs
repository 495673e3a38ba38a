/*
 * A clickable object plays a short sequence with the dog, staged differently per dog type. For
 * Lucky this object shows its own animation, and a click switches it to a bark and then starts the
 * dog's motion. For Lack the object is hidden at zero scale, and a click swaps Ball out, then
 * shows Law along with the dog's motion. The closing phases sit in Update's else branch, so they
 * run only after PlayingMotionIdx stops matching MotionIdx; they restore the resting look and
 * clear bPlay, which blocks new clicks until then.
 */
using UnityEngine;

public class MotionLag : Motion
{
    public GameObject Ball;
    public GameObject Law;
    tk2dSpriteAnimator MyAnim;
    tk2dSprite MySprite;

    public override void Init(int DogIdx, bool bChangedDog = false, bool bTest = false)
    {
        DogData = Dog.GetComponent<MainDog>();
        MyAnim = GetComponent<tk2dSpriteAnimator>();
        MySprite = GetComponent<tk2dSprite>();
        if (bTest)
        {
            gameObject.SetActive(true);
        }
        else
        {
            if (DogIdx == (int)GameData.DogType.Lucky)
            {
                gameObject.SetActive(SecurityPlayerPrefs.GetInt("dkfflaahtus14", 0) != 0);
            }
            else if (DogIdx == (int)GameData.DogType.Lack)
            {
                gameObject.SetActive(SecurityPlayerPrefs.GetInt("MotionAlramLack14", 0) != 0);
            }
        }

        // The per-dog look is set on every Init, whether or not bTest is set.
        if (DogIdx == (int)GameData.DogType.Lucky)
        {
            GetComponent<tk2dSpriteAnimator>().Play("Motion_Lag");
            MySprite.scale = new Vector3(100, 100, 1);
            Ball.SetActive(false);
            Law.SetActive(false);
        }
        else if (DogIdx == (int)GameData.DogType.Lack)
        {
            // Zero scale hides this sprite, with its animator stopped, while Ball is shown in its
            // place.
            MySprite.scale = Vector3.zero;
            Ball.SetActive(true);
            MyAnim.Stop();
        }
        CheckGem();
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
            bPlay = true;
            if (DogData.MyDogIdx == (int)GameData.DogType.Lucky)
            {
                GetComponent<tk2dSpriteAnimator>().Play("Motion_Lag_Bark");
                DogData.MyFieldScene.PlaySfx(9, 0.0f, 0.2f, 1.0f, 0.4f);
            }
            else
            {
                // The rotation argument is an integer from 0 to 358, since the integer
                // Random.Range excludes its upper bound.
                DogData.MyFieldScene.PlayEffect(4, Ball.transform.position, Vector3.zero, null, 0.2f, Random.Range(0, 359));
                Ball.SetActive(false);
                DogData.MyFieldScene.PlaySfx(31, 0.0f, 0.0f, 1.0f, 0.6f);
                Phase = 10;
            }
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
                // For Lucky the dog's motion starts 1 second after the click.
                if (LandElapsedTime > 1.0f)
                {
                    DogData.PlayMotion(MotionIdx, 3.0f);
                    Phase = 1;
                }
            }
            else if (Phase == 10)
            {
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 0.5f)
                {
                    Phase = 11;
                    DogData.PlayMotion(MotionIdx, 3.0f);
                    Law.SetActive(true);
                    DogData.MyFieldScene.PlayEffect(4, Law.transform.position, Vector3.zero, null, 0.2f, Random.Range(0, 359));
                    DogData.MyFieldScene.PlaySfx(31, 0.0f, 0.0f, 1.0f, 1.0f);
                }
            }
        }
        else
        {
            // Time in this branch adds to what was already counted, so Phase 1 restores the idle
            // animation once the total passes 1.4 seconds, about 0.4 seconds after counting
            // resumes here.
            if (Phase == 1)
            {
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 1.4f)
                {
                    Phase = 2;
                    if (DogData.MyDogIdx == (int)GameData.DogType.Lucky)
                        GetComponent<tk2dSpriteAnimator>().Play("Motion_Lag");
                    bPlay = false;
                }
            }
            else if (Phase == 11)
            {
                LandElapsedTime += Time.deltaTime;
                // Law is hidden with an effect at 0.9 seconds of counted time, and Ball returns at
                // 1.4 seconds in the next phase.
                if (LandElapsedTime > 0.9f)
                {
                    DogData.MyFieldScene.PlaySfx(31, 0.0f, 0.0f, 1.0f, 1.0f);
                    Law.SetActive(false);
                    DogData.MyFieldScene.PlayEffect(4, Law.transform.position, Vector3.zero, null, 0.2f, Random.Range(0, 359));
                    Phase = 12;
                }
            }
            else if (Phase == 12)
            {
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 1.4f)
                {
                    DogData.MyFieldScene.PlaySfx(31, 0.0f, 0.0f, 1.0f, 0.6f);
                    DogData.MyFieldScene.PlayEffect(4, Ball.transform.position, Vector3.zero, null, 0.2f, Random.Range(0, 359));
                    Ball.SetActive(true);
                    Phase = 13;
                    // Clearing bPlay here is what lets the next click through.
                    bPlay = false;
                }
            }
        }
    }


}
