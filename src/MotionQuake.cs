/*
 * A click grows this sprite to scale 120, and Update then runs a timed build-up, calling the dog's
 * PlayShake each frame with a rising second argument and stepping the scale up by 30 at each 0.3
 * second mark. The dog's motion starts at 0.6 seconds. Lack stops at 1.5 seconds with the scale
 * back at 100, while Lucky goes on to 2.7 seconds and ends with an effect and two sounds. Both
 * land in Phase 8, which the else branch handles only once PlayingMotionIdx stops matching
 * MotionIdx, and that step clears bPlay.
 */
using UnityEngine;

public class MotionQuake : Motion
{
    tk2dBaseSprite QuakeSprite;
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
				gameObject.SetActive(SecurityPlayerPrefs.GetInt("dkfflaahtus15", 0) != 0);
			}
			else if (DogIdx == (int)GameData.DogType.Lack)
			{
				gameObject.SetActive(SecurityPlayerPrefs.GetInt("MotionAlramLack15", 0) != 0);
			}
		}
		CheckGem();
		if (!bChangedDog) return;
		//반려견 교체 초기화
		LandElapsedTime = 0.0f;
		Phase = 0;
		bPlay = false;
        // QuakeSprite is fetched here on a dog swap and again on each click, since Update relies
        // on it.
        QuakeSprite = GetComponent<tk2dBaseSprite>();
        QuakeSprite.scale = Vector3.one * 100.0f;
	}

    private void OnMouseDown()
    {
        if (!UICamera.isOverUI && Dog != null && !bPlay && DogData != null && DogData.PlayingMotionIdx == -1 && !DogData.IsUIWindowActivated())
        {
            GiveGem();
            LandElapsedTime = 0.0f;
            Phase = 0;
            DogData.PlayingMotionIdx = MotionIdx;
            QuakeSprite = GetComponent<tk2dBaseSprite>();
            QuakeSprite.scale = Vector3.one * 120.0f;
            bPlay = true;
            DogData.MyFieldScene.PlaySfx(24, 0.0f, 0.0f, 1.0f, 1.0f);
        }
    }

	private void Update()
	{
        if (DogData != null && DogData.PlayingMotionIdx == MotionIdx)
        {
            // LandElapsedTime accumulates across phases, so the thresholds 0.3, 0.6, 0.9, 1.2 and
            // 1.5 mark total time since the click, and the scale goes 150, 180, 210, 240, 270.
            if (Phase == 0)
            {
                DogData.PlayShake(1.0f, 0.05f);
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 0.3f)
                {
                    QuakeSprite.scale = Vector3.one * 150.0f;
                    Phase = 1;
                }
            }
            else if (Phase == 1)
            {
                DogData.PlayShake(1.0f, 0.1f);
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 0.6f)
                {
                    DogData.PlayMotion(MotionIdx, 4.0f);
                    QuakeSprite.scale = Vector3.one * 180.0f;
                    Phase = 2;
                }
            }
            else if (Phase == 2)
            {
                DogData.PlayShake(1.0f, 0.15f);
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 0.9f)
                {
                    QuakeSprite.scale = Vector3.one * 210.0f;
                    Phase = 3;
                }
            }
            else if (Phase == 3)
            {
                DogData.PlayShake(1.0f, 0.2f);
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 1.2f)
                {
                    QuakeSprite.scale = Vector3.one * 240.0f;
                    Phase = 4;
                }
            }
            else if (Phase == 4)
            {
                DogData.PlayShake(1.0f, 0.6f);
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 1.5f)
                {
                    QuakeSprite.scale = Vector3.one * 270.0f;
                    Phase = 5;
                    // Lack skips Phases 5 to 7: the scale resets at once and one last PlayShake
                    // call is made with very small arguments.
                    if (DogData.MyDogIdx == (int)GameData.DogType.Lack)
                    {
                        QuakeSprite.scale = Vector3.one * 100.0f;
                        DogData.PlayShake(0.01f, 0.001f);
                        Phase = 8;
                    }
                }
            }
            else if (Phase == 5)
            {
                DogData.PlayShake(1.0f, 1.0f);
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 1.8f)
                {
                    QuakeSprite.scale = Vector3.one * 300.0f;
                    Phase = 6;
                }
            }
            else if (Phase == 6)
            {
                DogData.PlayShake(0.33f, 1.0f);
                LandElapsedTime += Time.deltaTime;
                // Phase 6 only waits until 2.1 seconds, with no scale change, before Phase 7 waits
                // until 2.7.
                if (LandElapsedTime > 2.1f)
                {
                    Phase = 7;
                }
            }
            else if (Phase == 7)
            {
                DogData.PlayShake(0.33f, 1.0f);
                LandElapsedTime += Time.deltaTime;
                if (LandElapsedTime > 2.7f)
                {
                    QuakeSprite.scale = Vector3.one * 100.0f;
                    // The effect is placed 50 left of and 70 below the dog's MyPos.
                    DogData.MyFieldScene.PlayEffect(5, DogData.MyPos + new Vector3(-50, -70, 0), Vector3.zero, null, 1.0f, 0);
                    DogData.MyFieldScene.PlaySfx(12, 0.0f, 0.0f, 1.0f, 1.0f);
                    DogData.MyFieldScene.PlaySfx(4, 0.0f, 0.0f, 1.0f, 1.0f);
                    Phase = 8;
                }
            }
        }
        else
        {
            // Phase 8 clears bPlay, which the click guard checks, and moves to Phase 9, which no
            // branch handles.
            if ( Phase == 8 )
            {
                bPlay = false;
                Phase = 9;
            }
        }
	}
}
