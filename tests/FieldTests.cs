// Field scene: the dog from the save, its tap and stroke motions, the eleven motion props with their daily gems, effects and shades.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds the Field scene through Play with a setup action that writes
/// SecurityPlayerPrefs values, drives it with Play.Do commands (wait, press, release, drag) and
/// then checks clips, positions, active flags and the FreeGem count.
/// </summary>
public class FieldTests
{
    /// <summary>The field with the saved dog and, for that dog, the motion keys given unlocked.</summary>
    static Play Field(int dog, params int[] keys) => new Play("Field", () =>
    {
        SecurityPlayerPrefs.SetInt("Dog", dog);
        // Each listed motion is marked unlocked with the value 1, and only under the chosen dog's
        // key prefix.
        foreach (int k in keys) SecurityPlayerPrefs.SetInt(Key(dog, k), 1);
    });

    /// <summary>
    /// The prefix depends only on whether the dog is 0, so every other dog index shares the second
    /// prefix; for example, Key(1, 12) and Key(3, 12) give the same key.
    /// </summary>
    static string Key(int dog, int motion) => (dog == 0 ? "dkfflaahtus" : "MotionAlramLack") + motion;
    static GameObject Find(string name) => Play.Find(name);
    static MainDog Dog => Find("Dog").GetComponent<MainDog>();
    /// <summary>
    /// Gives null when the animator has no current clip; PropTap_IsRefusedWhileTheDogPlaysAMotion
    /// relies on this.
    /// </summary>
    static string Clip(string name) => Find(name).GetComponent<tk2dSpriteAnimator>().CurrentClip?.name;
    /// <summary>
    /// Reads 0 when FreeGem was never set, so a fresh save followed by one prop gem gives exactly
    /// 1.
    /// </summary>
    static int Gems => SecurityPlayerPrefs.GetInt("FreeGem", 0);
    static Vector3 Pos(string name) => Find(name).transform.position;

    /// <summary>Runs frames until the condition holds (at most max seconds); the seconds it took.</summary>
    static float Until(Play p, Func<bool> done, float max = 5)
    {
        float t = 0;
        // Steps 1/60 s per wait, so a max of 5 allows about 300 frames; the assertion after the
        // loop fails the test if the condition still fails at the limit.
        for (; t < max && !done(); t += 1f / 60) p.Do("wait 0.0167");
        Assert.True(done());
        return t;
    }

    /// <summary>Starts the scene's first frame, then taps the prop: it takes the gem and hides its marker.</summary>
    static void TapTakesGem(Play p, string prop, string gem)
    {
        // The 0.1 s lets the scene run its opening frames; every caller needs the gem marker to be
        // shown at that point, which means no gem was claimed today.
        p.Do("wait 0.1");
        Assert.True(Find(gem).activeSelf);
        p.Do("press " + prop);
        // Expects exactly 1, so callers must start with no FreeGem saved.
        Assert.Equal(1, Gems);
        Assert.False(Find(gem).activeSelf);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void Start_PutsOnTheSavedDogAndShowsOnlyItsUnlockedProps(int dog)
    {
        using var p = new Play("Field", () =>
        {
            SecurityPlayerPrefs.SetInt("Dog", dog);
            SecurityPlayerPrefs.SetInt(Key(dog, 12), 1);
            // Here 1 - dog flips 0 and 1, so these keys unlock motion 16 (MotionWater) and motion
            // 0 (enough for MotionFoodPot in the food tests) only for the other dog; both props
            // must stay hidden.
            SecurityPlayerPrefs.SetInt(Key(1 - dog, 16), 1);
            SecurityPlayerPrefs.SetInt(Key(1 - dog, 0), 1);
        });
        p.Do("wait 0.1");
        var pd = Find("FieldScene").GetComponent<PrefabData>();
        Assert.Equal(dog, Dog.MyDogIdx);
        // Assert.Same requires the very library object of the saved dog's PrefabData entry, not an
        // equal copy.
        Assert.Same(pd.DogList[dog].GetComponent<tk2dSpriteAnimator>().Library, Find("Dog").GetComponent<tk2dSpriteAnimator>().Library);
        Assert.Equal("Idle", Clip("Dog"));
        Assert.True(Find("MotionBall").activeSelf);
        Assert.False(Find("MotionWater").activeSelf);
        Assert.False(Find("MotionFoodPot").activeSelf);
        // The ball rests at (560, 420) with its shade hidden; the ball test expects the same point
        // when the ball resets.
        Assert.Equal(new Vector3(560, 420, 0), Pos("Ball"));
        Assert.False(Find("BallShade").activeSelf);
    }

    [Fact]
    public void Start_UnknownSavedDogGivesDog0AndDog0sProps()
    {
        using var p = new Play("Field", () =>
        {
            // 5 is neither of the dogs the theories use; the checks expect dog 0, so dog 0's key
            // 16 shows MotionWater and the missing key 12 hides MotionBall.
            SecurityPlayerPrefs.SetInt("Dog", 5);
            SecurityPlayerPrefs.SetInt(Key(0, 16), 1);
        });
        p.Do("wait 0.1");
        Assert.Equal(0, Dog.MyDogIdx);
        Assert.True(Find("MotionWater").activeSelf);
        Assert.False(Find("MotionBall").activeSelf);
    }

    [Fact]
    public void DogTap_PlaysMotion7WithItsHeart_AndMotion8AfterARunOfTaps()
    {
        using var p = Field(0);
        p.Do("wait 0.1");
        // Nine tap cycles, each released and followed by 0.6 s so that motion 7 is back to Idle
        // before the next tap; the tenth press must then switch to motion 8.
        for (int i = 0; i < 9; i++)
        {
            p.Do("press Dog", "release Dog");
            Assert.Equal("Main_7", Clip("Dog"));
            if (i == 0)
            {
                // The heart effect is checked only on the first tap, at (350, 300); after the run
                // it must be inactive again.
                Assert.True(Find("Effect6(Clone)").activeSelf);
                Assert.Equal(new Vector3(350, 300, 0), Pos("Effect6(Clone)"));
            }
            p.Do("wait 0.6");
            Assert.Equal("Idle", Clip("Dog"));
        }
        Assert.False(Find("Effect6(Clone)").activeSelf);
        // A press without a release is enough for motion 8, which is also saved as unlocked for
        // dog 0.
        p.Do("press Dog");
        Assert.Equal("Main_8", Clip("Dog"));
        Assert.Equal(1, SecurityPlayerPrefs.GetInt(Key(0, 8), 0));
    }

    [Fact]
    public void DogTap_DuringAMotionDoesNotRestartIt()
    {
        using var p = Field(1);
        // The second press comes 0.3 s into motion 7; the index staying 7 shows that it started no
        // other motion, and 0.25 s later the dog is Idle.
        p.Do("wait 0.1", "press Dog", "release Dog", "wait 0.3", "press Dog");
        Assert.Equal(7, Dog.PlayingMotionIdx);
        p.Do("wait 0.25");
        Assert.Equal("Idle", Clip("Dog"));
    }

    [Fact]
    public void DogDrag_StrokesWithMotion5Then6_AndStopsWhenStill()
    {
        using var p = Field(0);
        // A short drag over the dog starts motion 5 and saves it as unlocked, a long drag moves on
        // to motion 6, and a last drag naming the same point as the one before brings back Idle
        // with index -1.
        p.Do("wait 0.1", "press Dog", "drag Dog 360 220 0.3");
        Assert.Equal("Main_5", Clip("Dog"));
        Assert.Equal(1, SecurityPlayerPrefs.GetInt(Key(0, 5), 0));
        p.Do("drag Dog 1600 220 10.2");
        Assert.Equal("Main_6", Clip("Dog"));
        p.Do("drag Dog 1600 220 0.6");
        Assert.Equal("Idle", Clip("Dog"));
        Assert.Equal(-1, Dog.PlayingMotionIdx);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void Ball_FliesInLandsOnItsShadeIsKickedAwayAndResets(int dog)
    {
        using var p = Field(dog, 12);
        TapTakesGem(p, "MotionBall", "Gem_Ball");
        p.Do("wait 0.5");
        Assert.True(Find("BallShade").activeSelf);
        // FixedY is the line the shade keeps; the shade must sit under the ball's x on that line,
        // with the line between 180 and 200.
        float line = Find("Ball").GetComponent<Effect_Shade>().FixedY;
        Assert.InRange(line, 180, 200);
        Assert.Equal(new Vector3(Pos("Ball").x, line, 0), Pos("BallShade"));
        p.Do("wait 0.6");
        Assert.Equal("Main_12", Clip("Dog"));
        p.Do("wait 1");
        // The third argument is xUnit's precision in decimal places, so 0 means y must round to
        // 230.
        Assert.Equal(230, Pos("Ball").y, 0);
        p.Do("wait 2.4");
        Assert.True(Pos("Ball").y > 800);
        Assert.Equal("Main_12", Clip("Dog"));
        p.Do("wait 0.6");
        Assert.Equal(new Vector3(560, 420, 0), Pos("Ball"));
        Assert.False(Find("BallShade").activeSelf);
        Assert.Equal("Idle", Clip("Dog"));
        // A second tap plays motion 12 again but the count stays 1, because the prop gem is given
        // once a day.
        p.Do("press MotionBall", "wait 1.1");
        Assert.Equal("Main_12", Clip("Dog"));
        Assert.Equal(1, Gems);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void Cloud_RainsOnTheDogAndGrowsBackHome(int dog)
    {
        using var p = Field(dog, 19);
        TapTakesGem(p, "MotionCloud", "Gem_Cloud");
        // The dogs differ in order: for dog 0 the cloud moves first and rain follows; for dog 1
        // rain and motion 19 start on the tap itself.
        if (dog == 0)
        {
            p.Do("wait 1.5");
            // With precision 0 both sides are rounded to whole numbers, so any x from 346.5 up to
            // below 347.5 passes.
            Assert.Equal(346.7f, Pos("MotionCloud").x, 0);
            Assert.Equal("Idle", Clip("Dog"));
            p.Do("wait 0.5");
            Assert.True(Find("Rain").activeSelf);
            p.Do("wait 1.4");
            Assert.False(Find("Rain").activeSelf);
            Assert.Equal("Main_19", Clip("Dog"));
        }
        else
        {
            Assert.True(Find("Rain").activeSelf);
            Assert.Equal("Main_19", Clip("Dog"));
            p.Do("wait 2");
            Assert.False(Find("Rain").activeSelf);
            Assert.True(Pos("MotionCloud").x < 350);
        }
        p.Do("wait 3.5");
        // In both cases the cloud ends at (900, 560) with sprite scale 100 and bPlay false.
        Assert.Equal(new Vector3(900, 560, 0), Pos("MotionCloud"));
        Assert.Equal(Vector3.one * 100, Find("MotionCloud").GetComponent<tk2dSprite>().scale);
        Assert.False(Find("MotionCloud").GetComponent<MotionCloud>().bPlay);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void Flower_SendsItsBeeToTheDog(int dog)
    {
        using var p = Field(dog, 10);
        TapTakesGem(p, "MotionFlower", "Gem_Flower");
        Assert.True(Find("FlowerBee").activeSelf);
        // For dog 0 the bee hides, then shows again with motion 10 about 0.55 s later and ends
        // left of x 200; for dog 1 it stays shown, is left of 340 when motion 10 starts and right
        // of 400 after 0.5 s.
        if (dog == 0)
        {
            Until(p, () => !Find("FlowerBee").activeSelf);
            Assert.Equal("Idle", Clip("Dog"));
            p.Do("wait 0.55");
            Assert.True(Find("FlowerBee").activeSelf);
            Assert.Equal("Main_10", Clip("Dog"));
            p.Do("wait 0.5");
            Assert.True(Pos("FlowerBee").x < 200);
        }
        else
        {
            Until(p, () => Clip("Dog") == "Main_10");
            Assert.True(Pos("FlowerBee").x < 340);
            p.Do("wait 0.5");
            Assert.True(Pos("FlowerBee").x > 400);
        }
    }

    [Theory]
    [InlineData(0, 0, "Yes", false)]
    [InlineData(0, 1, "Die_Food_2", true)]
    [InlineData(1, 1, "Yes", false)]
    public void FoodPot_ThrowsAnUnlockedFoodAndTheDogReacts(int dog, int food, string clip, bool bouncesBack)
    {
        using var p = Field(dog, food);
        TapTakesGem(p, "MotionFoodPot", "Gem_FoodPot");
        // Only one food key is unlocked, and the playing motion index must equal it.
        Assert.Equal(food, Dog.PlayingMotionIdx);
        Assert.True(Find("Proj").activeSelf);
        // The sprite index adds 5 per dog: dog 1 with food 1 expects food_6, and dog 0 with food 1
        // expects food_1.
        Assert.Equal("food_" + (food + dog * 5), Find("Proj").GetComponent<tk2dSprite>().CurrentSprite.name);
        p.Do("wait 1.1");
        Assert.Equal(clip, Clip("Dog"));
        // Only the Die_Food_2 case keeps the projectile active, moving with positive x velocity.
        Assert.Equal(bouncesBack, Find("Proj").activeSelf);
        if (bouncesBack) Assert.True(Find("Proj").GetComponent<Rigidbody2D>().velocity.x > 0);
        p.Do("wait 2.5");
        Assert.Equal("Idle", Clip("Dog"));
    }

    [Theory]
    [InlineData(0, "Motion_Stomp_1")]
    [InlineData(1, "Motion_Stomp_2")]
    public void Ghost_DroppedOnTheDogStompsAndGoesHome(int dog, string stomp)
    {
        using var p = Field(dog, 17);
        // Unlike the other props, a press alone gives no gem and shows GuideArrow; the gem comes
        // on release after the drag to (300, 340).
        p.Do("wait 0.1", "press MotionGhost");
        Assert.True(Find("GuideArrow").activeSelf);
        Assert.Equal(0, Gems);
        p.Do("drag MotionGhost 300 340 0.5", "release MotionGhost");
        Assert.Equal("Motion_Stomp", Clip("MotionGhost"));
        Assert.Equal(1, Gems);
        Assert.False(Find("Gem_Ghost").activeSelf);
        Assert.False(Find("GuideArrow").activeSelf);
        p.Do("wait 1.1");
        Assert.Equal("Main_17", Clip("Dog"));
        p.Do("wait 1");
        // The stomp clip depends on the dog: Motion_Stomp_1 for dog 0 and Motion_Stomp_2 for dog
        // 1.
        Assert.Equal(stomp, Clip("MotionGhost"));
        p.Do("wait 4");
        Assert.Equal(new Vector3(1000, 250, 0), Pos("MotionGhost"));
        Assert.Equal("Ghost01_Idle", Clip("MotionGhost"));
    }

    [Fact]
    public void Ghost_DroppedAwayFromTheDogGoesHomeWithoutAGem()
    {
        using var p = Field(0, 17);
        // After release at (600, 500) with no wait, the ghost must already be home at (1000, 250),
        // with no motion, no gem and its marker still shown.
        p.Do("wait 0.1", "press MotionGhost", "drag MotionGhost 600 500 0.3", "release MotionGhost");
        Assert.Equal(new Vector3(1000, 250, 0), Pos("MotionGhost"));
        Assert.Equal(-1, Dog.PlayingMotionIdx);
        Assert.Equal(0, Gems);
        Assert.True(Find("Gem_Ghost").activeSelf);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void House_ThrowsFoodThatLandsAtTheDog(int dog)
    {
        using var p = Field(dog, 11);
        TapTakesGem(p, "MotionHouse", "Gem_House");
        Assert.True(Find("Food").activeSelf);
        p.Do("wait 1");
        // Dog 0: the food lands at (320, 160) showing motion_sheek_4, then motion 11 plays and the
        // food hides. Dog 1: the food is hidden at 1 s, shows again with motion 11, then hides
        // left of x -100.
        if (dog == 0)
        {
            Assert.Equal(new Vector3(320, 160, 0), Pos("Food"));
            Assert.Equal("motion_sheek_4", Find("Food").GetComponent<tk2dSprite>().CurrentSprite.name);
            p.Do("wait 0.5");
            Assert.Equal("Main_11", Clip("Dog"));
            p.Do("wait 1.6");
            Assert.False(Find("Food").activeSelf);
        }
        else
        {
            Assert.False(Find("Food").activeSelf);
            p.Do("wait 0.5");
            Assert.Equal("Main_11", Clip("Dog"));
            Assert.True(Find("Food").activeSelf);
            p.Do("wait 1.5");
            Assert.False(Find("Food").activeSelf);
            Assert.True(Pos("Food").x < -100);
        }
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void Lag_BarksOrSwapsBallForLawAndTheDogReacts(int dog)
    {
        using var p = Field(dog, 14);
        p.Do("wait 0.1");
        // LagBall is shown before any tap only for dog 1; on the tap dog 0's prop barks and dog
        // 1's ball hides, with Law shown during motion 14 and the ball back after 4 s.
        Assert.Equal(dog == 1, Find("LagBall").activeSelf);
        TapTakesGem(p, "MotionLag", "Gem_Lag");
        if (dog == 0) Assert.Equal("Motion_Lag_Bark", Clip("MotionLag"));
        else Assert.False(Find("LagBall").activeSelf);
        p.Do("wait 1.1");
        Assert.Equal("Main_14", Clip("Dog"));
        Assert.Equal(dog == 1, Find("Law").activeSelf);
        p.Do("wait 4");
        Assert.False(Find("Law").activeSelf);
        Assert.Equal(dog == 1, Find("LagBall").activeSelf);
        if (dog == 0) Assert.Equal("Motion_Lag", Clip("MotionLag"));
        Assert.False(Find("MotionLag").GetComponent<MotionLag>().bPlay);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void Leaf_LandsOnTheDogsHeadAndIsFlickedOff(int dog)
    {
        using var p = Field(dog, 9);
        TapTakesGem(p, "MotionLeaf", "Gem_Leaf");
        // Dog 0 starts motion 9 on the tap itself; dog 1 is still Idle at that point.
        Assert.Equal(dog == 0 ? "Main_9" : "Idle", Clip("Dog"));
        p.Do("wait 1.4");
        var body = Find("Leaf").GetComponent<Rigidbody2D>();
        // At 1.4 s the leaf's body is held still with gravity scale 0; by 2.1 s gravity is back at
        // 1, and 2 s later the leaf is back at (420, 500).
        Assert.Equal(0, body.gravityScale);
        Assert.Equal(Vector2.zero, body.velocity);
        p.Do("wait 0.7");
        Assert.Equal(1, body.gravityScale);
        Assert.Equal("Main_9", Clip("Dog"));
        p.Do("wait 2");
        Assert.Equal(new Vector3(420, 500, 0), Pos("Leaf"));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void Mindle_BeeFliesToTheDog(int dog)
    {
        using var p = Field(dog, 13);
        TapTakesGem(p, "MotionMindle", "Gem_Mindle");
        Assert.True(Find("MindleBee").activeSelf);
        Until(p, () => Pos("MindleBee").x < 320);
        // Once the bee passes left of x 320, dog 0 still shows it and is Idle, with motion 13 due
        // within 1.1 s; dog 1 has already hidden it and plays motion 13.
        Assert.Equal(dog == 0, Find("MindleBee").activeSelf);
        Assert.Equal(dog == 0 ? "Idle" : "Main_13", Clip("Dog"));
        if (dog == 0) Until(p, () => Clip("Dog") == "Main_13", 1.1f);
        p.Do("wait 3");
        Assert.False(Find("MindleBee").activeSelf);
        Assert.False(Find("MotionMindle").GetComponent<MotionMindle>().bPlay);
    }

    [Theory]
    [InlineData(0, 270)]
    [InlineData(1, 100)]
    public void Quake_GrowsAndShakesThenTheDogReacts(int dog, float scaleAt1_7)
    {
        using var p = Field(dog, 15);
        TapTakesGem(p, "MotionQuake", "Gem_Quake");
        var sprite = Find("MotionQuake").GetComponent<tk2dSprite>();
        var quake = Find("MotionQuake").GetComponent<MotionQuake>();
        // The tap sets the scale to 120, and it is 180 at 0.7 s while the camera is off x 0; at
        // 1.7 s it depends on the dog, and at 4.7 s bPlay ends with the scale back at 100.
        Assert.Equal(Vector3.one * 120, sprite.scale);
        p.Do("wait 0.7");
        Assert.Equal("Main_15", Clip("Dog"));
        Assert.Equal(Vector3.one * 180, sprite.scale);
        Assert.NotEqual(0f, Find("Main Camera").transform.position.x);
        p.Do("wait 1");
        Assert.Equal(Vector3.one * scaleAt1_7, sprite.scale);
        p.Do("wait 2.6");
        Assert.True(quake.bPlay);
        p.Do("wait 0.4");
        Assert.False(quake.bPlay);
        Assert.Equal(Vector3.one * 100, sprite.scale);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void Water_PlaysItsClipThenTheDogs(int dog)
    {
        using var p = Field(dog, 16);
        TapTakesGem(p, "MotionWater", "Gem_Water");
        Assert.Equal("Motion_Water", Clip("MotionWater"));
        // The prop's own clip plays first while the dog stays Idle; motion 16 must follow within
        // 0.45 s.
        Assert.Equal("Idle", Clip("Dog"));
        p.Do("wait 0.45");
        Assert.Equal("Main_16", Clip("Dog"));
    }

    [Fact]
    public void PropGem_IsGivenOnceADay_AndTheGemFliesToTheIcon()
    {
        using var p = Field(0, 16);
        TapTakesGem(p, "MotionWater", "Gem_Water");
        var gem = Find("GemEffect0(Clone)");
        Assert.True(gem.activeSelf);
        p.Do("wait 0.25");
        // Between the tap and the icon, the gem effect must be between y 150 and 680 at 0.25 s,
        // then hidden at (60, 680) by 0.55 s.
        Assert.True(gem.transform.position.y > 150 && gem.transform.position.y < 680);
        p.Do("wait 0.3");
        Assert.False(gem.activeSelf);
        Assert.Equal(new Vector3(60, 680, 0), gem.transform.position);
        p.Do("wait 3.5", "press MotionWater", "wait 0.5");
        Assert.Equal("Main_16", Clip("Dog"));
        Assert.Equal(1, Gems);
        // Both times are compared after integer division by 100, so, for example, 1234567 and
        // 1234501 both give 12345 and match.
        Assert.Equal(GPManager.LocalTime() / 100, SecurityPlayerPrefs.GetInt("FreeGem_Lucky_16", 0) / 100);
    }

    [Fact]
    public void PropGem_ClaimedTodayIsNotShownAtTheStart()
    {
        using var p = new Play("Field", () =>
        {
            SecurityPlayerPrefs.SetInt(Key(0, 16), 1);
            // Saving the current LocalTime as the claim for motion 16 makes today's gem already
            // taken, so the marker is hidden and a tap gives nothing.
            SecurityPlayerPrefs.SetInt("FreeGem_Lucky_16", GPManager.LocalTime());
        });
        p.Do("wait 0.1");
        Assert.False(Find("Gem_Water").activeSelf);
        p.Do("press MotionWater");
        Assert.Equal(0, Gems);
    }

    [Fact]
    public void PropGem_WithoutNetworkTimeIsNotGiven()
    {
        using var p = new Play("Field", () =>
        {
            SecurityPlayerPrefs.SetInt(Key(0, 16), 1);
            // Port 0 lets the OS pick a free port, and the client is disposed at the end of the
            // setup, so NtpPort points at a port where no NTP server listens.
            using var closed = new System.Net.Sockets.UdpClient(0);
            GPManager.NtpPort = ((System.Net.IPEndPoint)closed.Client.LocalEndPoint).Port;
        });
        p.Do("wait 0.1");
        Assert.False(Find("Gem_Water").activeSelf);
        p.Do("press MotionWater", "wait 0.5");
        Assert.Equal("Main_16", Clip("Dog"));
        Assert.Equal(0, Gems);
    }

    [Fact]
    public void PropTap_IsRefusedWhileTheDogPlaysAMotion()
    {
        using var p = Field(1, 16);
        // Motion 7 from the dog press is still playing when the prop is pressed, so the prop's
        // animator never gets a clip and the gem stays unclaimed.
        p.Do("wait 0.1", "press Dog", "press MotionWater");
        Assert.Null(Clip("MotionWater"));
        Assert.Equal(0, Gems);
        Assert.True(Find("Gem_Water").activeSelf);
    }
}
