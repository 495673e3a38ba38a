// The opening (Logo) and the loading screen: phases by taps, skip, the seen-opening save, sounds, the back key's quit.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LogoTests
{
    /// <summary>Scenes the registry was asked to build after the test replaced their builders.</summary>
    static readonly List<string> Built = new List<string>();

    /// <summary>Starts Logo with a fresh save (plus setup) and probes in place of the Game and Main builders.</summary>
    static Play Start(Action setup = null)
    {
        // The setup runs before Logo loads: it signs out so that sign-in can be seen happening,
        // and it sets the back key's last press time to -1 before the test's own setup.
        var p = new Play(null, () => { GPManager.Instance.Init(); PlayGamesPlatform.Instance.SignOut(); AndroidSystemControl.LastPressTime = -1f; setup?.Invoke(); });
        Built.Clear();
        // The probes go in before Logo loads, so each later Game or Main load only records its
        // name.
        foreach (var name in new[] { "Game", "Main" }) SceneManager.Builders[name] = () => Built.Add(name);
        SceneManager.LoadNow("Logo");
        return p;
    }

    static void Restore()
    {
        // Called from each test's finally so that later loads do not reach the probes.
        SceneManager.Builders.Remove("Game");
        SceneManager.Builders.Remove("Main");
    }

    /// <summary>
    /// Phase numbers are logged as lines of digits only; the length check keeps empty lines out
    /// because All holds for a line with no characters, and from skips lines written before the
    /// test began.
    /// </summary>
    static List<string> Phases(int from) => Debug.History.Skip(from).Where(l => l.Length > 0 && l.All(char.IsDigit)).ToList();

    [Fact]
    public void TapsPlayEveryPhaseThenLoadingLoadsGame()
    {
        // The log's length at the start, so Phases reads only this test's lines.
        int log = Debug.History.Count;
        try
        {
            using var p = Start();
            p.Do("wait 0.1");
            // Sign-in and the tmxk key are both in place 0.1 seconds in.
            Assert.True(Social.localUser.authenticated);
            Assert.True(PlayerPrefs.HasKey("tmxk"));
            p.Do("wait 4.4");
            // By 4.5 seconds only phase 0 has run, and the skip button and the arrow are shown.
            Assert.Equal(new[] { "0" }, Phases(log));
            Assert.True(Play.Find("SkipBtn").activeSelf);
            Assert.Equal("Skip", Play.Find("SkipText").GetComponent<UILabel>().text);
            Assert.True(Play.Find("Arrow").activeSelf);
            // Each tap fades in the next opening picture fully within 0.6 seconds.
            for (int i = 1; i < Scenes.OpeningCount; i++)
            {
                p.Do("tap", "wait 0.6");
                Assert.True(Play.Find("Opening" + i).activeSelf);
                Assert.Equal(1f, Play.Find("Opening" + i).GetComponent<UISprite>().alpha);
            }
            Assert.Equal(-10f, Play.Find("OpeningPanel").transform.localPosition.z);
            // The seen-opening mark is saved before the last tap.
            Assert.Equal(1, PlayerPrefs.GetInt("dhvmsld", 0));
            p.Do("tap", "wait 1.1");
            // The last tap ends the opening with phases 0 through 18 logged, 19 in all, and moves
            // to Loading.
            Assert.Equal(Enumerable.Range(0, 19).Select(i => i.ToString()), Phases(log));
            Assert.Equal("Loading", SceneManager.ActiveSceneName);
            // Loading has not yet asked for Game at this point.
            Assert.Empty(Built);
            float bar = Play.Find("ScrollBar").GetComponent<UIScrollBar>().barSize;
            Assert.InRange(bar, 0.01f, 0.9f);
            // The percentage is the bar size times 100, cut to a whole number: a bar of 0.456
            // reads 45%.
            Assert.Equal((int)(bar * 100) + "%", Play.Find("ValueText").GetComponent<UILabel>().text);
            Assert.Matches("^FeedogTip[123]$", Play.Find("LoadingTip").GetComponent<UISprite>().spriteName);
            p.Do("wait 0.3");
            // 0.3 seconds later, Game is built once.
            Assert.Equal(new[] { "Game" }, Built);
        }
        finally { Restore(); }
    }

    [Fact]
    public void SeenOpeningIsNotReplayedAndStoryGoesToMain()
    {
        int log = Debug.History.Count;
        try
        {
            // With the opening mark at 1 and xbxh at 3, no opening plays and the loader builds
            // Main instead of Game.
            using var p = Start(() => { PlayerPrefs.SetInt("dhvmsld", 1); PlayerPrefs.SetInt("xbxh", 3); });
            p.Do("wait 3.7");
            Assert.Empty(Phases(log));
            Assert.False(Play.Find("SkipBtn").activeSelf);
            p.Do("wait 1.5");
            Assert.Equal(new[] { "Main" }, Built);
        }
        finally { Restore(); }
    }

    [Fact]
    public void SkipEndsTheOpening()
    {
        int log = Debug.History.Count;
        try
        {
            using var p = Start();
            // One tap moves to phase 1, then skip ends the opening from there.
            p.Do("wait 4.5", "tap", "wait 0.6", "click LogoScene OnClickSkip");
            Assert.True(Play.Find("Black").activeSelf);
            p.Do("wait 1.5");
            Assert.Equal(new[] { "0", "1" }, Phases(log));
            Assert.Equal(new[] { "Game" }, Built);
            // Skipping still saves the seen-opening mark.
            Assert.Equal(1, PlayerPrefs.GetInt("dhvmsld", 0));
        }
        finally { Restore(); }
    }

    [Fact]
    public void TapsTooSoonOrOverUIDoNotAdvance()
    {
        int log = Debug.History.Count;
        try
        {
            using var p = Start();
            // A tap at 3.7 seconds is too early: only phase 0 is logged.
            p.Do("wait 3.7", "tap", "wait 0.6");
            Assert.Equal(new[] { "0" }, Phases(log));
            // A tap while the pointer is over the UI is ignored as well; the static flag is
            // cleared again in finally.
            UICamera.isOverUI = true;
            p.Do("tap", "wait 0.1");
            UICamera.isOverUI = false;
            Assert.Equal(new[] { "0" }, Phases(log));
            // Of two taps 0.1 seconds apart, only one advances the phase.
            p.Do("tap", "wait 0.1", "tap");
            Assert.Equal(new[] { "0", "1" }, Phases(log));
        }
        finally { UICamera.isOverUI = false; Restore(); }
    }

    [Fact]
    public void RestartMarkTwoSkipsLogoAndLogin()
    {
        int log = Debug.History.Count;
        try
        {
            // Mark 2 starts at phase 0 at once, with CI hidden and no sign-in.
            using var p = Start(() => PlayerPrefs.SetInt("dhvmsld", 2));
            p.Do("wait 0.1");
            Assert.Equal(new[] { "0" }, Phases(log));
            Assert.False(Play.Find("CI").activeSelf);
            Assert.False(Social.localUser.authenticated);
            p.Do("wait 1");
            // After one second the black cover has faded out completely.
            Assert.Equal(0f, Play.Find("Black").GetComponent<UISprite>().alpha);
        }
        finally { Restore(); }
    }

    [Fact]
    public void SoundsPlayOnPooledCuesThatComeBackWhenDone()
    {
        try
        {
            using var p = Start();
            p.Do("wait 3.7");
            var sm = Play.Find("SoundManager");
            var bgm = sm.GetComponent<AudioSource>();
            // The music loops at volume 0.4.
            Assert.True(bgm.isPlaying && bgm.loop);
            Assert.Equal("bgm0", bgm.clip.name);
            Assert.Equal(0.4f, bgm.volume);
            p.Do("wait 0.6", "tap");
            // Every cue, inactive ones included, so the pool's size can be checked later.
            var cues = sm.GetComponentsInChildren<SoundCue>(true).Select(c => c.gameObject).ToList();
            var playing = cues.Where(c => c.activeSelf).ToList();
            // A tap plays sfx31 on a single cue from the pool.
            Assert.Single(playing);
            Assert.Equal("sfx31", playing[0].GetComponent<AudioSource>().clip.name);
            p.Do("wait 1.05");
            // The cue is switched off once its sound is done.
            Assert.False(playing[0].activeSelf);
            p.Do("tap");
            // The next tap reuses the same cue object, and the pool has not grown.
            Assert.True(playing[0].activeSelf);
            Assert.Equal("sfx32", playing[0].GetComponent<AudioSource>().clip.name);
            Assert.Equal(cues.Count, sm.GetComponentsInChildren<SoundCue>(true).Length);

            var logo = Play.Find("LogoScene").GetComponent<LogoScene>();
            p.Do("wait 1.1");
            // The volume rises to 0.5, the value of the last argument, then falls, and the cue is
            // switched off about half a second in.
            logo.PlaySfx(5, 0.4f, 0.4f, 2f, 0.5f);
            var src = playing[0].GetComponent<AudioSource>();
            p.Do("wait 0.1");
            Assert.InRange(src.volume, 0.2f, 0.35f);
            p.Do("wait 0.15");
            Assert.Equal(0.5f, src.volume);
            p.Do("wait 0.2");
            Assert.InRange(src.volume, 0.1f, 0.25f);
            p.Do("wait 0.06");
            Assert.False(playing[0].activeSelf);
        }
        finally { Restore(); }
    }

    /// <summary>
    /// A second press 0.5 seconds after the first quits; 2.5 seconds is too late and 0.1 seconds
    /// too soon.
    /// </summary>
    [Theory]
    [InlineData(0.5f, true)]
    [InlineData(2.5f, false)]
    [InlineData(0.1f, false)]
    public void BackKeyShowsQuitAlarmAndSecondPressInTimeQuits(float gap, bool quits)
    {
        int log = Debug.History.Count;
        try
        {
            using var p = Start();
            // Off Android, the back key shows nothing.
            p.Do("wait 1", "key escape");
            Assert.False(Play.Find("AlramWindow").activeSelf);
            Application.platform = RuntimePlatform.Android;
            p.Do("wait 0.5", "key escape");
            Assert.True(Play.Find("AlramWindow").activeSelf);
            Assert.Equal("Press back again to quit.", Play.Find("AlramWindowText").GetComponent<UILabel>().text);
            p.Do("wait " + gap.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // The alarm closes by itself before 2.5 seconds and is still open after shorter gaps.
            Assert.Equal(gap < 2f, Play.Find("AlramWindow").activeSelf);
            p.Do("key escape");
            Assert.Equal(quits, Debug.History.Skip(log).Contains("Application.Quit"));
            // After every second press the alarm is open, whether or not the app quit.
            Assert.True(Play.Find("AlramWindow").activeSelf);
        }
        finally { Application.platform = RuntimePlatform.LinuxPlayer; Restore(); }
    }
}
