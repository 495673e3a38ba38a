// The Field scene file's part: the main dog, its eleven motion props with the objects each wires, the gem icon and the prefabs, with blank art.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The field: the dog at the left, the props around it, a ground line at y 130 for the ball.</summary>
    public static void Field()
    {
        MainCamera();
        var root = NewSceneRoot<FieldScene>("FieldScene");
        root.GemIcon.transform.localPosition = new Vector3(60, 680, 0);
        var pd = root.MyPrefabData;
        pd.BadProjList = BadProjPrefabs();

        var dog = NewDog(root.gameObject, 300, 220);
        // The dog's collider is a trigger, so thrown bodies pass through it instead of landing on
        // it.
        dog.GetComponent<BoxCollider2D>().isTrigger = true;
        root.MyDog = dog;

        var ground = Obj("Ground", null, 640, 65);
        // The box is centred at y 65 and 130 high, so its top edge sits at 65 + 130 / 2 = 130, the
        // ground line.
        Add<BoxCollider2D>(ground).size = new Vector2(4000, 130);

        // The ball prop has motion index 12. Its ball is a child body with gravity off and its
        // circle collider disabled, and its shade lies on the ground line.
        var ball = Prop<MotionBall>("MotionBall", dog, 12, 1000, 150);
        ball.Ball = Obj("Ball", ball.gameObject);
        Add<tk2dSprite>(ball.Ball);
        Add<Rigidbody2D>(ball.Ball).gravityScale = 0;
        var circle = Add<CircleCollider2D>(ball.Ball);
        circle.radius = 100;
        circle.enabled = false;
        Shade(ball.Ball, "BallShade", 130);
        ball.InitPos = new Vector3(560, 420, 0);
        ball.InitVelocity = new Vector3(-60, 500, 0);

        // The rigid body goes on the cloud prop itself rather than a child; its rain sits 150
        // below it and starts hidden.
        var cloud = Prop<MotionCloud>("MotionCloud", dog, 19, 900, 560);
        Add<Rigidbody2D>(cloud.gameObject).gravityScale = 0;
        cloud.GetComponent<tk2dSprite>().scale = Vector3.one * 100;
        cloud.Rain = Obj("Rain", cloud.gameObject, 0, -150);
        Add<tk2dSprite>(cloud.Rain);
        cloud.Rain.SetActive(false);
        // OrigPos equals the prop's own position, and DestPos is 550 to its left.
        cloud.OrigPos = new Vector3(900, 560, 0);
        cloud.DestPos = new Vector3(350, 560, 0);
        cloud.InitVelocity = new Vector3(-400, 0, 0);

        var flower = Prop<MotionFlower>("MotionFlower", dog, 10, 700, 120);
        flower.Bee = Body("FlowerBee", flower.gameObject);
        flower.InitPos = new Vector3(700, 200, 0);
        flower.InitVelocity = new Vector3(-200, 100, 0);
        flower.DeltaX = 20;
        flower.DeltaY = 20;

        // The pot's projectile uses the shared food sprites, carries a Projectile and starts
        // hidden.
        var pot = Prop<MotionFoodPot>("MotionFoodPot", dog, 0, 900, 140);
        pot.Proj = Obj("Proj", pot.gameObject);
        Add<tk2dSprite>(pot.Proj).Collection = FoodCollection;
        Add<tk2dSpriteAnimator>(pot.Proj);
        Add<Rigidbody2D>(pot.Proj).gravityScale = 0;
        Shade(pot.Proj, "ProjShade", 130);
        Add<Projectile>(pot.Proj);
        pot.Proj.SetActive(false);
        pot.ProjVelocity = new Vector3(-600, 540, 0);

        var ghost = Prop<MotionGhost>("MotionGhost", dog, 17, 1000, 250);
        Add<tk2dSpriteAnimator>(ghost.gameObject).Library =
            Library(new[] { "Ghost01_Idle", "Ghost01_Heal", "Motion_Stomp", "Motion_Stomp_1", "Motion_Stomp_2" }, "Ghost01_Idle", "Ghost01_Heal");
        ghost.GhostLandOffset = new Vector3(0, 120, 0);
        // The guide arrow is not a child of the ghost, so moving the ghost does not move it.
        ghost.GuideArrow = Obj("GuideArrow", null, 300, 460);
        Add<tk2dSprite>(ghost.GuideArrow);
        ghost.GuideArrow.SetActive(false);

        var house = Prop<MotionHouse>("MotionHouse", dog, 11, 1100, 200);
        house.Food = Body("Food", house.gameObject);
        // The food gets its own five-sprite collection in place of the default one.
        house.Food.GetComponent<tk2dSprite>().Collection = new tk2dSpriteCollectionData("motion_sheek_0", "motion_sheek_1", "motion_sheek_2", "motion_sheek_3", "motion_sheek_4");
        Add<tk2dSpriteAnimator>(house.Food).Library = Library(new[] { "Food_Fly" }, "Food_Fly");
        house.InitPos = new Vector3(1100, 300, 0);
        house.InitVelocity = new Vector3(-780, 860, 0);

        var lag = Prop<MotionLag>("MotionLag", dog, 14, 800, 150);
        Add<tk2dSpriteAnimator>(lag.gameObject).Library = Library(new[] { "Motion_Lag", "Motion_Lag_Bark" }, "Motion_Lag");
        lag.Ball = Obj("LagBall", lag.gameObject);
        Add<tk2dSprite>(lag.Ball);
        lag.Law = Obj("Law", lag.gameObject, -40, 0);
        Add<tk2dSprite>(lag.Law);
        lag.Law.SetActive(false);

        var leaf = Prop<MotionLeaf>("MotionLeaf", dog, 9, 450, 560);
        // The leaf is the only Body in this scene created active.
        leaf.Leaf = Body("Leaf", leaf.gameObject, true);
        leaf.InitPos = new Vector3(420, 500, 0);
        leaf.InitVelocity = Vector3.zero;
        leaf.DeltaX = 2;

        var mindle = Prop<MotionMindle>("MotionMindle", dog, 13, 700, 400);
        mindle.Bee = Body("MindleBee", mindle.gameObject);
        mindle.InitPos = new Vector3(700, 420, 0);
        mindle.InitVelocity = new Vector3(-200, -50, 0);
        mindle.DeltaX = 20;
        mindle.DeltaY = 20;

        var quake = Prop<MotionQuake>("MotionQuake", dog, 15, 1150, 120);
        quake.GetComponent<tk2dSprite>().scale = Vector3.one * 100;

        var water = Prop<MotionWater>("MotionWater", dog, 16, 120, 150);
        Add<tk2dSpriteAnimator>(water.gameObject).Library = Library(new[] { "Motion_Water" });

        // MotionList holds the eleven props in build order, not MotionIdx order: their indices run
        // 12, 19, 10, 0, 17, 11, 14, 9, 13, 15, 16.
        root.MotionList = new List<Motion> { ball, cloud, flower, pot, ghost, house, lag, leaf, mindle, quake, water };
    }

    /// <summary>A prop: sprite, a collider for taps (a trigger, so nothing lands on it), its gem marker above it, the dog it plays with.</summary>
    static T Prop<T>(string name, MainDog dog, int motionIdx, float x, float y) where T : Motion
    {
        // The sprite's 100 by 100 placeholder matches the trigger box added next, and the T
        // component is added after both.
        var go = Obj(name, null, x, y);
        Add<tk2dSprite>(go).placeholderSize = new Vector2(100, 100);
        var box = Add<BoxCollider2D>(go);
        box.size = new Vector2(100, 100);
        box.isTrigger = true;
        var prop = Add<T>(go);
        prop.Dog = dog.gameObject;
        prop.MotionIdx = motionIdx;
        // The marker is named from the part of name after its first six characters, so
        // "MotionBall" gives "Gem_Ball"; name needs at least six characters.
        prop.Effect_Gem = Obj("Gem_" + name.Substring("Motion".Length), go, 0, 80);
        Add<tk2dSprite>(prop.Effect_Gem);
        return prop;
    }

    /// <summary>A flying part of a prop: sprite and a body without gravity until the prop throws it.</summary>
    static GameObject Body(string name, GameObject parent, bool active = false)
    {
        var go = Obj(name, parent);
        Add<tk2dSprite>(go);
        Add<Rigidbody2D>(go).gravityScale = 0;
        // Bodies start hidden unless active is passed as true.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// One collection of food_0 to food_9, shared by the pot's projectile and all ten bad
    /// projectile prefabs.
    /// </summary>
    static readonly tk2dSpriteCollectionData FoodCollection =
        new tk2dSpriteCollectionData(Enumerable.Range(0, 10).Select(i => "food_" + i).ToArray());

    /// <summary>The bad projectiles (PrefabData.BadProjList): the foods the pot throws, dog 0's at 0-4 and dog 1's at 5-9.</summary>
    static List<GameObject> BadProjPrefabs() => Enumerable.Range(0, 10).Select(i =>
    {
        var go = Prefab("BadProj" + i);
        var sprite = Add<tk2dSprite>(go);
        sprite.Collection = FoodCollection;
        // Prefab i shows sprite i and has Projectile id 200 + i, so BadProj3 shows food_3 with id
        // 203.
        sprite.spriteId = i;
        Add<Projectile>(go).id = 200 + i;
        return go;
    }).ToList();
}
