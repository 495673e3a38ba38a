// The Logo and Loading scene files' part: the opening story's panels, logo, arrow, alarm and skip button; the loading bar, percent and tip.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>One panel for each phase of the opening that fades one in (0..17).</summary>
    public const int OpeningCount = 18;

    /// <summary>The opening: logo, then story panels advanced by taps, then the fade into Loading.</summary>
    public static void Logo()
    {
        MainCamera();
        var go = Obj("LogoScene");
        Add<CamShake>(go);
        var logo = Add<LogoScene>(go);
        logo.MyGameData = NewGameData(go);
        logo.MySoundManagerObj = NewSoundManager();

        logo.OpeningPanel = Obj("OpeningPanel", go);
        logo.OpeningList = Enumerable.Range(0, OpeningCount)
            .Select(i => Sprite("Opening" + i, logo.OpeningPanel, "Opening" + i).gameObject).ToList();
        logo.Black = Sprite("Black", go, "Black").gameObject;

        var ci = Sprite("CI", go, "CI").gameObject;
        var ciFade = Tween<TweenAlpha>(ci, 1f);
        ciFade.from = 0f;
        ciFade.to = 1f;
        logo.CI = ci;

        var arrow = Sprite("Arrow", go, "Arrow", 560, -300).gameObject;
        var arrowMove = Tween<TweenPosition>(arrow, 0.5f);
        arrowMove.from = new Vector3(560, -300, 0);
        arrowMove.to = new Vector3(560, -280, 0);
        var arrowFade = Tween<TweenAlpha>(arrow, 0.5f);
        arrowFade.from = 0f;
        arrowFade.to = 1f;
        Add<UIArrow>(arrow);
        arrow.SetActive(false);
        logo.Arrow = arrow;

        logo.AlramWindow = Sprite("AlramWindow", go, "AlramWindow").gameObject;
        Tween<TweenPosition>(logo.AlramWindow, 0.3f);
        logo.AlramWindowText = Label("AlramWindowText", logo.AlramWindow).gameObject;

        logo.SkipBtn = Sprite("SkipBtn", go, "SkipBtn").gameObject;
        Add<UIButton>(logo.SkipBtn);
        logo.SkipText = Label("SkipText", logo.SkipBtn).gameObject;
    }

    /// <summary>The loading screen: bar, percent and a tip while LoadingScene.NextScene loads.</summary>
    public static void Loading()
    {
        MainCamera();
        var go = Obj("LoadingScene");
        var loading = Add<LoadingScene>(go);
        loading.ScrollBar = Add<UIScrollBar>(Obj("ScrollBar", go)).gameObject;
        loading.ValueText = Label("ValueText", go, "0%").gameObject;
        loading.LoadingTip = Sprite("LoadingTip", go, "FeedogTip1").gameObject;
    }
}
