// The main room through the host: the pet draw and its reward sequence, a new pet's day, the info window, pets reached by number, feeding, attaching, renaming, the tutorials, the windows and the value labels.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainTests
{
    /// <summary>
    /// The harness finds the first pet clone by this name; a second one is found as this name plus
    /// #2.
    /// </summary>
    const string Pet0 = "MiniDog00(Clone)";

    /// <summary>Owns a pet at the level and cap; unless it is to sleep, its daily gem is already taken.</summary>
    static void Own(int id, int level, int cap, bool sleepy = false)
    {
        // Ownership, level and cap are separate keys, each ending in the pet's id.
        SecurityPlayerPrefs.SetInt("DogID_" + id, 1);
        SecurityPlayerPrefs.SetInt("DogLevel_" + id, level);
        SecurityPlayerPrefs.SetInt("DogMaxLevel_" + id, cap);
        // Stamping today's gem with the local time counts the pet as already rewarded; sleepy pets
        // are left without the stamp and start asleep.
        if (!sleepy) SecurityPlayerPrefs.SetInt("FreeGem_MiniDog_" + id, GPManager.LocalTime());
    }

    static void TutorialsDone()
    {
        // Marks both tutorials done so that neither one starts.
        SecurityPlayerPrefs.SetInt("Evt_TutoMiniDogFeed", 1);
        SecurityPlayerPrefs.SetInt("Evt_TutoMiniDogFusion", 1);
    }

    static MiniDogManager Manager => Play.Find("MiniDogManager").GetComponent<MiniDogManager>();
    static MainScene Scene => Play.Find("MainScene").GetComponent<MainScene>();
    static string Text(string name) => Play.Find(name).GetComponent<UILabel>().text;
    static bool Active(string name) => Play.Find(name).activeInHierarchy;
    /// <summary>
    /// Returns -1 for a key that was never set, so a missing value can be told apart from a saved
    /// 0.
    /// </summary>
    static int Int(string key) => SecurityPlayerPrefs.GetInt(key, -1);

    static MiniDog Pet(int id) =>
        Engine.All().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<MiniDog>()).FirstOrDefault(m => m != null && m.DogID == id);

    static string Clip(MiniDog pet) => pet.GetComponent<tk2dSpriteAnimator>().CurrentClip.name;

    /// <summary>
    /// Null when no ability entry has that ID.
    /// </summary>
    static GameData.MiniDogAbilityData Data(int id) => Scene.MyGameData.MiniDogAbilityList.Find(d => d.ID == id);

    [Fact]
    public void Draw_NewPet_PlaysTheSequenceNamesThePetAndBringsItIn()
    {
        using var p = new Play("Main", TutorialsDone);
        p.Do("wait 0.5", "click MainScene OnClickMiniDogGen");
        // For a new pet the event code is the pet's id, from 0 to 10.
        int id = Int("MiniDogGetEvt");
        Assert.InRange(id, 0, 10);
        Assert.Equal(1, Int("DogID_" + id));
        Assert.Equal(1, Int("DogLevel_" + id));
        // The new pet starts at level 1 with its grade's basic cap.
        Assert.Equal(MiniDogManager.GetMiniDogDataBasicMaxLevel(Data(id).Grade), Int("DogMaxLevel_" + id));
        Assert.True(Manager.bGachaMode);
        Assert.True(Active("Black"));

        // At 1.2 seconds into the draw, the value window is hidden and the basket is shown.
        p.Do("wait 1.2");
        Assert.False(Active("ValueWindow"));
        Assert.True(Active("BoxBasket"));
        p.Do("wait 2");
        Assert.True(Active("BoxDogHand"));
        // The box dog plays its idle clip with the id in two digits: pet 7 gives s_07_idle.
        Assert.Equal("s_" + id.ToString("D2") + "_idle", Play.Find("BoxDog").GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
        Assert.False(Active("NameWindow"));
        p.Do("wait 2");
        // Two seconds after the hand appears, the name window opens showing Name, and the pet is
        // not yet in the room.
        Assert.True(Active("NameWindow"));
        Assert.Equal("Name", Text("NameWindowNameText"));
        Assert.Null(Pet(id));

        // Typing a name and closing the window ends the draw sequence.
        p.Do("type NameWindowNameInput Rex", "click MiniDogManager OnClickNameWindowClose", "wait 1");
        Assert.Equal("Rex", SecurityPlayerPrefs.GetString("DogName_" + id, ""));
        Assert.False(Manager.bGachaMode);
        Assert.False(Active("BoxBasket"));
        Assert.False(Active("NameWindow"));
        Assert.True(Active("ValueWindow"));
        Assert.False(Active("ShopWindow"));
        Assert.True(Active("InfoWindow"));
        Assert.NotNull(Pet(id));
        // The banner ad is shown again.
        Assert.True(ADManager.Instance.BannerVisible);
    }

    [Theory]
    [InlineData(false)]     // a known pet below its full cap: the cap rises by 2
    [InlineData(true)]      // every pet at its full cap: food
    public void Draw_KnownPet_RaisesTheCapOrGivesFood(bool full)
    {
        using var p = new Play("Main", () => { TutorialsDone(); SecurityPlayerPrefs.SetInt("DogFood", 3); });
        // Every pet is owned at level 1 with its basic or full cap, so the draw can only land on a
        // known pet.
        foreach (var d in Scene.MyGameData.MiniDogAbilityList)
            Own(d.ID, 1, full ? MiniDogManager.GetMiniDogDataFullMaxLevel(d.Grade) : MiniDogManager.GetMiniDogDataBasicMaxLevel(d.Grade));
        p.Do("wait 0.5", "click MainScene OnClickMiniDogGen");
        int code = Int("MiniDogGetEvt");
        // Known pets add 1000 or 2000 to the id, so the remainder is the pet: 1004 is pet 4 with a
        // raised cap, and 2004 is pet 4 turned into food.
        int pet = code % 1000;
        int grade = Data(pet).Grade;
        int basic = MiniDogManager.GetMiniDogDataBasicMaxLevel(grade), fullCap = MiniDogManager.GetMiniDogDataFullMaxLevel(grade);
        p.Do("wait 6");
        Assert.True(Active("PopupWindow"));
        Assert.False(Active("NameWindow"));
        if (full)
        {
            Assert.Equal(2000 + pet, code);
            // Food rises from 3 by MiniDogGenFoodAmount, and the cap stays full.
            Assert.Equal(3 + GameData.MiniDogGenFoodAmount, Int("DogFood"));
            Assert.Equal(fullCap, Int("DogMaxLevel_" + pet));
            Assert.Equal(GameData.MiniDogGenFoodAmount.ToString(), Text("PopupWindowYellowText"));
        }
        else
        {
            Assert.Equal(1000 + pet, code);
            Assert.Equal(3, Int("DogFood"));
            Assert.Equal(basic + 2, Int("DogMaxLevel_" + pet));
            // The popup shows the old and new caps: a basic cap of 20 reads 20 ▶ 22.
            Assert.Equal(basic + " ▶ " + (basic + 2), Text("PopupWindowYellowText"));
        }
        // Confirming ends the sequence and brings back the button window.
        p.Do("click MiniDogManager OnClickMiniDogGetConfirm", "wait 1");
        Assert.False(Manager.bGachaMode);
        Assert.False(Active("PopupWindow"));
        Assert.True(Active("ButtonWindow"));
    }

    [Fact]
    public void Draw_IsIgnoredWhileTheSequencePlays()
    {
        using var p = new Play("Main", TutorialsDone);
        p.Do("wait 0.5", "click MainScene OnClickMiniDogGen");
        int first = Int("MiniDogGetEvt");
        p.Do("wait 1", "click MainScene OnClickMiniDogGen");
        // A second draw 1 second into the sequence leaves the code unchanged, and only one of ids
        // 0 to 10 is owned.
        Assert.Equal(first, Int("MiniDogGetEvt"));
        Assert.Equal(1, Enumerable.Range(0, 11).Count(i => MiniDogManager.IsMiniDogExist(i)));
    }

    [Fact]
    public void NewPet_SleepsWalksYawns_AndATapGivesItsGemsOnce()
    {
        // Pet 0 has not had today's gem, so it starts asleep.
        using var p = new Play("Main", () => { TutorialsDone(); Own(0, 1, 20, sleepy: true); });
        p.Do("wait 0.5");
        var pet = Pet(0);
        Assert.Equal("s_00_sleep", Clip(pet));
        Assert.True(pet.Effect_Zzz.activeSelf);

        // Pressing and releasing the pet wakes it and gives 1 gem.
        p.Do("press " + Pet0, "release " + Pet0);
        Assert.Equal(1, Int("FreeGem"));
        Assert.Equal("s_00_yawn", Clip(pet));
        Assert.False(pet.Effect_Zzz.activeSelf);
        p.Do("wait 1");
        // The gem label catches up within a second.
        Assert.Equal("1", Text("GemText"));

        var clips = new HashSet<string>();
        // Thirty seconds sampled every 0.1: the woken pet walks and yawns but never goes back to
        // sleep.
        for (int i = 0; i < 300; i++)
        {
            p.Do("wait 0.1");
            clips.Add(Clip(pet));
        }
        Assert.Contains("s_00_walk", clips);
        Assert.Contains("s_00_yawn", clips);
        Assert.DoesNotContain("s_00_sleep", clips);

        // A second tap and a reload of Main give no further gem, and the pet is not asleep again.
        p.Do("press " + Pet0, "release " + Pet0);
        UnityEngine.SceneManagement.SceneManager.LoadNow("Main");
        p.Do("wait 0.5");
        Assert.NotEqual("s_00_sleep", Clip(Pet(0)));
        Assert.Equal(1, Int("FreeGem"));
    }

    [Theory]
    [InlineData(20, 2)]     // at the basic cap
    [InlineData(30, 3)]     // at the full cap
    public void SleepingPet_GemsFollowItsLevel(int level, int gems)
    {
        // Pet 0 gives 2 gems at level 20 and 3 at level 30, against 1 at level 1 in the test
        // above.
        using var p = new Play("Main", () => { TutorialsDone(); Own(0, level, 30, sleepy: true); });
        p.Do("wait 0.5", "press " + Pet0, "wait 1");
        Assert.Equal(gems, Int("FreeGem"));
    }

    [Fact]
    public void TappingAPet_FillsTheInfoWindow_NotWhileAWindowIsOpen()
    {
        using var p = new Play("Main", () => { TutorialsDone(); Own(0, 1, 20); SecurityPlayerPrefs.SetInt("DogFood", 4); });
        p.Do("wait 0.5");
        Assert.Equal("Lucky", Text("InfoWindowNameText"));
        Assert.True(Active("InfoWindowMainDog"));

        // With the shop open, a tap on the pet selects nothing.
        p.Do("click MainScene OnClickShopWindow", "press " + Pet0, "release " + Pet0);
        Assert.Equal(-1, Manager.CurrentSelectMiniDogID);
        // Closing the windows brings the info window back.
        p.Do("click MainScene CloseWindows", "wait 1");
        Assert.True(Active("InfoWindow"));

        p.Do("press " + Pet0, "release " + Pet0);
        // With no window open, the tap selects pet 0, and the info window switches from the main
        // dog to the pet.
        Assert.Equal(0, Manager.CurrentSelectMiniDogID);
        Assert.True(Active("InfoWindowMiniDog"));
        Assert.False(Active("InfoWindowMainDog"));
        Assert.Equal("Pet 0", Text("InfoWindowNameText"));
        Assert.Equal("Lv 1", Text("InfoWindowLvText"));
        Assert.Equal("/ 20", Text("InfoWindowLvMaxText"));
        Assert.Equal("Power", Text("InfoWindowAbilityTitleText"));
        // The food count shown is the saved 4.
        Assert.Equal("4", Text("InfoWindowGiveFoodAmountText"));
        Assert.Equal("Attach", Text("InfoWindowFusionText"));
        Assert.True(Active("SelectCircle"));
    }

    [Fact]
    public void TwoPets_AreReachedByNumber_ToSelectWakeAndDrag()
    {
        // Pet 0 is awake and pet 4 is asleep; which one is #1 and which is #2 is not fixed, so
        // each is worked out from its DogID.
        using var p = new Play("Main", () => { TutorialsDone(); Own(0, 1, 30); Own(4, 1, 30, sleepy: true); SecurityPlayerPrefs.SetString("DogName_0", "Bo"); SecurityPlayerPrefs.SetString("DogName_4", "Mo"); });
        p.Do("wait 0.5");
        var first = Play.Find(Pet0 + "#1").GetComponent<MiniDog>();
        var second = Play.Find(Pet0 + "#2").GetComponent<MiniDog>();
        Assert.Equal(new[] { 0, 4 }, new[] { first.DogID, second.DogID }.OrderBy(i => i));
        // Only two pet clones exist.
        Assert.Null(Play.Find(Pet0 + "#3"));
        var sleeper = first.DogID == 4 ? "#1" : "#2";
        var awake = first.DogID == 4 ? "#2" : "#1";
        // Tapping the sleeper shows its name and gives its gem.
        p.Do("press " + Pet0 + sleeper, "release " + Pet0 + sleeper, "wait 2");
        Assert.Equal("Mo", Text("InfoWindowNameText"));
        Assert.Equal("1", Text("GemText"));
        p.Do("press " + Pet0 + awake, "release " + Pet0 + awake);
        Assert.Equal("Bo", Text("InfoWindowNameText"));
        // Dragging to 600, 300 over 0.5 seconds plays the move clip on the dragged pet only.
        p.Do("press " + Pet0 + awake, "drag " + Pet0 + awake + " 600 300 0.5");
        Assert.Equal("s_00_move", Clip(Pet(0)));
        Assert.NotEqual("s_04_move", Clip(Pet(4)));
        p.Do("release " + Pet0 + awake);
        // On release, the pet stays exactly where it was dropped.
        Assert.Equal(new Vector3(600, 300, 0), Pet(0).transform.position);
    }

    [Fact]
    public void Feeding_SpendsFoodAndLevelsUp_AtTheCapCostsNothing()
    {
        // With a cap of 2 and 3 food, one feed reaches the cap.
        using var p = new Play("Main", () => { TutorialsDone(); Own(0, 1, 2); SecurityPlayerPrefs.SetInt("DogFood", 3); });
        p.Do("wait 0.5", "click MiniDogManager SelectDog 0", "click MiniDogManager OnClickLittleDogFood", "wait 0.1");
        // One food is spent and the level goes from 1 to 2.
        Assert.Equal(2, Int("DogFood"));
        Assert.Equal(2, Int("DogLevel_0"));
        Assert.Equal(0, Int("DogExp_0"));     // the cap clears the exp
        Assert.Equal("s_00_bab", Clip(Pet(0)));
        Assert.True(Active("LevelUp"));
        Assert.Equal("MAX", Text("InfoWindowLvMaxText"));
        Assert.Equal("2", Text("InfoWindowGiveFoodAmountText"));

        // At the cap, a further feed spends no food and adds no level.
        p.Do("click MiniDogManager OnClickLittleDogFood");
        Assert.Equal(2, Int("DogFood"));
        Assert.Equal(2, Int("DogLevel_0"));
    }

    [Fact]
    public void Feeding_WithNoFood_OpensTheShopOnItsSecondTab()
    {
        using var p = new Play("Main", () => { TutorialsDone(); Own(0, 1, 20); });
        // With no food, feeding opens the shop on its first tab.
        p.Do("wait 0.5", "click MiniDogManager SelectDog 0", "click MiniDogManager OnClickLittleDogFood", "wait 0.1");
        Assert.True(Active("ShopWindow"));
        Assert.True(Active("ShopTapOne"));
        p.Do("wait 0.2");
        // The shop turns to its second tab within 0.2 seconds, and nothing is spent.
        Assert.True(Active("ShopTapTwo"));
        Assert.False(Active("ShopTapOne"));
        Assert.Equal(1, Int("DogLevel_0"));
        Assert.Equal(0, SecurityPlayerPrefs.GetInt("DogFood", 0));
    }

    [Theory]
    [InlineData(0, "EquipDogLuckyID", "EquipDogLackID", "fusion_lucky")]
    [InlineData(1, "EquipDogLackID", "EquipDogLuckyID", "fusion_lack")]
    public void Attaching_AtLevel10_ForEitherDog_TakesItFromTheOther_AndASecondTapDetaches(int dog, string key, string other, string sprite)
    {
        // The other dog's key starts out holding pet 0, so the test can show that attaching moves
        // the pet.
        using var p = new Play("Main", () => { TutorialsDone(); Own(0, 10, 20); SecurityPlayerPrefs.SetInt("Dog", dog); SecurityPlayerPrefs.SetInt(other, 0); });
        p.Do("wait 0.5", "click MiniDogManager SelectDog 0", "click MiniDogManager OnClickLittleDogFusion");
        // Attaching stores pet 0 under the current dog's key and clears the other key to -1.
        Assert.Equal(0, Int(key));
        Assert.Equal(-1, Int(other));
        // The button shows the dog's own fusion sprite and reads Detach.
        Assert.Equal(sprite, Play.Find("InfoWindowFusionBtn").GetComponent<UISprite>().spriteName);
        Assert.Equal("Detach", Text("InfoWindowFusionText"));

        p.Do("click MiniDogManager OnClickLittleDogFusion");
        // A second tap clears the key to -1 and brings back the plain sprite.
        Assert.Equal(-1, Int(key));
        Assert.Equal("fusion", Play.Find("InfoWindowFusionBtn").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void Attaching_BelowLevel10_ShowsTheAlarmOnly()
    {
        using var p = new Play("Main", () => { TutorialsDone(); Own(0, 9, 20); });
        p.Do("wait 0.5", "click MiniDogManager SelectDog 0", "click MiniDogManager OnClickLittleDogFusion", "wait 0.6");
        // At level 9 no key is written.
        Assert.Equal(-1, Int("EquipDogLuckyID"));
        Assert.True(Active("AlramWindow"));
        // The open alarm counts as an active window.
        Assert.True(Scene.IsUIWindowActivated());
        p.Do("click MainScene OnClickAlramClose", "wait 0.5");
        Assert.False(Active("AlramWindow"));
    }

    [Theory]
    [InlineData("Rex", "Rex")]
    [InlineData("", "Puppy")]   // an empty name saves the default name
    public void Renaming_SavesTheName(string typed, string saved)
    {
        using var p = new Play("Main", () => { TutorialsDone(); Own(0, 1, 20); });
        // The banner is hidden while the name window is open.
        p.Do("wait 0.5", "click MiniDogManager SelectDog 0", "click MiniDogManager OnClickLittleDogNameChange", "wait 0.5");
        Assert.True(Active("NameWindow"));
        Assert.False(ADManager.Instance.BannerVisible);
        p.Do("type NameWindowNameInput " + typed, "click MiniDogManager OnClickNameWindowClose", "wait 0.5");
        // Closing the window saves the name, shows it in the info window and brings the banner
        // back.
        Assert.Equal(saved, SecurityPlayerPrefs.GetString("DogName_0", ""));
        Assert.Equal(saved, Text("InfoWindowNameText"));
        Assert.False(Active("NameWindow"));
        Assert.True(ADManager.Instance.BannerVisible);
    }

    [Fact]
    public void FeedTutorial_PointsAtThePet_ThenTheButton_AndEndsWithTheFirstFeed()
    {
        // The tutorials are left unfinished, with one owned pet and one food.
        using var p = new Play("Main", () => { Own(0, 1, 20); SecurityPlayerPrefs.SetInt("DogFood", 1); });
        p.Do("wait 0.5");
        Assert.True(Scene.bNeedToMiniDogFeed);
        Assert.True(Active("TutoMiniDogArrow"));
        Assert.False(Active("TutoFeedArrow"));
        Assert.True(Active("SelectArrow"));
        // The select arrow hangs 45 to 75 units above the pet.
        float dy = Play.Find("SelectArrow").transform.position.y - Pet(0).transform.position.y;
        Assert.InRange(dy, 45f, 75f);

        // Selecting the pet moves the tutorial arrow to the feed button.
        p.Do("click MiniDogManager SelectDog 0", "wait 0.5");
        Assert.False(Active("TutoMiniDogArrow"));
        Assert.True(Active("TutoFeedArrow"));

        // The first feed ends the tutorial and saves it as done.
        p.Do("click MiniDogManager OnClickLittleDogFood", "wait 0.5");
        Assert.False(Scene.bNeedToMiniDogFeed);
        Assert.Equal(1, Int("Evt_TutoMiniDogFeed"));
        Assert.False(Active("TutoFeedArrow"));
        Assert.False(Active("SelectArrow"));
        Assert.Equal("Your pet has grown!", Text("AlramText"));

        // After a reload, the feed tutorial does not come back.
        UnityEngine.SceneManagement.SceneManager.LoadNow("Main");
        p.Do("wait 0.5");
        Assert.False(Scene.bNeedToMiniDogFeed);
        Assert.False(Active("TutoMiniDogArrow"));
    }

    [Fact]
    public void FusionTutorial_AppearsForAPetAtLevel10_AndEndsWithTheFirstAttach()
    {
        // Pet 0 sits at its cap of 1 and pet 3 at level 10, with the feed tutorial done, so the
        // fusion tutorial targets pet 3.
        using var p = new Play("Main", () => { Own(0, 1, 1); Own(3, 10, 20); SecurityPlayerPrefs.SetInt("Evt_TutoMiniDogFeed", 1); });
        p.Do("wait 0.5");
        Assert.True(Scene.bNeedToMiniDogFusion);
        Assert.Equal(3, Manager.TutoTargetDog);
        Assert.True(Active("TutoMiniDogArrow"));

        // Selecting the target points the arrow at the fusion button, not the feed button.
        p.Do("click MiniDogManager SelectDog 3", "wait 0.5");
        Assert.True(Active("TutoFusionArrow"));
        Assert.False(Active("TutoFeedArrow"));

        // The first attach ends the tutorial and saves it as done.
        p.Do("click MiniDogManager OnClickLittleDogFusion", "wait 0.5");
        Assert.Equal(1, Int("Evt_TutoMiniDogFusion"));
        Assert.False(Active("TutoFusionArrow"));
        Assert.False(Active("SelectArrow"));
        Assert.Equal("Your pet is attached to your dog!", Text("AlramText"));
    }

    [Fact]
    public void SavedValues_ShowOnTheLabelsAndMarks()
    {
        using var p = new Play("Main", () =>
        {
            SecurityPlayerPrefs.SetInt("Coin", 12345);
            SecurityPlayerPrefs.SetInt("FreeGem", 5);
            SecurityPlayerPrefs.SetInt("djqwjrtkfy", 1000000);      // earns a star
            SecurityPlayerPrefs.SetInt("djqwjrvhrxks", 1);          // unlocks a motion
        });
        p.Do("wait 1");
        // The coin count uses a thousands separator: 12345 reads 12,345.
        Assert.Equal("12,345", Text("CoinText"));
        Assert.Equal("5", Text("GemText"));
        Assert.True(Active("AchievementNew"));
        Assert.True(Active("MotionNew"));
        // Main writes a positive tmxk value.
        Assert.True(Int("tmxk") > 0);
    }

    [Fact]
    public void AWindow_BouncesIn_AndStaysOpenWhenReopenedWhileOrAfterItCloses()
    {
        using var p = new Play("Main", TutorialsDone);
        GameObject shop = Play.Find("ShopWindow");
        // 0.1 seconds after opening, the window overshoots to 1.7 to 1.9 times its size.
        p.Do("wait 0.5", "click MainScene OnClickShopWindow", "wait 0.1");
        Assert.InRange(shop.transform.localScale.x, 1.7f, 1.9f);
        // By 0.6 seconds it settles at normal scale.
        p.Do("wait 0.5");
        Assert.Equal(Vector3.one, shop.transform.localScale);

        // Reopened 0.2 seconds into its closing, the window stays open.
        p.Do("click MainScene CloseWindows", "wait 0.2", "click MainScene OnClickShopWindow", "wait 0.6");
        Assert.True(Active("ShopWindow"));

        // The slide-in kind after a finished slide-out.
        shop.GetComponent<SSTween>().PlayType = 1;
        p.Do("click MainScene CloseWindows", "wait 0.6", "click MainScene OnClickShopWindow", "wait 0.6");
        Assert.True(Active("ShopWindow"));
        // After a full slide-out, reopening slides it back to the position of ShopWindowOrig.
        Assert.Equal(Play.Find("ShopWindowOrig").transform.position, shop.transform.position);
    }

    [Fact]
    public void ValueLabel_ANewCountReplacesTheRunningOne_AndStopEndsIt()
    {
        using var p = new Play("Main");
        p.Do("wait 1");
        SecurityPlayerPrefs.SetInt("FreeGem", 300);
        // The gem label starts counting up toward 300.
        p.Do("click MainScene UpdateValueRelated", "wait 0.1");
        SecurityPlayerPrefs.SetInt("FreeGem", 600);
        // A new target of 600 replaces the running count, which reaches 400 to 500 after 0.15
        // seconds.
        p.Do("click MainScene UpdateValueRelated", "wait 0.15");
        Assert.InRange(int.Parse(Text("GemText")), 400, 500);

        // Stop ends the count, and the label then shows the saved 600.
        Play.Find("GemText").GetComponent<UILabel_SmoothValue>().Stop();
        p.Do("wait 0.1");
        Assert.Equal("600", Text("GemText"));
    }

    [Fact]
    public void EmptySave_ShowsNoMarks()
    {
        using var p = new Play("Main");
        // With nothing saved, the coin label reads 0 and neither mark is shown.
        p.Do("wait 1");
        Assert.Equal("0", Text("CoinText"));
        Assert.False(Active("AchievementNew"));
        Assert.False(Active("MotionNew"));
    }
}
