/*
 * Runs the launch sequence in order: it restores saved data, picks a language, and fades a logo
 * while sign-in completes. It then steps an opening story through panel tweens, one step per tap,
 * and finally fades to black and loads the next scene. The stored "dhvmsld" value chooses the
 * route. Start shows the logo and signs in unless the value is 2, and the sign-in paths play the
 * story for 0 or 2 but go straight to EndOpening otherwise. Update feeds taps in, and
 * PlayNextOpening gates and runs each step; the two share OpeningPhase and ElapsedTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Facebook.Unity;

public class LogoScene : MonoBehaviour
{
    public GameObject OpeningPanel;
    public GameObject Black;
    /// <summary>
    /// Story panels indexed by phase number; the tween helpers ignore indices at or past Count, so
    /// a shorter list just skips those steps.
    /// </summary>
    public List<GameObject> OpeningList;
    public GameObject Arrow;

    public GameObject CI;

    public GameObject AlramWindow;
    public GameObject AlramWindowText;

    public GameObject SkipBtn;
    public GameObject SkipText;

    public GameData MyGameData;
    public int LangCode;

    public GameObject MySoundManagerObj;
    SoundManager MySoundManager; // 별도의 메모리를 할당받지 않는 MonoBehaviour의 포인터

    /// <summary>
    /// Seconds since the last accepted advance, accumulated in Update only once OpeningPhase is 0
    /// or more.
    /// </summary>
    float ElapsedTime;

    /// <summary>
    /// Starts at -1 before the story; each accepted advance increments it, and step 18 ends the
    /// opening.
    /// </summary>
    int OpeningPhase;

	// Use this for initialization
	void Start ()
	{
        SecurityPlayerPrefs.RecoverDataVer1(MyGameData);
        Achievement.CalcTotalStar(MyGameData);
        
        SecurityPlayerPrefs.SetInt("Story", 0);

        // With -1 passed as the default and nothing stored, the system language decides: Korean 1,
        // English 2, Japanese 3, anything else 0. For example, a French device with no saved
        // choice gets 0, which then indexes LocaleList.
        LangCode = SecurityPlayerPrefs.GetInt("djsdj", -1); // -1이 디폴트
        if (LangCode == -1)
        {
            if (Application.systemLanguage == SystemLanguage.Korean)
                LangCode = 1;
            else if (Application.systemLanguage == SystemLanguage.English)
                LangCode = 2;
            else if (Application.systemLanguage == SystemLanguage.Japanese)
                LangCode = 3;
            else
                LangCode = 0;
        }

        AlramWindow.SetActive(false);
        Black.SetActive(false);
        SkipBtn.SetActive(false);

        // -1 lets the first PlayNextOpening call pass the half-second gate with no elapsed time.
        OpeningPhase = -1;
        for (int i = 0; i < OpeningList.Count; i++)
            OpeningList[i].SetActive(false);
        CI.GetComponent<TweenAlpha>().PlayForward();
        SkipText.GetComponent<UILabel>().text = MyGameData.LocaleList[LangCode].LocaleText[234];

        if (ADManager.Instance != null)
            ADManager.Instance.HideBannerAD();

        Application.targetFrameRate = 60;

        // Resetting the shared back-key timestamp starts Update's debounce fresh, and timeScale 1
        // keeps the scaled deltaTime behind ElapsedTime running.
        GPManager.LastBackBtnClickTime = 0;
        Time.timeScale = 1;

        int bFirstPlay = SecurityPlayerPrefs.GetInt("dhvmsld", 0);
        // Routes by value: 0 shows the logo, signs in, then plays the story; 1 does the same but
        // then fades straight to the next scene; 2 skips the logo, fades the black cover out over
        // 1 s and plays the story at once.
        if (bFirstPlay != 2)
        {
            // HideCI fires after 2 s; while it is still pending, LoginCallBackGPGS only records
            // completion so the logo is not cut short.
            Invoke("HideCI", 2f);
            Login();
        }
        else
        {
            Black.SetActive(true);
            TweenAlpha SplashTween = Black.AddComponent<TweenAlpha>();
            SplashTween.duration = 1f;
            SplashTween.from = 1f;
            SplashTween.to = 0f;
            SplashTween.PlayForward();
            SplashTween.onFinished.Clear();

            CI.SetActive(false);
            // Calling the callback directly works because no HideCI is pending, so it goes
            // straight to the value check and, with 2 stored, starts the story.
            LoginCallBackGPGS(true);
        }
    }

    /// <summary>
    /// Starts the logo fading out. If sign-in already finished during the 2 s wait, the story or
    /// exit follows 1.6 s later; otherwise the sign-in callback drives it when it arrives.
    /// </summary>
    void HideCI()
    {
        CI.GetComponent<TweenAlpha>().PlayReverse();
        if (bLoginCompleted)
            Invoke("LoginComplete", 1.6f);
    }

    void ShowArrow()
    {
        Arrow.GetComponent<UIArrow>().ShowArrow();
    }
    void HideArrow()
    {
        Arrow.GetComponent<UIArrow>().HideArrow();
    }

    void Login()
    {
        if (GPManager.Instance != null)
        {
            GPManager.Instance.Init();
            GPManager.Login(LoginCallBackGPGS);
        }
    }

    /// <summary>
    /// Set only when sign-in finishes before HideCI has run, telling HideCI to schedule
    /// LoginComplete.
    /// </summary>
    bool bLoginCompleted;
    public void LoginCallBackGPGS(bool result)
    {
        // While the logo timer is pending, both a 5 s fallback and HideCI's own 1.6 s call get
        // scheduled. Whichever LoginComplete runs first cancels the rest.
        if (IsInvoking("HideCI"))
        {
            bLoginCompleted = true;
            Invoke("LoginComplete", 5f); // gpgs에서 좀 오래 걸릴 경우의 대책
            return;
        }

        int bFirstPlay = SecurityPlayerPrefs.GetInt("dhvmsld", 0);
        if(bFirstPlay == 0 || bFirstPlay == 2)
            PlayNextOpening();
        else
            EndOpening();
    }

    public void LoginComplete()
    {
        // Without this, the second scheduled call could run PlayNextOpening again.
        CancelInvoke("LoginComplete");

        int bFirstPlay = SecurityPlayerPrefs.GetInt("dhvmsld", 0);
        if (bFirstPlay == 0 || bFirstPlay == 2)
            PlayNextOpening();
        else
            EndOpening();
    }

    /// <summary>
    /// Called only from phase 0, so PlaySfx calls made before it find MySoundManager null and play
    /// nothing.
    /// </summary>
    void InitSound()
    {
        if (MySoundManagerObj != null)
        {
            MySoundManager = MySoundManagerObj.GetComponent<SoundManager>();
            if (MySoundManager != null)
            {
                MySoundManager.PlayBGM(0, 0.4f);
            }
        }
    }

    // 외부에서도 쉽게 접근하기위해 포인터와 함수 제작
    public void PlaySfx(int idx, float NewFadeIn = 0, float NewFadeOut = 0, float Pitch = 1.0f, float Volume = 1.0f)
    {
        if (MySoundManager != null)
        {
            MySoundManager.PlaySfx(idx, NewFadeIn, NewFadeOut, Pitch, Volume);
        }
    }

    void Update()
    {
        // GetKey reads a held Escape every frame, so the 0.3 s gap on unscaled time limits it to
        // one action per interval. When the quit handler returns false, a quit notice is shown
        // instead.
        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape) && GPManager.LastBackBtnClickTime + 0.3f < Time.unscaledTime)
        {
            GPManager.LastBackBtnClickTime = Time.unscaledTime;

            if (AndroidSystemControl.QuitByBackButton() == false)
                ShowNextQuit();
        }
        else if (OpeningPhase >= 0)
        {
            ElapsedTime += Time.deltaTime;
            // Taps landing on UI, such as the skip button, are left to that UI instead of also
            // advancing the story.
            if (UICamera.isOverUI == false && Input.GetMouseButtonDown(0))
            {
                PlayNextOpening();
            }
        }
    }

    void ShowNextQuit()
    {
        OnClickShowAlram(MyGameData.LocaleList[LangCode].LocaleText[235]);
    }
    /// <summary>
    /// Each call restarts the 2 s close timer, so repeated notices keep the window up. Clearing
    /// onFinished drops a HideAlram set by an earlier close, so it cannot deactivate the window as
    /// it slides back in.
    /// </summary>
    public void OnClickShowAlram(string AlramText)
    {
        AlramWindowText.GetComponent<UILabel>().text = AlramText;

        CancelInvoke("CloseAlram");
        Invoke("CloseAlram", 2f);
            AlramWindow.GetComponent<TweenPosition>().from = new Vector3(940, 0, 0);
            AlramWindow.GetComponent<TweenPosition>().to = new Vector3(0, 0, 0);
            AlramWindow.GetComponent<TweenPosition>().ResetToBeginning();
            AlramWindow.GetComponent<TweenPosition>().PlayForward();
            AlramWindow.GetComponent<TweenPosition>().onFinished.Clear();
            AlramWindow.SetActive(true);
    }
    void CloseAlram()
    {
        // Only an active window slides out from x 0 to -940; HideAlram deactivates it when that
        // tween ends.
        if(AlramWindow.activeInHierarchy == true)
        {
            AlramWindow.GetComponent<TweenPosition>().from = new Vector3(0, 0, 0);
            AlramWindow.GetComponent<TweenPosition>().to = new Vector3(-940, 0, 0);
            AlramWindow.GetComponent<TweenPosition>().ResetToBeginning();
            AlramWindow.GetComponent<TweenPosition>().PlayForward();
            AlramWindow.GetComponent<TweenPosition>().SetOnFinished(HideAlram);
        }
    }

    void HideAlram()
    {
        AlramWindow.SetActive(false);
    }

    public void PlayNextOpening()
    {
        // Taps within 0.5 s of the last advance are ignored; -1 passes unconditionally for the
        // first step.
        if (OpeningPhase == -1 || ElapsedTime > 0.5f)
        {
            OpeningPhase++;
            ElapsedTime = 0;

            Debug.Log(OpeningPhase);

            switch (OpeningPhase)
            {
                case 0:
                    // Once 1 is stored, a later launch that reaches the sign-in callback fades to
                    // the next scene instead of replaying the story.
                    SecurityPlayerPrefs.SetInt("dhvmsld", 1);
                    InitSound();

                    FadeIn(0);
                    SkipBtn.SetActive(true);
                    break;
                case 1:
                    PlaySfx(31);
                    // A half fade keeps the previous panel dimmed behind the new one; for example,
                    // a panel at alpha 1 drops to 0.5.
                    FadeOut(0, true);
                    FadeIn(1);
                    break;
                case 2:
                    PlaySfx(32);
                    FadeOut(1, true);
                    FadeIn(2);
                    break;
                case 3:
                    PlaySfx(31);
                    Shake();
                    ScaleUp(3);
                    FadeIn(3);
                    break;
                case 4:
                    PlaySfx(26);
                    Shake();
                    ScaleOut(3);
                    FadeOut(3);
                    ScaleUp(4);
                    FadeIn(4);
                    break;
                case 5:
                    PlaySfx(3);
                    ScaleOut(2);
                    FadeOut(2);
                    ScaleOut(4);
                    FadeOut(4);
                    FadeIn(5);
                    break;
                case 6:
                    PlaySfx(31);
                    FadeOut(5, true);
                    ScaleOut(1);
                    FadeOut(1);
                    FadeIn(6);
                    break;
                case 7:
                    PlaySfx(26);
                    FadeIn(7);
                    break;
                case 8:
                    PlaySfx(28);
                    FadeIn(8);
                    break;
                case 9:
                    PlaySfx(26);
                    FadeOut(0);
                    FadeOut(5);
                    FadeOut(6);
                    FadeOut(7);
                    FadeOut(8);
                    FadeIn(9);
                    break;
                case 10:
                    PlaySfx(28);
                    PosOut(9);
                    FadeOut(9);
                    PosIn(10);
                    FadeIn(10);
                    break;
                case 11:
                    PlaySfx(17);
                    PosOut(10);
                    FadeOut(10);
                    PosIn(11);
                    FadeIn(11);
                    break;
                case 12:
                    PlaySfx(36, 0, 0, 1.5f, 0.5f);
                    PosOut(11, true);
                    FadeOut(11);
                    Shake();
                    PosIn(12, true);
                    FadeIn(12);
                    break;
                case 13:
                    PlaySfx(11, 0, 0, 1f, 0.5f);
                    PosOut(12);
                    FadeOut(12);
                    Shake();
                    PosIn(13, true);
                    FadeIn(13);
                    break;
                case 14:
                    PlaySfx(11, 0, 0, 1f, 0.5f);
                    Shake();
                    PosIn(14);
                    FadeIn(14);
                    break;
                case 15:
                    PlaySfx(28);
                    PosOut(13, true);
                    FadeOut(13);
                    PosOut(14);
                    FadeOut(14);
                    PosIn(15);
                    FadeIn(15);
                    break;
                case 16:
                    PlaySfx(6);
                    PosOut(15);
                    FadeOut(15);
                    PosIn(16);
                    FadeIn(16);
                    break;
                case 17:
                    PlaySfx(14, 0, 0, 0.5f);
                    PlaySfx(24);
                    PosOut(16);
                    FadeOut(16);
                    // The final panel gets a longer, stronger shake (1 s, scale 2) than the 0.33 s
                    // default.
                    Shake(1f, 2f);
                    ScaleUp(17);
                    FadeIn(17);
                    break;
                case 18:
                    FadeOut(17);
                    SecurityPlayerPrefs.SetInt("dhvmsld", 1);
                    EndOpening();
                    break;
                default:
                    break;
            }
        }
        // This runs even when the gate above rejected the tap: it hides the arrow and schedules it
        // back half a second later. At step 18 the arrow is left alone while the scene fades out.
        if (OpeningPhase != 18)
        {
            HideArrow();
            Invoke("ShowArrow", 0.5f);
        }
    }

    void Shake(float Duration = 0.33f, float Scale = 1f)
    {
        // GetComponent needs a CamShake on this same GameObject; OpeningPanel's transform is
        // handed to it.
        GetComponent<CamShake>().StartShake(Duration, Scale, OpeningPanel.transform);
    }
    void ScaleUp(int Phase)
    {
        if (Phase >= OpeningList.Count)
            return;

        // Each helper reuses the panel's tween component if present and adds one on first use.
        TweenScale myTween = OpeningList[Phase].GetComponent<TweenScale>();
        if (myTween == null)
            myTween = OpeningList[Phase].AddComponent<TweenScale>();

        // Grows from zero to full size with a bounce over 0.4 s; ResetToBeginning restarts from
        // the from value even if the tween ran before.
        myTween.duration = 0.4f;
        myTween.from = Vector3.one * 0f;
        myTween.to = Vector3.one * 1f;
        myTween.method = UITweener.Method.BounceIn;
        myTween.ResetToBeginning();
        myTween.PlayForward();
    }
    void ScaleOut(int Phase)
    {
        if (Phase >= OpeningList.Count)
            return;

        TweenScale myTween = OpeningList[Phase].GetComponent<TweenScale>();
        if (myTween == null)
            myTween = OpeningList[Phase].AddComponent<TweenScale>();

        myTween.duration = 0.2f;
        myTween.from = Vector3.one * 1f;
        myTween.to = Vector3.zero;
        myTween.method = UITweener.Method.Linear;
        myTween.ResetToBeginning();
        myTween.PlayForward();
    }

    void PosIn(int Phase, bool bRevDir = false)
    {
        if (Phase >= OpeningList.Count)
            return;

        TweenPosition myTween = OpeningList[Phase].GetComponent<TweenPosition>();
        if (myTween == null)
            myTween = OpeningList[Phase].AddComponent<TweenPosition>();

        Transform MyT = OpeningList[Phase].transform;

        // Slides in over 0.3 s from 200 units right of the current local x (left with bRevDir)
        // back to that x. The y value comes from the tween's existing from value, not from the
        // transform. Example: x 50 runs from 250 to 50.
        myTween.duration = 0.3f;
        if (bRevDir)
            myTween.from = new Vector3(MyT.localPosition.x - 200, myTween.from.y, 0);
        else
            myTween.from = new Vector3(MyT.localPosition.x + 200, myTween.from.y, 0);
        myTween.to = new Vector3(MyT.localPosition.x, myTween.from.y, 0);
        myTween.method = UITweener.Method.BounceIn;
        myTween.ResetToBeginning();
        myTween.PlayForward();
    }
    void PosOut(int Phase, bool bRevDir = false)
    {
        if (Phase >= OpeningList.Count)
            return;

        TweenPosition myTween = OpeningList[Phase].GetComponent<TweenPosition>();
        if (myTween == null)
            myTween = OpeningList[Phase].AddComponent<TweenPosition>();

        Transform MyT = OpeningList[Phase].transform;

        // Slides from the current x 600 units left (right with bRevDir) over 0.2 s; for example, x
        // 50 ends at -550.
        myTween.duration = 0.2f;
        myTween.from = new Vector3(MyT.localPosition.x, myTween.from.y, 0);
        if (bRevDir)
            myTween.to = new Vector3(MyT.localPosition.x + 600, myTween.from.y, 0);
        else
            myTween.to = new Vector3(MyT.localPosition.x - 600, myTween.from.y, 0);
        myTween.method = UITweener.Method.Linear;
        myTween.ResetToBeginning();
        myTween.PlayForward();
    }

    void FadeIn(int Phase, bool bHalf=false)
    {
        if (Phase >= OpeningList.Count)
            return;

        TweenAlpha myTween = OpeningList[Phase].GetComponent<TweenAlpha>();
        if (myTween == null)
            myTween = OpeningList[Phase].AddComponent<TweenAlpha>();

        myTween.duration = 0.2f;
        // An inactive panel starts from 0 so it does not flash at an old alpha, while an active
        // one continues from its UISprite's current alpha. With bHalf, 0.3 goes to 0.8, and 0.8 is
        // capped at 1.
        if (!OpeningList[Phase].activeInHierarchy)
            myTween.from = 0;
        else
            myTween.from = OpeningList[Phase].GetComponent<UISprite>().alpha;
        if (bHalf)
            myTween.to = Mathf.Min(1f, myTween.from + 0.5f);
        else
            myTween.to = 1;
        OpeningList[Phase].SetActive(true);
        myTween.ResetToBeginning();
        myTween.PlayForward();
    }
    void FadeOut(int Phase, bool bHalf = false)
    {
        if (Phase >= OpeningList.Count)
            return;

        TweenAlpha myTween = OpeningList[Phase].GetComponent<TweenAlpha>();
        if (myTween == null)
            myTween = OpeningList[Phase].AddComponent<TweenAlpha>();

        myTween.duration = 0.2f;
        // Starts from the sprite's current alpha and never deactivates the panel. With bHalf the
        // alpha drops by 0.5, floored at 0: 1 becomes 0.5, and 0.3 becomes 0.
        myTween.from = OpeningList[Phase].GetComponent<UISprite>().alpha;
        if (bHalf)
            myTween.to = Mathf.Max(0f, myTween.from + (-0.5f));
        else
            myTween.to = 0;

        myTween.ResetToBeginning();
        myTween.PlayForward();
    }
    void EndOpening()
    {
        // The skip button goes, so a second tap cannot start a second fade and load.
        SkipBtn.SetActive(false);
        // If Black is missing, the 1 s fade is skipped and the load starts immediately; otherwise
        // LoadNextScene waits for the fade to finish.
        if (Black != null)
        {
            Black.SetActive(true);
            TweenAlpha SplashTween = Black.AddComponent<TweenAlpha>();
            SplashTween.duration = 1f;
            SplashTween.from = 0f;
            SplashTween.to = 1f;
            SplashTween.PlayForward();
            SplashTween.SetOnFinished(LoadNextScene);
        }
        else
            LoadNextScene();
    }
    void LoadNextScene()
    {
        System.GC.Collect();

        int StoryIndex = SecurityPlayerPrefs.GetInt("xbxh", 0);
        if(StoryIndex == 0)
            LoadingScene.LoadScene("Game");
        else
            LoadingScene.LoadScene("Main");
    }

    public void OnClickSkip()
    {
        // Storing 1 makes later launches go from sign-in straight to the next scene, as if the
        // story had finished.
        SecurityPlayerPrefs.SetInt("dhvmsld", 1);
        EndOpening();
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {

        }
    }
}
