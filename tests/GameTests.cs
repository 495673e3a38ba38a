// Game scene: thrown food, smash judgement, eating, enemies (spawn, charge, death, coins), damage text, level progress, game over, the attached pet, the FPS label.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Looked up again on every use, so it always reads the scene the current Play built instead of
    /// a cached component.
    /// </summary>
    static GameScript Game => Play.Find("GameScript").GetComponent<GameScript>();
    /// <summary>
    /// Levels count from 1 but the list counts from 0: Level(4) reads LevelDataList[3], so the
    /// level given must be at least 1.
    /// </summary>
    static GameData.LevelData Level(int level) => Game.MyGameData.LevelDataList[level - 1];
    /// <summary>
    /// The first enemy in the list, or null while none is on the field; several tests wait on Mob
    /// != null for that reason.
    /// </summary>
    static Enemy Mob => Game.EnemyDataList.FirstOrDefault();
    /// <summary>
    /// The null-conditional gives null, not an exception, when the animator has no current clip.
    /// </summary>
    static string Clip(GameObject go) => go.GetComponent<tk2dSpriteAnimator>().CurrentClip?.name;

    /// <summary>The scene with the save given; food comes at the bad-food rate given (none when negative).</summary>
    static Play Start(float badRate, Action setup = null, int level = 1)
    {
        // The level's entry is edited in place after the scene is built and before any frame has
        // been stepped.
        var p = new Play("Game", setup);
        // A negative rate leaves FoodRate as it is and stretches the interval to 1000 instead.
        if (badRate < 0) Level(level).FoodInteval = 1000;
        else Level(level).FoodRate = badRate;
        return p;
    }

    /// <summary>Runs frames until the condition holds (at most the seconds given).</summary>
    static void WaitFor(Play p, Func<bool> done, float seconds = 8)
    {
        // Steps in 0.0167-second frames, 60 per simulated second, so the default 8 seconds allows
        // up to 480 frames; the loop stops as soon as the condition holds.
        for (int i = 0; i < seconds * 60 && !done(); i++) p.Do("wait 0.0167");
        // Asserting again after the loop turns a timeout into a failed test rather than a quiet
        // pass.
        Assert.True(done());
    }

    /// <summary>The active damage texts with their font's name.</summary>
    static (string font, string text, bool critical)[] Texts() => Engine.All()
        .Where(g => g.name == "DamageText(Clone)" && g.activeInHierarchy)
        .Select(g => (g.GetComponent<UILabel>().bitmapFont.name, g.GetComponent<UILabel>().text, g.transform.Find("CriticalIcon").gameObject.activeSelf))
        .ToArray();

    /// <summary>Waits for a damaging food's slowdown at the dog and taps.</summary>
    static Projectile PerfectTap(Play p)
    {
        // The exact 0.01 time scale marks the slowdown while a damaging food reaches the dog.
        WaitFor(p, () => Time.timeScale == 0.01f);
        // Food travels from the right toward the dog, so the piece with the lowest x is the one at
        // the dog.
        var proj = Game.ProjList.OrderBy(f => f.GetPos().x).First();
        p.Do("tap");
        // Taken before the tap and returned, so callers can read its judgement after it has been
        // hit.
        return proj;
    }

    [Fact]
    public void Food_IsThrownFromThePoolOnAnArcThatReachesTheDog()
    {
        using var p = Start(0);
        p.Do("wait 1.6");
        var proj = Assert.Single(Game.ProjList);
        // The drawn id is one of five food kinds, and the sprite's clip is named after that kind's
        // data entry.
        Assert.Contains(proj.id, new[] { 0, 1, 2, 3, 4 });
        Assert.Equal(Game.MyGameData.ProjectileDataList.Single(d => d.id == proj.id).Name, Clip(proj.gameObject));
        // At 1.6 seconds the food has only just left the right side, between x 1100 and 1280.
        float x = proj.GetPos().x;
        Assert.True(x < 1280 && x > 1100, "x " + x);
        // A frame or two before it is eaten at the dog's x, it comes down at the dog's height.
        p.Do("wait 2.38");
        Assert.True(Math.Abs(proj.GetPos().y - 230) < 40, "y " + proj.GetPos().y);
        Assert.True(proj.GetPos().x < 300);
        // One more throw has come from the pool, on another object.
        Assert.Equal(2, Game.ProjList.Count);
        Assert.Equal(2, Game.ProjList.Select(f => f.gameObject).Distinct().Count());
        // Later throws reuse the pool's objects: no food object is made beyond the pool's first five.
        p.Do("wait 6");
        // Counts every Projectile object, active or not.
        Assert.Equal(5, Engine.All().Count(g => g.GetComponent<Projectile>() != null));
    }

    [Fact]
    public void PerfectTap_DuringTheSlowdownHitsTheEnemyWithRedCriticalText()
    {
        using var p = Start(1);
        var proj = PerfectTap(p);
        // A tap inside the slowdown gives judgement 3; EarlyTap shows that a tap straight after
        // the throw gives 0.
        Assert.Equal(3, proj.Judgement);
        Assert.Equal(1f, Time.timeScale);
        // A positive x velocity sends the food back to the right, toward the enemy.
        Assert.True(proj.MyRigidbody2D.velocity.x > 0);
        WaitFor(p, () => Mob.HP < Mob.HPMax, 1);
        int damage = Mob.HPMax - Mob.HP;
        // A perfect tap deals 18 to 22, about twice the 8 to 10 of an early tap.
        Assert.InRange(damage, 18, 22);
        // Critical hits use the red font and show the critical icon.
        Assert.Contains(("FontRed", damage.ToString(), true), Texts());
        // The food object is switched off once it has hit.
        Assert.False(proj.gameObject.activeSelf);
    }

    [Fact]
    public void EarlyTap_HitsWithAWeakJudgementAndWhiteText()
    {
        using var p = Start(1);
        // A tap at 1.6 seconds catches the food just after the throw, far from the dog.
        p.Do("wait 1.6", "tap");
        var proj = Game.ProjList.Single();
        Assert.Equal(0, proj.Judgement);
        WaitFor(p, () => Mob.HP < Mob.HPMax, 1);
        int damage = Mob.HPMax - Mob.HP;
        Assert.InRange(damage, 8, 10);
        Assert.Contains(("FontWhite", damage.ToString(), false), Texts());
    }

    [Fact]
    public void NewDamageText_MovesThePreviousOneUpAndDrawsAboveIt()
    {
        using var p = Start(1);
        // Two taps at 3.1 seconds; the first text appears before the second, so each label is
        // caught as it arrives.
        p.Do("wait 3.1", "tap", "tap");
        WaitFor(p, () => Texts().Length == 1, 1);
        var first = Engine.All().Single(g => g.name == "DamageText(Clone)" && g.activeInHierarchy);
        float y = first.transform.position.y;
        WaitFor(p, () => Texts().Length == 2, 1);
        var second = Engine.All().Single(g => g.name == "DamageText(Clone)" && g.activeInHierarchy && g != first);
        // Each new text is drawn one depth above the one before it.
        Assert.Equal(first.GetComponent<UILabel>().depth + 1, second.GetComponent<UILabel>().depth);
        p.Do("wait 0.4");
        // Precision 0 compares after rounding to whole units: the older text has risen 40, and the
        // newer one sits where the older one began.
        Assert.Equal(y + 40, first.transform.position.y, 0);
        Assert.Equal(y, second.transform.position.y, 0);
    }

    [Fact]
    public void SavedStagePastTheData_PlaysTheLastLevel()
    {
        // Stage 12 is saved under the key ClearedMobs uses for dog 0's stage.
        using var p = new Play("Game", () => SecurityPlayerPrefs.SetInt("djqwjrtmxp", 12));
        p.Do("wait 0.1");
        // GetLevel keeps the saved 12, while the enemy's health comes from Level(10).
        Assert.Equal(12, Game.GetLevel());
        Assert.Equal(Level(10).MobHealth, Mob.HPMax);
    }

    [Fact]
    public void GoodFoodSmashed_HealsTheEnemyWithGreenText()
    {
        using var p = Start(0);
        p.Do("wait 0.1");
        // Lowered to 50 so a heal has room below HPMax.
        Mob.HP = 50;
        // The food is tapped once it is past x 500, near the dog.
        WaitFor(p, () => Game.ProjList.Any(f => f.GetPos().x < 500));
        p.Do("tap");
        WaitFor(p, () => Mob.HP > 50, 1);
        // Smashed good food heals the enemy by 8 to 10 instead of hurting it.
        Assert.InRange(Mob.HP - 50, 8, 10);
        Assert.Contains(("FontGreen", (Mob.HP - 50).ToString(), false), Texts());
    }

    /// <summary>
    /// Rate 0 gives good food that heals the dog by 10 (50 to 60, green); rate 1 gives bad food
    /// that hurts it by 15 (50 to 35, white).
    /// </summary>
    [Theory]
    [InlineData(0, 60, "FontGreen", "10")]
    [InlineData(1, 35, "FontWhite", "15")]
    public void EatenFood_HealsOrHurtsTheDogByItsData(float badRate, int hp, string font, string text)
    {
        using var p = Start(badRate);
        p.Do("wait 0.1");
        // Set after the first frames so the starting value is known.
        Game.DogHP = 50;
        WaitFor(p, () => Game.DogHP != 50);
        Assert.Equal(hp, Game.DogHP);
        Assert.Contains((font, text, false), Texts());
        // Food the dog eats without a tap still ends the slowdown.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Enemy_WaitsItsAttackTimeThenChargesAndPassingTheDogCosts999()
    {
        // No food comes, so only the enemy's charge can hurt the dog.
        using var p = Start(-1);
        p.Do("wait 7.9");
        var mob = Mob;
        Assert.Equal("Mob0_Idle", Clip(mob.gameObject));
        // The enemy idles until some time between 7.9 and 8.1 seconds, then plays its attack clip.
        p.Do("wait 0.2");
        Assert.Equal("Mob0_Attack", Clip(mob.gameObject));
        WaitFor(p, () => Game.GetCurrentGameState() == GameScript.GameState.GameState_GameOver, 3);
        Assert.Equal(0, Game.DogHP);
        // Passing the dog deals 999 in white and takes its health to 0.
        Assert.Contains(("FontWhite", "999", false), Texts());
        Assert.Equal("Die_Ghost", Clip(Play.Find("Dog")));
        p.Do("wait 0.05");
        Assert.Equal(-10f, Camera.main.transform.position.z);
        // On game over the enemy leaves the list and its object is switched off.
        Assert.Empty(Game.EnemyDataList);
        Assert.False(mob.gameObject.activeSelf);
        Assert.True(Play.Find("GameOverWindow").activeSelf);
        // No pet is attached, so none breaks away.
        Assert.False(Play.Find("MiniDogFusion").activeSelf);
    }

    [Fact]
    public void Tap_HitsAChargingEnemyNearTheDog()
    {
        using var p = Start(-1);
        // Waits up to 12 seconds for the charging enemy to come within direct smash range.
        WaitFor(p, () => Mob != null && Mob.CanSmashDirectly(), 12);
        p.Do("tap");
        // A direct tap deals 10 or 11, with no critical icon.
        Assert.InRange(Mob.HPMax - Mob.HP, 10, 11);
        Assert.Contains(("FontWhite", (Mob.HPMax - Mob.HP).ToString(), false), Texts());
    }

    /// <summary>
    /// Owning pet 1 at level 30, without attaching it, raises the payout from 25 to 27 coins.
    /// </summary>
    [Theory]
    [InlineData(false, 25)]
    [InlineData(true, 27)]
    public void KilledEnemy_FallsLandsFadesAndPaysItsCoins(bool coinPet, int coins)
    {
        using var p = Start(1, () =>
        {
            if (!coinPet) return;
            SecurityPlayerPrefs.SetInt("DogID_1", 1);
            SecurityPlayerPrefs.SetInt("DogLevel_1", 30);
        });
        // Health 1 lets one perfect tap kill the enemy.
        Level(1).MobHealth = 1;
        PerfectTap(p);
        var mob = Mob;
        var body = mob.GetComponent<Rigidbody2D>();
        WaitFor(p, () => mob.HP == 0, 1);
        // The coins are saved the moment the enemy dies, before it falls.
        Assert.Equal(coins, SecurityPlayerPrefs.GetInt("Coin", 0));
        Assert.False(Play.Find("EnemyGaugeUI(Clone)").activeSelf);
        // On death the body gets a gravity scale of 4 and falls below y 340 within 0.2 seconds.
        Assert.Equal(4f, body.gravityScale);
        p.Do("wait 0.2");
        Assert.True(mob.transform.position.y < 340);
        // Landing sets the gravity scale back to 0 and puts the enemy at exactly y 190.
        WaitFor(p, () => body.gravityScale == 0, 2);
        Assert.Equal(190f, mob.transform.position.y);
        Assert.Equal("Mob0_Die", Clip(mob.gameObject));
        p.Do("wait 0.3");
        // The coin effects have reached the coin window by now.
        Assert.Equal("+" + coins, Play.Find("CoinWindow").GetComponent<UILabel>().text);
        float alpha = mob.GetComponent<tk2dSprite>().color.a;
        // Strictly between 0 and 1: the body is fading but not yet gone.
        Assert.True(alpha < 1 && alpha > 0, "alpha " + alpha);
        WaitFor(p, () => !mob.gameObject.activeSelf, 2);
        Assert.Empty(Game.EnemyDataList);
        // The total is still the same after the fade, so the coins are paid once.
        Assert.Equal(coins, SecurityPlayerPrefs.GetInt("Coin", 0));
    }

    /// <summary>
    /// Dog 0 on stage 1 saves stage 2 under its key; dog 1 does the same under StageLack; dog 0 on
    /// stage 4 stays on 4, and its next enemy is mob 1 with the edited health of 1.
    /// </summary>
    [Theory]
    [InlineData(0, "djqwjrtmxp", 1, 2, 0, 150)]
    [InlineData(1, "StageLack", 1, 2, 0, 150)]
    [InlineData(0, "djqwjrtmxp", 4, 4, 1, 1)]
    public void ClearedMobs_SaveTheDogsNextStageAndItsMobsCome(int dog, string key, int stage, int nextStage, int nextMob, int nextHP)
    {
        using var p = Start(1, () =>
        {
            SecurityPlayerPrefs.SetInt("Dog", dog);
            // Stage 1 is not saved, so the later reading of the key relies on GetInt's default of
            // 1.
            if (stage > 1) SecurityPlayerPrefs.SetInt(key, stage);
        }, stage);
        Level(stage).MobHealth = 1;
        Level(stage).FoodRate = 1;
        PerfectTap(p);
        Assert.Equal(stage, Game.GetLevel());
        // Up to 5 seconds for the killed enemy to leave the list, then up to 4 for the next one to
        // appear.
        WaitFor(p, () => Game.EnemyDataList.Count == 0, 5);
        WaitFor(p, () => Mob != null, 4);
        Assert.Equal(nextStage, Game.GetLevel());
        Assert.Equal(nextStage, SecurityPlayerPrefs.GetInt(key, 1));
        Assert.Equal(nextMob, Mob.id);
        Assert.Equal(nextHP, Mob.HPMax);
    }

    [Fact]
    public void DogHPAt0_EndsTheGame()
    {
        using var p = Start(1);
        p.Do("wait 0.1");
        // At 10 health, one bad food's 15 damage would go below zero; the asserted 0 shows that
        // health stops at 0.
        Game.DogHP = 10;
        WaitFor(p, () => Game.DogHP == 0);
        Assert.Equal(GameScript.GameState.GameState_GameOver, Game.GetCurrentGameState());
        Assert.True(Play.Find("GameOverWindow").activeSelf);
        // The story index is saved, so the next start goes to the main room.
        Assert.Equal(1, SecurityPlayerPrefs.GetInt("xbxh", 0));
        var mob = Mob;
        p.Do("wait 3");
        // No more food is thrown or eaten, and the enemy loops its heal clip with its gauge hidden.
        Assert.Equal(0, Game.DogHP);
        Assert.True(Game.ProjList.Count <= 1);
        Assert.Equal("Mob0_Heal", Clip(mob.gameObject));
        Assert.True(mob.bCleared);
        Assert.False(Play.Find("EnemyGaugeUI(Clone)").activeSelf);
    }

    /// <summary>
    /// Dog 0 reads its attached pet from EquipDogLuckyID and dog 1 from EquipDogLackID; pet 3 is
    /// attached in both rows.
    /// </summary>
    [Theory]
    [InlineData(0, "EquipDogLuckyID")]
    [InlineData(1, "EquipDogLackID")]
    public void AttachedPet_FliesInBeforePlayAndBreaksAwayAtTheEnd(int dog, string key)
    {
        using var p = Start(-1, () =>
        {
            SecurityPlayerPrefs.SetInt("Dog", dog);
            SecurityPlayerPrefs.SetInt(key, 3);
        });
        p.Do("wait 0.1");
        var pet = Play.Find("MiniDogFusion");
        Assert.Equal(3, Game.FusionDogIdx);
        Assert.True(pet.activeSelf);
        Assert.Equal("MiniDog3_Move", Clip(pet));
        // No enemy comes while the pet flies in.
        Assert.Empty(Game.EnemyDataList);
        WaitFor(p, () => !pet.activeSelf, 2);
        // The pet vanishes on reaching the dog, left of x 200 and near the dog's height of 230.
        Assert.True(pet.transform.position.x < 200 && Math.Abs(pet.transform.position.y - 230) < 30);
        p.Do("wait 0.1");
        // The enemy arrives within 0.1 seconds after the pet lands.
        Assert.Single(Game.EnemyDataList);
        // With no food, the enemy's charge ends the game within 12 seconds.
        WaitFor(p, () => Game.DogHP == 0, 12);
        Assert.True(pet.activeSelf);
        Assert.Equal("MiniDog3_Die_0", Clip(pet));
        // On game over the pet reappears and is pushed to the right.
        Assert.True(pet.GetComponent<Rigidbody2D>().velocity.x > 0);
        WaitFor(p, () => Clip(pet) == "MiniDog3_Die_1", 2);
        Assert.True(pet.transform.position.y < 173 && pet.transform.position.x > 200);
        // The second die clip leaves it resting low, right of x 200, with no velocity.
        Assert.Equal(Vector2.zero, pet.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void FPSLabel_CountsFramesEveryHalfSecond()
    {
        using var p = Start(-1);
        // Empty until the first count has been made.
        Assert.Equal("", Play.Find("FPSCounter").GetComponent<UILabel>().text);
        p.Do("wait 1");
        // After one second of 0.0167-second frames, the label reads 60 fps.
        Assert.Equal("60 fps", Play.Find("FPSCounter").GetComponent<UILabel>().text);
    }
}
