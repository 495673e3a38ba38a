// The Main scene's file (the room with the dog and the pets) and the MiniDog scene's file (the pets' room), as built in code; pet prefabs are shared by both.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    public const int PetCount = 11;

    /// <summary>The clip kinds of a pet, "s_NN_kind"; the basket shows "s_NN_idle".</summary>
    static readonly string[] PetClipKinds = { "idle", "bab", "heart", "move", "walk", "yawn", "sleep" };

    static string PetClip(int id, string kind) => "s_" + id.ToString("D2") + "_" + kind;

    /// <summary>Every pet's clips in one library: the pool clones pet 0, and MiniDog.Init only swaps clip names.</summary>
    static tk2dSpriteAnimation PetLibrary() =>
        Library(Enumerable.Range(0, PetCount).SelectMany(i => PetClipKinds.Select(k => PetClip(i, k))),
            Enumerable.Range(0, PetCount).SelectMany(i => new[] { PetClip(i, "idle"), PetClip(i, "walk"), PetClip(i, "move"), PetClip(i, "sleep") }).ToArray());

    /// <summary>A pet on go: sprite, animator, collider for taps, shade, the sleep effects (hidden) and MiniDog with its clip names.</summary>
    static MiniDog Pet(GameObject go, int id, tk2dSpriteAnimation library)
    {
        Add<tk2dSprite>(go).placeholderSize = new Vector2(100, 100);
        Add<tk2dSpriteAnimator>(go).Library = library;
        Add<BoxCollider2D>(go).size = new Vector2(100, 100);
        Shade(go, "Shade", 100);
        var pet = Add<MiniDog>(go);
        pet.DogID = id;
        pet.AnimIdle = PetClip(id, "idle");
        pet.AnimBab = PetClip(id, "bab");
        pet.AnimHeart = PetClip(id, "heart");
        pet.AnimMove = PetClip(id, "move");
        pet.AnimWalk = PetClip(id, "walk");
        pet.AnimYawn = PetClip(id, "yawn");
        pet.AnimSleep = PetClip(id, "sleep");
        pet.Effect_Zzz = Obj("Effect_Zzz", go, 30, 60);
        pet.Effect_ThinkBalloon = Obj("Effect_ThinkBalloon", go, 0, 80);
        pet.Effect_Gem = Obj("Effect_Gem", go, 0, 90);
        foreach (var e in new[] { pet.Effect_Zzz, pet.Effect_ThinkBalloon, pet.Effect_Gem })
        {
            Add<tk2dSprite>(e);
            e.SetActive(false);
        }
        return pet;
    }

    /// <summary>PrefabData.MiniDogList: the eleven pet prefabs.</summary>
    static List<GameObject> PetPrefabs()
    {
        var library = PetLibrary();
        return Enumerable.Range(0, PetCount).Select(i => Pet(Prefab("MiniDog" + i.ToString("D2")), i, library).gameObject).ToList();
    }

    /// <summary>A UI label that counts to its value (UILabel_SmoothValue).</summary>
    static GameObject RoomValueLabel(string name, GameObject parent, float x, float y)
    {
        var l = Label(name, parent, "0", x, y);
        Add<UILabel_SmoothValue>(l.gameObject);
        return l.gameObject;
    }

    /// <summary>A window that SSTween opens and closes: it sits at OrigTrans and leaves toward DeltaTrans. Starts hidden.</summary>
    static GameObject RoomWindow(string name, GameObject parent, float x, float y)
    {
        var go = Obj(name, parent, x, y);
        Add<UISprite>(go);
        var tween = Add<SSTween>(go);
        tween.Duration = 0.5f;
        tween.OrigTrans = Obj(name + "Orig", parent, x, y).transform;
        tween.DeltaTrans = Obj(name + "Delta", parent, x, y - 600).transform;
        go.SetActive(false);
        return go;
    }

    /// <summary>A tutorial arrow (UIArrow) bobbing from (x, y + 20) to (x, y); hidden until shown.</summary>
    static GameObject TutoArrow(string name, GameObject parent, float x, float y)
    {
        var go = Obj(name, parent, x, y);
        Add<UISprite>(go).spriteName = "arrow";
        var tp = Tween<TweenPosition>(go, 0.5f);
        tp.from = new Vector3(x, y + 20, 0);
        tp.to = new Vector3(x, y, 0);
        var ta = Tween<TweenAlpha>(go, 0.3f);
        ta.from = 0f;
        ta.to = 1f;
        Add<UIArrow>(go);
        go.SetActive(false);
        return go;
    }

    /// <summary>A button with a sprite.</summary>
    static GameObject RoomButton(string name, GameObject parent, string sprite, float x = 0, float y = 0)
    {
        var s = Sprite(name, parent, sprite, x, y);
        Add<UIButton>(s.gameObject).normalSprite = sprite;
        return s.gameObject;
    }

    /// <summary>A window that slides in by TweenPosition (MiniDogManager's info, name and popup windows).</summary>
    static GameObject RoomSlideWindow(string name, GameObject parent, float x, float y, bool active)
    {
        var go = Obj(name, parent, x, y);
        Add<UISprite>(go);
        var tp = Tween<TweenPosition>(go, 0.3f);
        tp.from = new Vector3(x, y - 600, 0);
        tp.to = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    static GameObject RoomText(string name, GameObject parent, float x = 0, float y = 0) => Label(name, parent, "", x, y).gameObject;

    /// <summary>A basket-scene part: a tk2d sprite, hidden until the reward sequence shows it.</summary>
    static GameObject BoxPart(string name, GameObject parent, float x, float y, params string[] sprites)
    {
        var go = Obj(name, parent, x, y);
        var s = Add<tk2dSprite>(go);
        if (sprites.Length > 0) s.Collection = new tk2dSpriteCollectionData(sprites);
        go.SetActive(false);
        return go;
    }

    /// <summary>The MiniDogManager with the select circle and arrow, the pets' bound, the basket scene and its windows.</summary>
    static MiniDogManager NewMiniDogManager(GameObject buttonWindow, GameObject uiRoot)
    {
        var go = Obj("MiniDogManager");
        var m = Add<MiniDogManager>(go);

        m.SelectCircle = BoxPart("SelectCircle", go, 0, 0);
        m.SelectArrow = Obj("SelectArrow", go);
        Add<tk2dSprite>(m.SelectArrow);
        var arrowTP = Add<Tk2dTweenPosition>(m.SelectArrow);
        arrowTP.duration = 0.5f;
        arrowTP.style = UITweener.Style.PingPong;
        m.MiniDogBound = Obj("MiniDogBound", go, 900, 400);

        m.BoxShineBG = BoxPart("BoxShineBG", go, 640, 360);
        m.BoxShineLine = BoxPart("BoxShineLine", go, 640, 360);
        m.BoxBasket = BoxPart("BoxBasket", go, 640, 200);
        var basketTP = Tween<Tk2dTweenPosition>(m.BoxBasket, 0.5f);
        basketTP.from = new Vector3(640, -200, 0);
        basketTP.to = new Vector3(640, 200, 0);
        m.BoxDogHand = BoxPart("BoxDogHand", go, 640, 260, "basket_foot_0", "basket_foot_1", "basket_foot_2");
        m.BoxDog = BoxPart("BoxDog", go, 640, 300);
        Add<tk2dSpriteAnimator>(m.BoxDog).Library = PetLibrary();
        for (int i = 0; i < 3; i++)
        {
            m.BoxStarList.Add(BoxPart("BoxStar" + i, go, 540 + i * 100, 420));
            var heart = BoxPart("BoxHeart" + i, go, 560 + i * 80, 240);
            Tween<Tk2dTweenPosition>(heart, 0.5f);
            Tween<Tk2dTweenScale>(heart, 0.5f);
            m.BoxHeartList.Add(heart);
        }
        for (int i = 0; i < 4; i++)
        {
            var star = BoxPart("BoxStarPhysics" + i, go, 600 + i * 30, 260);
            Add<Rigidbody2D>(star);
            m.BoxStarPhysicsList.Add(star);
        }
        for (int i = 0; i < 2; i++)
            m.BoxHeartPhysicsList.Add(BoxPart("BoxHeartPhysics" + i, go, 620 + i * 40, 260));

        // The info window: the selected pet's view or the main dog's view.
        var info = m.InfoWindow = RoomSlideWindow("InfoWindow", buttonWindow, 0, 120, true);
        m.InfoWindowIcon = Sprite("InfoWindowIcon", info).gameObject;
        m.InfoWindowNameText = RoomText("InfoWindowNameText", info);
        m.InfoWindowLvText = RoomText("InfoWindowLvText", info);
        m.InfoWindowLvMaxText = RoomText("InfoWindowLvMaxText", info);
        m.InfoWindowLvScrollBar = Obj("InfoWindowLvScrollBar", info);
        Add<UIScrollBar>(m.InfoWindowLvScrollBar);
        m.InfoWindowLvScrollBarText = RoomText("InfoWindowLvScrollBarText", m.InfoWindowLvScrollBar);
        var mini = m.InfoWindowMiniDog = Obj("InfoWindowMiniDog", info);
        m.InfoWindowAbilityTitleText = RoomText("InfoWindowAbilityTitleText", mini);
        m.InfoWindowAbilityDescText = RoomText("InfoWindowAbilityDescText", mini);
        var food = RoomButton("InfoWindowGiveFoodBtn", mini, "give_food");
        m.InfoWindowGiveFoodText = RoomText("InfoWindowGiveFoodText", food);
        m.InfoWindowGiveFoodAmountText = RoomText("InfoWindowGiveFoodAmountText", food);
        m.InfoWindowFusionBtn = RoomButton("InfoWindowFusionBtn", mini, "fusion");
        m.InfoWindowFusionText = RoomText("InfoWindowFusionText", m.InfoWindowFusionBtn);
        var rename = RoomButton("InfoWindowNameChangeBtn", mini, "name_change");
        m.InfoWindowNameChangeText = RoomText("InfoWindowNameChangeText", rename);
        var main = m.InfoWindowMainDog = Obj("InfoWindowMainDog", info);
        m.InfoWindowMainDogAbilityTitleText0 = RoomText("InfoWindowMainDogAbilityTitleText0", main);
        m.InfoWindowMainDogAbilityTitleText1 = RoomText("InfoWindowMainDogAbilityTitleText1", main);
        m.InfoWindowMainDogAbilityTitleText2 = RoomText("InfoWindowMainDogAbilityTitleText2", main);
        m.InfoWindowMainDogAbilityTitleText3 = RoomText("InfoWindowMainDogAbilityTitleText3", main);
        m.InfoWindowMainDogAbilityTitleText4 = RoomText("InfoWindowMainDogAbilityTitleText4", main);
        m.InfoWindowMainDogAbilityDescText0 = RoomText("InfoWindowMainDogAbilityDescText0", main);
        m.InfoWindowMainDogAbilityDescText1 = RoomText("InfoWindowMainDogAbilityDescText1", main);
        m.InfoWindowMainDogAbilityDescText2 = RoomText("InfoWindowMainDogAbilityDescText2", main);
        m.InfoWindowMainDogAbilityDescText3 = RoomText("InfoWindowMainDogAbilityDescText3", main);
        m.InfoWindowMainDogAbilityDescText4 = RoomText("InfoWindowMainDogAbilityDescText4", main);
        m.InfoWindowMainDogFusionIcon = RoomButton("InfoWindowMainDogFusionIcon", main, "fusion");
        m.InfoWindowMainDogFusionText = RoomText("InfoWindowMainDogFusionText", main);

        var name = m.NameWindow = RoomSlideWindow("NameWindow", uiRoot, 640, 360, false);
        m.NameWindowTitleText = RoomText("NameWindowTitleText", name);
        m.NameWindowIcon = Sprite("NameWindowIcon", name).gameObject;
        m.NameWindowNameInput = Obj("NameWindowNameInput", name);
        m.NameWindowNameText = RoomText("NameWindowNameText", m.NameWindowNameInput);
        Add<UIInput>(m.NameWindowNameInput).label = m.NameWindowNameText.GetComponent<UILabel>();
        m.NameWindowOkBtnText = RoomText("NameWindowOkBtnText", RoomButton("NameWindowOkBtn", name, "ok"));

        var popup = m.PopupWindow = RoomSlideWindow("PopupWindow", uiRoot, 640, 360, false);
        m.PopupWindowTitleText = RoomText("PopupWindowTitleText", popup);
        m.PopupWindowIcon = Sprite("PopupWindowIcon", popup).gameObject;
        m.PopupWindowWhiteText = RoomText("PopupWindowWhiteText", popup);
        m.PopupWindowYellowText = RoomText("PopupWindowYellowText", popup);
        m.PopupWindowOkBtnText = RoomText("PopupWindowOkBtnText", RoomButton("PopupWindowOkBtn", popup, "ok"));

        var levelUp = m.LevelUp = Obj("LevelUp", buttonWindow);
        Add<UISprite>(levelUp).spriteName = "level_up";
        Tween<TweenPosition>(levelUp, 0.5f);
        var la = Tween<TweenAlpha>(levelUp, 1f);
        la.from = 1f;
        la.to = 0f;
        levelUp.SetActive(false);
        return m;
    }

    /// <summary>The room's UI on its root: the value and button bars, the shop, the alarm and the black cover. Returns the UI root.</summary>
    static GameObject RoomUI(MainScene root)
    {
        var ui = Obj("UIRoot");
        root.ValueWindow = Obj("ValueWindow", ui, 0, 680);
        root.CoinText = RoomValueLabel("CoinText", root.ValueWindow, 1100, 0);
        root.GemText = RoomValueLabel("GemText", root.ValueWindow, 900, 0);
        root.GemIcon.transform.SetParent(root.ValueWindow.transform, false);
        root.GemIcon.transform.localPosition = new Vector3(860, 0, 0);

        root.ButtonWindow = Obj("ButtonWindow", ui);
        root.AchievementNew = Sprite("AchievementNew", RoomButton("AchievementBtn", root.ButtonWindow, "achievement", 1200, 400), "new").gameObject;
        root.MotionNew = Sprite("MotionNew", RoomButton("AlbumBtn", root.ButtonWindow, "album", 1200, 300), "new").gameObject;
        RoomButton("ShopBtn", root.ButtonWindow, "shop", 1200, 200);

        root.ShopWindow = RoomWindow("ShopWindow", ui, 640, 360);
        root.ShopTapOne = Obj("ShopTapOne", root.ShopWindow);
        root.ShopTapTwo = Obj("ShopTapTwo", root.ShopWindow);
        RoomButton("MiniDogGenBtn", root.ShopTapTwo, "minidog_gen");

        root.AlramWindow = RoomWindow("AlramWindow", ui, 640, 360);
        root.AlramText = RoomText("AlramText", root.AlramWindow);
        root.AlramBtn1Text = RoomText("AlramBtn1Text", root.AlramWindow, -100, -100);
        root.AlramBtn2Text = RoomText("AlramBtn2Text", root.AlramWindow, 100, -100);

        root.Black = Sprite("Black", ui, "black").gameObject;
        root.Black.SetActive(false);
        root.MyMiniDogManager = NewMiniDogManager(root.ButtonWindow, ui);
        return ui;
    }

    /// <summary>The main room: the dog, the pets and their manager, the room's UI, the tutorial arrows.</summary>
    public static void Main()
    {
        MainCamera();
        var root = NewSceneRoot<MainScene>("MainScene");
        root.MyPrefabData.MiniDogList = PetPrefabs();
        root.MyMainDog = NewDog(root.gameObject, 1000, 200);

        var ui = RoomUI(root);
        root.TutoMiniDogArrow = TutoArrow("TutoMiniDogArrow", ui, 300, 500);
        root.TutoFeedArrow = TutoArrow("TutoFeedArrow", root.ButtonWindow, 100, 200);
        root.TutoFusionArrow = TutoArrow("TutoFusionArrow", root.ButtonWindow, 200, 200);
    }

    /// <summary>
    /// The pets' room: MiniDogScene with its pets and the room's pet manager, the background that drags
    /// the tk2d camera, and the main room's root and UI for the pets' effects, sounds, gems and info
    /// window. Neither the root nor the manager starts here (no pet pool); the manager's public caches
    /// are set as the scene file holds them.
    /// </summary>
    public static void MiniDog()
    {
        var cam = Obj("Tk2dCameraObj");
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        Add<tk2dCamera>(cam);

        var root = NewSceneRoot<MainScene>("MainScene");
        root.enabled = false;
        RoomUI(root);
        var manager = root.MyMiniDogManager;
        manager.enabled = false;
        manager.MyMainScene = root;
        manager.MiniDogBoundPos = manager.MiniDogBound.transform.position;
        foreach (var f in typeof(MiniDogManager).GetFields().Where(f => f.Name.EndsWith("Cache")))
            f.SetValue(manager, ((GameObject)typeof(MiniDogManager).GetField(f.Name[..^"Cache".Length]).GetValue(manager)).GetComponent(f.FieldType));

        var library = PetLibrary();
        var scene = Add<MiniDogScene>(Obj("MiniDogScene"));
        scene.MyMiniDogObjectList = new[] { 0, 4, 9 }.Select(i => Pet(Obj("MiniDog" + i.ToString("D2")), i, library).gameObject).ToList();
        scene.MyMiniDogManager = manager;

        var bg = Obj("MiniDogBG", null, 640, 360);
        Add<BoxCollider2D>(bg).size = new Vector2(1280, 720);
        Add<MiniDogBG>(bg).Tk2dCameraObj = cam;
    }
}
