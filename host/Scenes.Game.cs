// The Game scene (play): the dog, the UI panel (coin window, game over window, FPS label), the attached pet's fusion object and the play prefabs (food, enemies, gauge, damage text, pets).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The ground line that shades lie on.</summary>
    const float GameGroundY = 130;

    public static void Game()
    {
        MainCamera();
        var game = NewSceneRoot<GameScript>("GameScript");
        var pd = game.MyPrefabData;
        foreach (var dogPrefab in pd.DogList)
        {
            var lib = dogPrefab.GetComponent<tk2dSpriteAnimator>().Library;
            lib.clips = lib.clips.Append(Clip("Die_Ghost")).ToArray();
        }

        var dog = NewDog(game.gameObject, 200, 230);
        game.MyDogTrans = dog.transform;
        game.EnemyPos = new Vector3(1000, 350, 0);
        game.FoodSpawnPos = new Vector3(1280, 200, 0);
        game.CoinEffectDest = new Vector3(1180, 680, 0);

        var ui = Obj("UIPanel");
        game.UIPanel = ui;
        game.CoinWindow = Label("CoinWindow", ui, "", 1180, 640).gameObject;
        game.CoinWindow.SetActive(false);
        game.GameOverWindow = Label("GameOverWindow", ui, "Game Over", 640, 360).gameObject;
        game.GameOverWindow.SetActive(false);
        Add<FPSCounter>(Label("FPSCounter", ui, "", 40, 700).gameObject);

        game.EnemyGaugeUI = GameGaugePrefab();
        game.DamageTextPrefab = GameDamageTextPrefab();
        game.ProjectilePrefab = GameBody("Projectile", 60);
        Add<Projectile>(game.ProjectilePrefab);
        game.EnemyPrefab = GameBody("Enemy", 200);
        game.EnemyPrefab.GetComponent<Rigidbody2D>().gravityScale = 0;
        Add<Enemy>(game.EnemyPrefab);

        foreach (var data in game.MyGameData.ProjectileDataList)
            (data.id < 200 ? pd.GoodProList : pd.BadProjList).Add(GameFoodPrefab(data.Name, data.id));
        pd.EnemyGOList = new List<GameObject>
        {
            GameEnemyTemplate(0, 8, 1f, false),
            GameEnemyTemplate(1, 10, 1.2f, false),
            GameEnemyTemplate(2, 12, 1.5f, true),
        };
        pd.MiniDogList = Enumerable.Range(0, GameData.MiniDogMax).Select(GamePetPrefab).ToList();

        // The attached pet starts beside the dog and hops onto it: MiniDogFusion's arc (-255, 550) at
        // gravity scale 4 comes back to its height after 2 * 550 / (4 * 500) s, 140 px to the left.
        var fusionGo = Obj("MiniDogFusion", null, 340, 230);
        Add<tk2dSprite>(fusionGo).placeholderSize = new Vector2(100, 100);
        Add<tk2dSpriteAnimator>(fusionGo);
        Add<Rigidbody2D>(fusionGo).gravityScale = 0;
        Shade(fusionGo, "Shade", GameGroundY);
        var fusion = Add<MiniDogFusion>(fusionGo);
        fusion.MyGameScene = game;
        game.MyMiniDogFusion = fusion;
        fusionGo.SetActive(false);
    }

    /// <summary>A pooled body prefab: sprite, animator, rigid body and a shade on the ground.</summary>
    static GameObject GameBody(string name, float size)
    {
        var go = Prefab(name);
        Add<tk2dSprite>(go).placeholderSize = new Vector2(size, size);
        Add<tk2dSpriteAnimator>(go);
        Add<Rigidbody2D>(go);
        Shade(go, "Shade", GameGroundY);
        return go;
    }

    /// <summary>A food template: its Projectile id, a sprite and a looping clip named after it.</summary>
    static GameObject GameFoodPrefab(string name, int id)
    {
        var go = Prefab(name);
        Add<tk2dSprite>(go).spriteId = id % 200;
        Add<tk2dSpriteAnimator>(go).Library = Library(new[] { name }, name);
        Add<Projectile>(go).id = id;
        return go;
    }

    /// <summary>An enemy template: id, clip names and their library, attack time, sprite scale.</summary>
    static GameObject GameEnemyTemplate(int id, float attackTime, float scale, bool dieCamShake)
    {
        string n = "Mob" + id + "_";
        var go = Prefab("Mob" + id);
        var sprite = Add<tk2dSprite>(go);
        sprite.scale = new Vector3(scale, scale, 1);
        sprite.SortingOrder = 10 + id;
        Add<tk2dSpriteAnimator>(go).Library = Library(new[] { n + "Idle", n + "Hit", n + "Heal", n + "Attack", n + "Die" }, n + "Idle", n + "Attack");
        var enemy = Add<Enemy>(go);
        enemy.id = id;
        enemy.AttackTime = attackTime;
        enemy.AnimIdle = n + "Idle";
        enemy.AnimHit = n + "Hit";
        enemy.AnimHeal = n + "Heal";
        enemy.AnimAttack = n + "Attack";
        enemy.AnimDie = n + "Die";
        enemy.bDieCamShake = dieCamShake;
        return go;
    }

    /// <summary>The least of a pet prefab that MiniDogFusion reads: its move and die clips.</summary>
    static GameObject GamePetPrefab(int id)
    {
        string n = "MiniDog" + id + "_";
        var go = Prefab("MiniDog" + id);
        Add<tk2dSprite>(go);
        Add<tk2dSpriteAnimator>(go).Library = Library(new[] { n + "Move", n + "Die_0", n + "Die_1" }, n + "Move");
        var pet = Add<MiniDog>(go);
        pet.DogID = id;
        pet.AnimMove = n + "Move";
        pet.AnimDie_0 = n + "Die_0";
        pet.AnimDie_1 = n + "Die_1";
        return go;
    }

    /// <summary>The enemy gauge: a red HP slider with its frame, and a white attack-time slider.</summary>
    static GameObject GameGaugePrefab()
    {
        var go = Prefab("EnemyGaugeUI");
        Add<UISprite>(go).spriteName = "gauge_frame";
        Add<UISlider>(go);
        var gauge = Add<Gauge>(go);
        var white = Prefab("SliderWhite", go);
        Add<UISlider>(white);
        UISprite Bar(string name, GameObject parent)
        {
            var b = Prefab(name, parent);
            var s = Add<UISprite>(b);
            s.spriteName = name;
            return s;
        }
        gauge.SliderWhite = white;
        gauge.GaugeWhite = Bar("GaugeWhite", white).gameObject;
        gauge.GaugeWhiteBack = Bar("GaugeWhiteBack", white).gameObject;
        gauge.GaugeRed = Bar("GaugeRed", go).gameObject;
        gauge.GaugeRedBack = Bar("GaugeRedBack", go).gameObject;
        return go;
    }

    /// <summary>The damage number: a label, the critical icon, and one font a text kind (white, red, green).</summary>
    static GameObject GameDamageTextPrefab()
    {
        var go = Prefab("DamageText");
        Add<UILabel>(go);
        var text = Add<DamageText>(go);
        var icon = Prefab("CriticalIcon", go);
        Add<UISprite>(icon).spriteName = "critical";
        text.CriticalIcon = icon;
        text.DamageAtlas = Add<UIAtlas>(Prefab("DamageAtlas"));
        text.FontList = new[] { "FontWhite", "FontRed", "FontGreen" }.Select(f => Add<UIFont>(Prefab(f))).ToList();
        return go;
    }
}
