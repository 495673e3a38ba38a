// Platform services through GPManager from the host: daily gems with the time check, cloud save, reports, permissions; the save's export, import and recovery.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test builds its own Play, so it starts from a fresh save; GPManager is driven through host
/// "click" commands, and results are read back from the returned text, "prefs" output or
/// Debug.History.
/// </summary>
public class ServicesTests
{
    /// <summary>
    /// The cast exposes the client's Files dictionary, keyed by save file name, so tests can empty,
    /// seed or inspect the cloud directly.
    /// </summary>
    static SavedGameClient Cloud => (SavedGameClient)PlayGamesPlatform.Instance.SavedGame;

    /// <summary>The Logo scene after its first frame has set up the service (before any test touches it) and signed in; the cloud starts empty.</summary>
    static Play SignedIn(Action setup = null)
    {
        // The sign-out runs in setup, before the scene starts, so the authentication checked below
        // comes from the Logo scene's first frame rather than from state left by an earlier test.
        var p = new Play("Logo", () => { GPManager.Instance.Init(); PlayGamesPlatform.Instance.SignOut(); setup?.Invoke(); });
        p.Do("wait 0.1");
        Assert.True(Social.localUser.authenticated);
        // Cleared after sign-in so whatever startup may have written doesn't count as a save.
        Cloud.Files.Clear();
        return p;
    }

    [Fact]
    public void DailyGemPaysOnceADay()
    {
        // The history length is taken first so the final check looks only at lines logged by this
        // test.
        int log = Debug.History.Count;
        // No scene is loaded; these GPManager commands work on the save alone.
        using var p = new Play(null);
        Assert.Equal("CheckFreeDate returned True", p.Do("click GPManager CheckFreeDate FreeGem_Lucky_1"));
        Assert.Equal("GiveFreeGem returned 1", p.Do("click GPManager GiveFreeGem FreeGem_Lucky_1 1"));
        // Once a key has paid, the same key is refused for the rest of the day: CheckFreeDate
        // turns False and GiveFreeGem returns -1.
        Assert.Equal("CheckFreeDate returned False", p.Do("click GPManager CheckFreeDate FreeGem_Lucky_1"));
        Assert.Equal("GiveFreeGem returned -1", p.Do("click GPManager GiveFreeGem FreeGem_Lucky_1 1"));
        // A different key is tracked separately, so the total becomes 1 + 2 = 3.
        Assert.Equal("GiveFreeGem returned 2", p.Do("click GPManager GiveFreeGem FreeGem_Lack_1 2"));
        Assert.Equal("FreeGem = 3", p.Do("prefs FreeGem"));
        Assert.Contains("Getting NTP time Successful.", Debug.History.Skip(log));
    }

    [Theory]
    [InlineData(false, "GiveFreeGem returned -1")]
    [InlineData(true, "GiveFreeGem returned 1")]
    public void DailyGemNeedsTheTimeServerOnlyWhenItsStampIsOld(bool recentStamp, string answer)
    {
        // A recent stamp is written into the save before startup; without it the stamp is missing,
        // and so old.
        using var p = new Play(null, () => { if (recentStamp) PlayerPrefs.SetInt("FreeGem_LastNTP", GPManager.LocalTime()); });
        // The responder is started on port 0 and stopped at once, so GPManager is pointed at a
        // port where nothing answers and any time query fails.
        var closed = new Ntp.NtpResponder();
        GPManager.NtpPort = closed.Start(0);
        closed.Stop();
        int log = Debug.History.Count;
        Assert.Equal(answer, p.Do("click GPManager GiveFreeGem FreeGem_Lucky_1 1"));
        // Only the old-stamp case queries the time server; it logs the failure, returns -1 and
        // pays nothing, while a recent stamp pays 1 without a query.
        Assert.Equal(!recentStamp, Debug.History.Skip(log).Contains("Could not get NTP time"));
        Assert.Equal(recentStamp ? 1 : 0, PlayerPrefs.GetInt("FreeGem", 0));
    }

    [Fact]
    public void GemsStopAtTheCapAndTheClaimStillCounts()
    {
        // Starting one below the cap, a claim of 5 can only add 1.
        using var p = new Play(null, () => PlayerPrefs.SetInt("FreeGem", GameData.PROFIT_MAX - 1));
        Assert.Equal("GiveFreeGem returned 1", p.Do("click GPManager GiveFreeGem FreeGem_Lucky_1 5"));
        // With no key and the save at the cap, nothing is paid and 0 comes back.
        Assert.Equal("GiveFreeGem returned 0", p.Do("click GPManager GiveFreeGem 5"));
        // The first claim paid 1 instead of 5 but still used up the key, so it is refused.
        Assert.Equal("GiveFreeGem returned -1", p.Do("click GPManager GiveFreeGem FreeGem_Lucky_1 5"));
        Assert.Equal(GameData.PROFIT_MAX, PlayerPrefs.GetInt("FreeGem", 0));
    }

    [Fact]
    public void CloudSaveThenLoadBringsValuesBackAndReloadsLogo()
    {
        using var p = SignedIn();
        // The cloud copy holds 5 gems and no name.
        p.Do("click GPManager GiveFreeGem 5", "click GPManager SaveToCloud");
        Assert.True(Cloud.Files.ContainsKey(GPManager.savefilename));
        p.Do("click GPManager GiveFreeGem 7");
        SecurityPlayerPrefs.SetString("NewName", "Rex");
        // 5 + 7 = 12 locally, plus a name the cloud copy doesn't have.
        Assert.Equal("FreeGem = 12", p.Do("prefs FreeGem"));
        int log = Debug.History.Count;
        p.Do("click GPManager LoadFromCloud", "wait 0.5");
        Assert.Equal("FreeGem = 5\nNewName = (none)", p.Do("prefs FreeGem NewName"));
        // A load replaces the whole save, so the name is gone rather than kept, then reloads
        // through the Loading scene back to Logo.
        Assert.Equal(new[] { "Loaded scene Loading", "Loaded scene Logo" }, Debug.History.Skip(log).Where(l => l.StartsWith("Loaded scene")));
    }

    [Theory]
    [InlineData(true, null)]
    [InlineData(true, new byte[] { 1, 2, 3 })]
    [InlineData(false, null)]
    public void CloudLoadOfNothingOrBadBytesReportsFailure(bool signedIn, byte[] stored)
    {
        using var p = SignedIn(() => PlayerPrefs.SetInt("FreeGem", 9));
        // Three arbitrary bytes stand for a save that can't be read.
        if (stored != null) Cloud.Files[GPManager.savefilename] = stored;
        if (!signedIn) PlayGamesPlatform.Instance.SignOut();
        var reports = new List<(bool, bool)>();
        GPManager.Instance.LoadFromCloud((save, ok) => reports.Add((save, ok)));
        p.Do("wait 0.5");
        // The first flag marks a save (true) or a load (false), the second success; one failed
        // load is reported in each case.
        Assert.Equal(new[] { (false, false) }, reports);
        // A failed load leaves the save, the scene and, even after the sign-out, the
        // authentication as they were.
        Assert.Equal(9, PlayerPrefs.GetInt("FreeGem", 0));
        Assert.Equal("Logo", SceneManager.ActiveSceneName);
        Assert.True(Social.localUser.authenticated);
    }

    [Fact]
    public void CloudSaveSignedOutReportsFailureAndWritesNothing()
    {
        using var p = SignedIn();
        PlayGamesPlatform.Instance.SignOut();
        var reports = new List<(bool, bool)>();
        GPManager.Instance.SaveToCloud((save, ok) => reports.Add((save, ok)));
        // This report arrives before the call returns, with no frame waited for.
        Assert.Equal(new[] { (true, false) }, reports);
        Assert.Empty(Cloud.Files);
        GPManager.Instance.SaveToCloud((save, ok) => reports.Add((save, ok)));
        // The failed save leaves the player signed in again, so a repeat succeeds at once.
        Assert.Equal((true, true), reports[1]);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ReportsReachTheServiceOnlyWhenSignedIn(bool signedIn)
    {
        using var p = SignedIn();
        if (!signedIn) PlayGamesPlatform.Instance.SignOut();
        var pg = PlayGamesPlatform.Instance;
        pg.ReportedScores.Clear();
        pg.ReportedProgress.Clear();
        p.Do("click GPManager ReportScore 1200 " + GPManager.leaderboard_gold_score, "click GPManager ReportProgress " + GPManager.achievement_bomb + " 100");
        Assert.Equal(signedIn ? new[] { (GPManager.leaderboard_gold_score, 1200L) } : new (string, long)[0], pg.ReportedScores);
        Assert.Equal(signedIn ? new[] { (GPManager.achievement_bomb, 100.0) } : new (string, double)[0], pg.ReportedProgress);
    }

    /// <summary>
    /// Permissions and the SDK level are static, so each permission test restores them in its
    /// finally for the next.
    /// </summary>
    static void ClearPermissions()
    {
        PermissionsManager.GrantedPermissions.Clear();
        PermissionsManager.ShowRationaleFor.Clear();
        AndroidNativeUtility.SDKLevel = 23;
    }

    /// <summary>granted/rationale: R read, W write; answers: the open dialogs' answers in turn (GPManager's explaining one, the phone's request); expect: the permissions granted, or null for a null result.</summary>
    [Theory]
    [InlineData(23, "RW", "", "", null)]
    [InlineData(22, "", "", "", null)]
    [InlineData(23, "", "", "yes", "RW")]
    [InlineData(23, "W", "", "yes", "R")]
    [InlineData(23, "R", "W", "yes yes", "W")]
    [InlineData(23, "", "R", "no", null)]
    public void PermissionRequestAsksOnlyForWhatIsMissing(int sdk, string granted, string rationale, string answers, string expect)
    {
        // R maps to read; any other letter maps to write.
        static IEnumerable<AN_Permission> Set(string s) =>
            s.Select(c => c == 'R' ? AN_Permission.READ_EXTERNAL_STORAGE : AN_Permission.WRITE_EXTERNAL_STORAGE);
        var results = new List<AN_GrantPermissionsResult>();
        // One delegate instance is kept so the same handler can be removed from both events in the
        // finally.
        Action<AN_GrantPermissionsResult> onResult = results.Add;
        try
        {
            using var p = new Play(null);
            AndroidNativeUtility.SDKLevel = sdk;
            PermissionsManager.GrantedPermissions.UnionWith(Set(granted));
            PermissionsManager.ShowRationaleFor.UnionWith(Set(rationale));
            GPManager.RequestReadWritePermission(onResult, "Photos");
            // The explaining dialog, whose message holds the reason text followed by " [", is
            // shown only when the phone asks for a rationale.
            Assert.Equal(rationale != "", AndroidDialog.Current?.Message.Contains("Photos [") == true);
            // Each answer must come before any result; e.g. for granted "R", rationale "W", the
            // first yes goes to the explanation, the second to the phone's request, and the result
            // grants only W.
            foreach (var answer in answers.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                Assert.Empty(results);
                Assert.Equal("", p.Do("dialog " + answer));
            }
            Assert.Null(AndroidDialog.Current);
            var result = Assert.Single(results);
            // A null result stands for no request: all granted already, SDK below 23, or the
            // explanation refused.
            Assert.Equal(expect == null, result == null);
            if (expect != null)
                Assert.Equal(Set(expect).OrderBy(x => x), result.Granted.Where(g => g.Value).Select(g => g.Key).OrderBy(x => x));
        }
        finally
        {
            // The handler may have been subscribed to either event, so it is removed from both.
            PermissionsManager.ActionPermissionsRequestCompleted -= onResult;
            GPManager.ActionPermissionsRequestCompleted -= onResult;
            ClearPermissions();
        }
    }

    [Fact]
    public void RefusedPermissionIsExplainedBeforeItIsAskedAgain()
    {
        int log = Debug.History.Count;
        try
        {
            using var p = new Play(null);
            // The first request is refused at the phone; the second shows the explanation first
            // because of that refusal.
            p.Do("click GPManager RequestReadWritePermission Photos", "dialog no", "click GPManager RequestReadWritePermission Photos");
            Assert.StartsWith("Photos [", AndroidDialog.Current.Message);
            p.Do("dialog yes", "dialog yes", "click GPManager RequestReadWritePermission Photos");
            // The third request finds both granted and reports null; 37 is the length of
            // "RequestReadWritePermission callback: ".
            Assert.Equal(new[] { "READ_EXTERNAL_STORAGE=False WRITE_EXTERNAL_STORAGE=False", "READ_EXTERNAL_STORAGE=True WRITE_EXTERNAL_STORAGE=True", "null" },
                Debug.History.Skip(log).Where(l => l.StartsWith("RequestReadWritePermission callback: ")).Select(l => l.Substring(37)));
        }
        finally { ClearPermissions(); }
    }

    [Theory]
    [InlineData(new byte[] { 2, 0, 0, 0, 0, 0, 0, 0 })]
    [InlineData(null)]
    public void ImportOfUnreadableBytesChangesNothing(byte[] bytes)
    {
        using var p = new Play(null);
        SecurityPlayerPrefs.SetInt("FreeGem", 4);
        SecurityPlayerPrefs.SetString("NewName", "Rex");
        // null: a good export with one byte too many
        bytes ??= SecurityPlayerPrefs.ExtractBinary().Concat(new byte[] { 0 }).ToArray();
        SecurityPlayerPrefs.SetInt("FreeGem", 6);
        // A rejected import applies nothing at all, leaving 6 and the name.
        Assert.False(SecurityPlayerPrefs.ImportBinary(bytes));
        Assert.Equal("FreeGem = 6\nNewName = \"Rex\"", p.Do("prefs FreeGem NewName"));
    }

    [Fact]
    public void RecoveryAtLogoGivesOwnedPetsLevelOneAndTheirCapOnce()
    {
        using var p = new Play("Logo", () =>
        {
            SecurityPlayerPrefs.SetInt("DogID_0", 1);
            SecurityPlayerPrefs.SetInt("DogID_6", 1);
            SecurityPlayerPrefs.SetInt("DogLevel_6", 7);
            SecurityPlayerPrefs.SetInt("DogID_9", 1);
            SecurityPlayerPrefs.SetInt("DogLevel_9", 4);
            SecurityPlayerPrefs.SetInt("DogMaxLevel_9", 33);
        });
        // Pets 0 and 6 have no max level stored, so both get level 1 and their grade's cap, even
        // pet 6's stored 7; pet 9 keeps its values and unowned pet 1 gets no key.
        p.Do("wait 0.1");
        var data = Play.Find("LogoScene").GetComponent<GameData>().MiniDogAbilityList;
        // The cap comes from the pet's grade in the ability list, mapped through the basic max
        // level.
        int Cap(int id) => MiniDogManager.GetMiniDogDataBasicMaxLevel(data.First(d => d.ID == id).Grade);
        Assert.Equal($"DogLevel_0 = 1\nDogMaxLevel_0 = {Cap(0)}\nDogLevel_6 = 1\nDogMaxLevel_6 = {Cap(6)}\nDogLevel_9 = 4\nDogMaxLevel_9 = 33\nDogLevel_1 = (none)",
            p.Do("prefs DogLevel_0 DogMaxLevel_0 DogLevel_6 DogMaxLevel_6 DogLevel_9 DogMaxLevel_9 DogLevel_1"));
        PlayerPrefs.DeleteKey("DogLevel_0");
        // Logo runs again through the loading scene, yet the deleted level isn't written back, so
        // recovery happens only once.
        p.Do("click LoadingScene LoadScene Logo", "wait 0.5");
        Assert.Equal("Logo", SceneManager.ActiveSceneName);
        Assert.Equal("DogLevel_0 = (none)", p.Do("prefs DogLevel_0"));
    }
}
