/*
 * Drives one on-screen dog sprite that reacts to taps and drags by playing tk2d animation clips,
 * and sends effects and sounds through whichever host scene it found, MainScene or FieldScene.
 * Every reaction goes through PlayMotion, which records the motion index and a timeout. Update
 * counts that timeout and calls PlayIdle when it runs out. Some motions chain further clips
 * through the animator's AnimationCompleted callback, from PlayMotion to PlayMotionContinue to
 * PlayMotionFinal, and each stage reads PlayingMotionIdx to pick its clip. The mouse handlers
 * share the drag fields, and OnMouseDown must run before OnMouseDrag, because it records the press
 * point and clears bDragFailed. Several motions set a persistent per-dog flag through
 * SecurityPlayerPrefs the first time they play.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using System;
using Facebook.Unity;

public class MainDog : MonoBehaviour {

    #region VALUES
    public GameObject               MainSceneObj;
    public GameObject               FieldSceneObj;
    CamShake                        MyCamShake;

    MainScene                       MyMainScene;
    public FieldScene               MyFieldScene;

    /// <summary>
    /// Index into PrefabData.DogList, compared with GameData.DogType values to choose per-dog clips
    /// and effects.
    /// </summary>
    public int                      MyDogIdx;
    /// <summary>
    /// Seconds spent in the current motion. Update compares it against MotionDuration.
    /// </summary>
    float                           ElapsedDogEmotionTime;
    /// <summary>
    /// Seconds since the last heart effect while motion 5 plays. A heart is spawned each time it
    /// passes 0.3.
    /// </summary>
    float                           ElapsedHeartMotionTime;
    /// <summary>
    /// Timeout for the current motion. Zero, as set by PlayIdle, turns off the Update timer.
    /// </summary>
    float                           MotionDuration;
    /// <summary>
    /// Start sets this from the transform, and nothing here updates it. Effect positions are
    /// offsets from it, not from the live transform.
    /// </summary>
    public Vector3                  MyPos;
    /// <summary>
    /// Pointer position at the press. The 40 px drag-start test and the 250 px swipe test measure
    /// from it.
    /// </summary>
    Vector3                         DragOrigin;
    /// <summary>
    /// Pointer position on the previous drag frame, used to measure per-frame movement.
    /// </summary>
    Vector3                         DragDeltaOrigin;
    /// <summary>
    /// -1 means idle. Taps only start new motions from this state; drags also from motion 7.
    /// </summary>
    public int                      PlayingMotionIdx;
    /// <summary>
    /// Last non-idle motion started by PlayMotion. PlayIdle leaves it alone, so a tap streak
    /// survives the idle gap between taps.
    /// </summary>
    int                             LastPlayingMotionIdx;
    bool                            bDrag;
    /// <summary>
    /// Once set, the rest of the current gesture is ignored until OnMouseDown or OnMouseUp clears
    /// it.
    /// </summary>
    bool                            bDragFailed;
    /// <summary>
    /// Seconds in the current 0.5 s movement-check window.
    /// </summary>
    float                           DragCheckTime;
    /// <summary>
    /// Total seconds of the active drag. It decides the switch from motion 5 to motion 6.
    /// </summary>
    float                           DragElapsedTime;
    /// <summary>
    /// Pointer travel in the current check window, summed as |dx| + |dy| per frame.
    /// </summary>
    float                           DragMoveDist;
    /// <summary>
    /// Consecutive motion-7 starts. Once it reaches 8, a tap plays motion 8 instead.
    /// </summary>
    int                             ContinueClickCount;
    #endregion

	void Start () {
        // Either scene may be absent. Most calls below check MyMainScene first, then MyFieldScene.
        if (MainSceneObj != null) MyMainScene = MainSceneObj.GetComponent<MainScene>();
        if (FieldSceneObj != null) MyFieldScene = FieldSceneObj.GetComponent<FieldScene>();
        MyCamShake = GetComponent<CamShake>();
        PlayingMotionIdx = -1;
        ContinueClickCount = 0;
        MyPos = transform.position;
    }
	
	void Update () {
        // A duration of 0 means the motion has no timeout and ends only through a callback or an
        // explicit PlayIdle.
        if (PlayingMotionIdx != -1 && MotionDuration > 0.0f) {
            ElapsedDogEmotionTime += Time.deltaTime;
            if (MotionDuration <= ElapsedDogEmotionTime) {
                ElapsedDogEmotionTime = 0;
                // Ends any motion that is still running when its timeout elapses, including
                // multi-stage chains whose last clip cleared the callback.
                PlayIdle();
            } else if (PlayingMotionIdx == 5) {
                ElapsedHeartMotionTime += Time.deltaTime;
                if (ElapsedHeartMotionTime > 0.3f) {
                    ElapsedHeartMotionTime = 0.0f;
                    if (MyMainScene != null) {
                        MyMainScene.PlaySfx(3, 0.0f, 0.0f, 2.0f, 0.5f);
                        // Each heart appears at a random horizontal offset between -50 and 70 from
                        // MyPos.
                        MyMainScene.PlayEffect(6, (MyPos + new Vector3(UnityEngine.Random.Range(-50f, 70f), 0, 0)));
                    } else if (MyFieldScene != null) {
                        MyFieldScene.PlaySfx(3, 0.0f, 0.0f, 2.0f, 0.5f);
                        MyFieldScene.PlayEffect(6, (MyPos + new Vector3(UnityEngine.Random.Range(-50f, 70f), 0, 0)));
                    }
                }
            }
        }
    }

    public void InitDog(int DogIdx, PrefabData PD)
    {
        // Out-of-range indices fall back to 0. With three prefabs, DogIdx 5 or -1 becomes 0.
        if (DogIdx < 0 || DogIdx >= PD.DogList.Count) DogIdx = 0;

        Debug.Log(DogIdx);
        DragElapsedTime = 0.0f;
        ElapsedHeartMotionTime = 0.0f;
        tk2dSpriteAnimator MyAni = GetComponent<tk2dSpriteAnimator>();
        // Only the animation library is copied from the prefab, so every clip name played here
        // must exist in each dog's library.
        tk2dSpriteAnimator Ani = PD.DogList[DogIdx].GetComponent<tk2dSpriteAnimator>();
        if (MyAni != null && Ani != null)
            MyAni.Library = Ani.Library;

        MyDogIdx = DogIdx;
        // PlayIdle runs first, so StopDrag finds no drag motion to cancel. StopDrag still leaves
        // bDragFailed set until the next press.
        PlayIdle();
        StopDrag();
    }

    public bool IsUIWindowActivated() {
        if (MyMainScene != null) return MyMainScene.IsUIWindowActivated();
        else if (MyFieldScene != null) return MyFieldScene.IsUIWindowActivated();
        else return false;
    }

    /// <summary>
    /// Duration is in seconds and feeds the Update timer. Indices outside 0–19, including -1, set
    /// the state but leave the current clip unchanged.
    /// </summary>
    public void PlayMotion(int idx, float Duration = 3.0f) {
        tk2dSpriteAnimator Ani = GetComponent<tk2dSpriteAnimator>();
        PlayingMotionIdx = idx;
        MotionDuration = Duration;
        ElapsedDogEmotionTime = 0.0f;

        // Passing -1 skips the streak bookkeeping, so it neither breaks nor extends a run of taps.
        if (PlayingMotionIdx != -1)
        {
            // Example: seven taps in a row give a count of 6. Nine taps in a row leave a count of
            // 8, so the tenth tap switches to motion 8.
            if (LastPlayingMotionIdx == 7 && PlayingMotionIdx == 7)
                ContinueClickCount++;
            else ContinueClickCount = 0;
            LastPlayingMotionIdx = PlayingMotionIdx;
        }

        switch (PlayingMotionIdx)
        {
            // 진입
            case 0:
                Ani.Play("Yes");
                // The first stage of the chained reactions. When this clip completes,
                // PlayMotionContinue picks the next clip from PlayingMotionIdx.
                Ani.AnimationCompleted = PlayMotionContinue;
                break;
            case 1:
                if (MyDogIdx == (int)GameData.DogType.Lucky) {
                    Ani.Play("Die_Food_2");
                    Ani.AnimationCompleted = PlayMotionContinue;
                    MyFieldScene.PlayEffect(1, new Vector3(50, 80, 0) + MyPos); // 땀
                    MyFieldScene.PlaySfx(18); // 땀
                }
                else if (MyDogIdx == (int)GameData.DogType.Lack) {
                    Ani.Play("Yes");
                    Ani.AnimationCompleted = PlayMotionContinue;
                }
                break;
            case 2:
                Ani.Play("Yes");
                Ani.AnimationCompleted = PlayMotionContinue;
                break;
            case 3:
                if (MyDogIdx == (int)GameData.DogType.Lucky) {
                    Ani.Play("Yes");
                    Ani.AnimationCompleted = PlayMotionContinue;
                }
                else if (MyDogIdx == (int)GameData.DogType.Lack) {
                    Ani.Play("Die_Food_4");
                    Ani.AnimationCompleted = PlayMotionContinue;
                }
                break;
            case 4:
                Ani.Play("Yes");
                Ani.AnimationCompleted = PlayMotionContinue;
                break;
            case 5:
                if(MyDogIdx == (int)GameData.DogType.Lucky) {
                    // On the first time this motion plays for this dog, the flag goes from 0 to 1
                    // and the main scene refreshes its related values once. Later plays skip both
                    // steps. The same pattern repeats for motions 6 to 8.
                    if (SecurityPlayerPrefs.GetInt("dkfflaahtus5", 0) == 0) {
                        SecurityPlayerPrefs.SetInt("dkfflaahtus5", 1);
                        if(MyMainScene != null) MyMainScene.UpdateValueRelated();
                    }
                } else if(MyDogIdx == (int)GameData.DogType.Lack) {
                    if (SecurityPlayerPrefs.GetInt("MotionAlramLack5", 0) == 0) {
                        SecurityPlayerPrefs.SetInt("MotionAlramLack5", 1);
                        if (MyMainScene != null) MyMainScene.UpdateValueRelated();
                    }
                }

                Ani.Play("Main_5");
                // Only this dog continues to Main_5_1. For the other, Main_5 plays until the drag
                // stops or the timeout ends it.
                if (MyDogIdx == (int)GameData.DogType.Lack) Ani.AnimationCompleted = PlayMotionContinue;
                break;
            case 6:
                if (MyDogIdx == (int)GameData.DogType.Lucky) {
                    if(SecurityPlayerPrefs.GetInt("dkfflaahtus6", 0) == 0) {
                        SecurityPlayerPrefs.SetInt("dkfflaahtus6", 1);
                        if (MyMainScene != null) MyMainScene.UpdateValueRelated();
                    }
                } else if(MyDogIdx == (int)GameData.DogType.Lack) {
                    if (SecurityPlayerPrefs.GetInt("MotionAlramLack6", 0) == 0) {
                        SecurityPlayerPrefs.SetInt("MotionAlramLack6", 1);
                        if (MyMainScene != null) MyMainScene.UpdateValueRelated();
                    }
                }

                Ani.Play("Main_6");
                break;
            case 7:
                if (MyDogIdx == (int)GameData.DogType.Lucky) {
                    if (SecurityPlayerPrefs.GetInt("dkfflaahtus7", 0) == 0) {
                        SecurityPlayerPrefs.SetInt("dkfflaahtus7", 1);
                        if (MyMainScene != null) MyMainScene.UpdateValueRelated();
                    }
                } else if (MyDogIdx == (int)GameData.DogType.Lack) {
                    if (SecurityPlayerPrefs.GetInt("MotionAlramLack7", 0) == 0) {
                        SecurityPlayerPrefs.SetInt("MotionAlramLack7", 1);
                        if (MyMainScene != null) MyMainScene.UpdateValueRelated();
                    }
                }
                Ani.Play("Main_7");
                // From here on, the motions are single clips that return to idle as soon as they
                // complete, even before their timeout.
                Ani.AnimationCompleted = PlayIdle;
                break;
            case 8:
                if (MyDogIdx == (int)GameData.DogType.Lucky) {
                    if (SecurityPlayerPrefs.GetInt("dkfflaahtus8", 0) == 0) {
                        SecurityPlayerPrefs.SetInt("dkfflaahtus8", 1);
                        if (MyMainScene != null) MyMainScene.UpdateValueRelated();
                    }
                } else if (MyDogIdx == (int)GameData.DogType.Lack) {
                    if (SecurityPlayerPrefs.GetInt("MotionAlramLack8", 0) == 0) {
                        SecurityPlayerPrefs.SetInt("MotionAlramLack8", 1);
                        if (MyMainScene != null) MyMainScene.UpdateValueRelated();
                    }
                }
                Ani.Play("Main_8");
                Ani.AnimationCompleted = PlayIdle;
                break;
            case 9:
                Ani.Play("Main_9");
                Ani.AnimationCompleted = PlayIdle;
                break;
            case 10:
                Ani.Play("Main_10");
                Ani.AnimationCompleted = PlayIdle;
                break;
            case 11:
                Ani.Play("Main_11");
                Ani.AnimationCompleted = PlayIdle;
                break;
            case 12:
                Ani.Play("Main_12");
                Ani.AnimationCompleted = PlayIdle;
                break;
            case 13:
                Ani.Play("Main_13");
                Ani.AnimationCompleted = PlayIdle;
                break;

            case 14:
                Ani.Play("Main_14");
                Ani.AnimationCompleted = PlayIdle;
                break;
            case 15:
                Ani.Play("Main_15");
                Ani.AnimationCompleted = PlayIdle;
                break;
            case 16:
                Ani.Play("Main_16");
                Ani.AnimationCompleted = PlayIdle;
                break;
            case 17:
                Ani.Play("Main_17");
                Ani.AnimationCompleted = PlayIdle;
                break;
            case 18:
                Ani.Play("Main_18");
                Ani.AnimationCompleted = PlayIdle;
                break;
            case 19:
                Ani.Play("Main_19");
                Ani.AnimationCompleted = PlayIdle;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Second stage, called by the animator when a first-stage clip finishes. Clearing
    /// AnimationCompleted ends the chain, and the dog then holds that clip until the Update timer
    /// idles it.
    /// </summary>
    void PlayMotionContinue(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {

        tk2dSpriteAnimator Ani = GetComponent<tk2dSpriteAnimator>();
        switch (PlayingMotionIdx)
        {
            // 진입
            case 0:
                if (MyDogIdx == (int)GameData.DogType.Lucky) {
                    Ani.Play("Die_Food_1");
                    Ani.AnimationCompleted = null;
                    if (MyFieldScene != null) {
                        MyFieldScene.PlayEffect(0, new Vector3(20, 50, 0) + MyPos); // 번개
                        MyFieldScene.PlaySfx(17); // 번개
                    }
                    // Starts a camera shake with the default 0.33 s duration and scale 1.
                    PlayShake();
                }
                else if (MyDogIdx == (int)GameData.DogType.Lack) {
                    Ani.Play("Die_Food_1");
                    Ani.AnimationCompleted = PlayMotionFinal;
                    if (MyFieldScene != null) {
                        MyFieldScene.PlayEffect(2, new Vector3(50, 80, 0) + MyPos);
                        MyFieldScene.PlaySfx(4);
                    }
                }
                break;
            case 1:
                if (MyDogIdx == (int)GameData.DogType.Lucky) {
                    Ani.Play("Die_Food_2_1");
                    Ani.AnimationCompleted = null;
                }
                else if (MyDogIdx == (int)GameData.DogType.Lack) {
                    Ani.Play("Die_Food_2");
                    Ani.AnimationCompleted = PlayMotionFinal;
                    if (MyFieldScene != null) {
                        MyFieldScene.PlayEffect(2, new Vector3(50, 80, 0) + MyPos);
                        MyFieldScene.PlaySfx(4);
                    }
                }
                break;
            case 2:
                Ani.Play("Die_Food_3");
                Ani.AnimationCompleted = PlayMotionFinal;
                if (MyFieldScene != null) {
                    MyFieldScene.PlayEffect(2, new Vector3(50, 80, 0) + MyPos);
                    MyFieldScene.PlaySfx(4);
                }
                break;
            case 3:
                if (MyDogIdx == (int)GameData.DogType.Lucky) {
                    Ani.Play("Die_Food_4");
                    Ani.AnimationCompleted = null;
                    if (MyFieldScene != null) {
                        MyFieldScene.PlayEffect(2, new Vector3(50, 80, 0) + MyPos);
                        MyFieldScene.PlaySfx(5);
                    }
                }
                else if (MyDogIdx == (int)GameData.DogType.Lack) {
                    Ani.Play("Die_Food_4_1");
                    Ani.AnimationCompleted = null;
                    if (MyFieldScene != null) {
                        MyFieldScene.PlaySfx(5);
                    }
                }
                break;
            case 4:
                Ani.Play("Die_Food_5");
                Ani.AnimationCompleted = PlayMotionFinal;
                if (MyFieldScene != null) {
                    MyFieldScene.PlayEffect(2, new Vector3(50, 80, 0) + MyPos);
                    MyFieldScene.PlaySfx(6);
                }
                break;
            case 5:
                if (MyDogIdx == (int)GameData.DogType.Lack) {
                    Ani.Play("Main_5_1");
                    Ani.AnimationCompleted = null;
                }
                break;
            default:
                // Any motion without a second stage goes straight back to idle.
                PlayIdle();
                break;
        }
    }

    /// <summary>
    /// Third stage, reached only from second-stage clips that set this callback. Motions without a
    /// case here return to idle.
    /// </summary>
    void PlayMotionFinal(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {

        tk2dSpriteAnimator Ani = GetComponent<tk2dSpriteAnimator>();
        switch (PlayingMotionIdx)
        {
            case 0:
                if(MyDogIdx == (int)GameData.DogType.Lack) {
                    Ani.Play("Die_Food_1_1");
                    Ani.AnimationCompleted = null;
                }
                break;
            case 1:
                if(MyDogIdx == (int)GameData.DogType.Lack) {
                    Ani.Play("Die_Food_2_1");
                    Ani.AnimationCompleted = null;
                }
                break;
            case 2:
                if (MyFieldScene != null) {
                    GameObject Obj = MyFieldScene.PlayEffect(3, new Vector3(0, 0, 0) + MyPos); // 페트병 눌림
                    // Schedules StopEffect by name on the spawned effect 1 second later.
                    if(Obj != null) Obj.GetComponent<Effect>().Invoke("StopEffect", 1.0f);
                }
                break;
            case 4:
                Ani.Play("Die_Food_5_1");
                Ani.AnimationCompleted = null;
                break;
            default:
                PlayIdle();
                break;
        }
    }

    /// <summary>
    /// The parameter list matches the animator's completion callback, so this method can be
    /// assigned to AnimationCompleted as well as called directly with no arguments.
    /// </summary>
    public void PlayIdle(tk2dSpriteAnimator sprite = null, tk2dSpriteAnimationClip clip = null) {
        PlayingMotionIdx = -1;
        MotionDuration = 0;
        ElapsedDogEmotionTime = 0.0f;
        tk2dSpriteAnimator Ani = GetComponent<tk2dSpriteAnimator>();
        Ani.Play("Idle");
        // Clears the callback so that the finished idle clip does not trigger a leftover chain
        // step.
        Ani.AnimationCompleted = null;
    }

    public void PlayShake(float Duration = 0.33f, float Scale = 1.0f) {
        // Without a CamShake component on this object, the call does nothing.
        if (MyCamShake != null)
            MyCamShake.StartShake(Duration, Scale);
    }

    void OnMouseDown() {
        if (UICamera.isOverUI) return;
        if (IsUIWindowActivated()) return;
        // Taps start a reaction only from idle. A press during a motion still records the drag
        // origin below.
        if (PlayingMotionIdx == -1)
        {
            if (MyMainScene != null) MyMainScene.GetMiniDogManager().DeselectDog();
            // Trace: with the count at 7, the next tap plays motion 7 and raises it to 8. The tap
            // after that plays motion 8, which sets LastPlayingMotionIdx to 8, so the following
            // tap resets the count to 0.
            if (ContinueClickCount < 8) {
                PlayMotion(7, 3.0f);

                if (MyMainScene != null) {
                    MyMainScene.PlaySfx(3, 0.0f, 0.0f, 2.0f, 0.5f);
                    MyMainScene.PlayEffect(6, new Vector3(50, 80, 0) + MyPos); 
                } else if (MyFieldScene != null) {
                    MyFieldScene.PlaySfx(3, 0.0f, 0.0f, 2.0f, 0.5f);
                    MyFieldScene.PlayEffect(6, new Vector3(50, 80, 0) + MyPos);
                }
            }
            else PlayMotion(8, 3.0f);
        }

        DragOrigin = Input.mousePosition;
        DragDeltaOrigin = Input.mousePosition;
        bDrag = false;
        // This re-arms dragging after StopDrag or a completed swipe left bDragFailed set.
        bDragFailed = false;
    }

    void OnMouseUp() {
        if (UICamera.isOverUI) return;
        // StopDrag sets bDragFailed, and the next line clears it again, so the flag does not carry
        // past the release.
        StopDrag();
        bDragFailed = false;
        return;
    }

    void StartDrag() {
        bDrag = true;
        bDragFailed = false;
        DragCheckTime = 0.0f;
        DragElapsedTime = 0.0f;
        DragCheckTime = 0.0f;
        DragMoveDist = 0.0f;
        // Motion 5 gets a 20 s timeout, longer than the 10 s after which OnMouseDrag switches to
        // motion 6.
        PlayMotion(5, 20.0f);
    }

    void StopDrag() {
        bDrag = false;
        bDragFailed = true;
        ElapsedHeartMotionTime = 0.0f;
        // Only the two drag motions are cancelled. A tap motion or motion 18 keeps playing after
        // the release.
        if (PlayingMotionIdx == 5 || PlayingMotionIdx == 6)
            PlayIdle();
    }

    void OnMouseDrag()
    {
        if (UICamera.isOverUI) return;
        if (bDragFailed) return;
        if(IsUIWindowActivated()) return;
        
        if (bDrag == false)
        {
            // A drag starts only from idle or during the tap motion, once the pointer has moved
            // more than 40 px horizontally from the press. For example, a press at x=100 and a
            // pointer at x=141 start it.
            if (PlayingMotionIdx == -1 || PlayingMotionIdx == 7) {
                if (Mathf.Abs(Input.mousePosition.x - DragOrigin.x) > 40)
                {
                    StartDrag();
                }
            }
        } else
        {
            DragElapsedTime += Time.deltaTime;
            // The switch happens once, because it requires motion 5. PlayMotion also restarts the
            // Update timer with a fresh 20 s.
            if (DragElapsedTime > 10.0f && PlayingMotionIdx == 5)
                PlayMotion(6, 20.0f);

            DragCheckTime += Time.deltaTime;
            var DeltaPos = (Input.mousePosition - DragDeltaOrigin);
            DragDeltaOrigin = Input.mousePosition;
            // Movement is measured as Manhattan distance. A frame move of (3, -4) adds 7.
            DragMoveDist += Mathf.Abs(DeltaPos.x) + Mathf.Abs(DeltaPos.y);

            // A horizontal swipe of more than 250 px from the press plays motion 18, but only for
            // this dog and only once its flag is nonzero. Setting bDragFailed ends the gesture, so
            // the release does not cancel motion 18.
            if (Mathf.Abs(DragOrigin.x - DragDeltaOrigin.x) > 250) {
                if (MyDogIdx == (int)GameData.DogType.Lucky) {
                    if (SecurityPlayerPrefs.GetInt("dkfflaahtus18", 0) != 0) {
                        PlayMotion(18, 3.0f);
                        bDragFailed = true;
                        return;
                    }
                }
            }

            if (DragCheckTime > 0.5f) {
                // If the pointer moved under 40 px in the last 0.5 s window, the drag ends. For
                // example, frame moves of 10, 10 and 15 total 35, which stops it. The counters
                // then restart for the next window.
                if (DragMoveDist < 40.0f) {
                    StopDrag();
                }
                DragCheckTime = 0.0f;
                DragMoveDist = 0.0f;
            }
        }
    }
}
