// The scene files' part: each public static parameterless method of Scenes builds the scene of its name; the helpers below make the parts they share.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    static IEnumerable<MethodInfo> Builders() =>
        typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.ReturnType == typeof(void) && m.GetParameters().Length == 0 && m.Name != "Register");

    public static IEnumerable<string> Names() => Builders().Select(m => m.Name);

    /// <summary>The project's 2D gravity, one world unit a screen pixel; the props' arcs and falls were set with it.</summary>
    public static readonly Vector2 ProjectGravity = new Vector2(0, -500f);

    /// <summary>Puts every scene builder in the engine's scene list, and the project's physics setting in place.</summary>
    public static void Register()
    {
        Physics2D.gravity = ProjectGravity;
        foreach (var m in Builders())
            SceneManager.Builders[m.Name] = (Action)Delegate.CreateDelegate(typeof(Action), m);
    }

    /// <summary>The folder that holds data/GameData.json, searched upward from the program and the working folder.</summary>
    public static string DataFile
    {
        get
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string f = Path.Combine(d.FullName, "data", "GameData.json");
                    if (File.Exists(f)) return f;
                }
            throw new FileNotFoundException("data/GameData.json");
        }
    }

    /// <summary>A named object under parent (or a root) at the local position.</summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>A prefab (outside the scene) with a name.</summary>
    static GameObject Prefab(string name, GameObject parent = null)
    {
        var go = Engine.NewPrefab(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    /// <summary>The GameData component, filled from data/GameData.json as the inspector held it.</summary>
    static GameData NewGameData(GameObject go)
    {
        var data = go.AddComponent<GameData>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(DataFile), data);
        return data;
    }

    /// <summary>The scene's camera, tagged MainCamera, with the screen's lower left at the world origin.</summary>
    static Camera MainCamera()
    {
        var go = Obj("Main Camera");
        go.tag = "MainCamera";
        return Add<Camera>(go);
    }

    public const int BgmCount = 4, SfxCount = 53;

    /// <summary>A sound manager holding a blank clip of one second for every index the scenes play.</summary>
    static GameObject NewSoundManager()
    {
        var go = Obj("SoundManager");
        var sm = Add<SoundManager>(go);
        sm.BGMList = Enumerable.Range(0, BgmCount).Select(i => AudioClip.Create("bgm" + i, 1f)).ToList();
        sm.SfxList = Enumerable.Range(0, SfxCount).Select(i => AudioClip.Create("sfx" + i, 1f)).ToList();
        return go;
    }

    /// <summary>A scene tween that waits for the script to play it.</summary>
    static T Tween<T>(GameObject go, float duration) where T : UITweener
    {
        var t = Add<T>(go);
        t.duration = duration;
        t.enabled = false;
        return t;
    }

    /// <summary>A shade child on the ground line and the Effect_Shade that moves it; hidden until Init.</summary>
    static void Shade(GameObject owner, string name, float fixedY)
    {
        var shade = Add<Effect_Shade>(owner);
        shade.ShadeEffect = Obj(name, owner);
        Add<tk2dSprite>(shade.ShadeEffect);
        shade.FixedY = fixedY;
        shade.ShadeEffect.SetActive(false);
    }

    static UILabel Label(string name, GameObject parent, string text = "", float x = 0, float y = 0)
    {
        var l = Add<UILabel>(Obj(name, parent, x, y));
        l.text = text;
        return l;
    }

    static UISprite Sprite(string name, GameObject parent, string sprite = "", float x = 0, float y = 0)
    {
        var s = Add<UISprite>(Obj(name, parent, x, y));
        s.spriteName = sprite;
        return s;
    }

    /// <summary>A blank clip: frames with no art, at 12 a second (so 6 frames last half a second).</summary>
    static tk2dSpriteAnimationClip Clip(string name, bool loop = false, int frames = 6) =>
        new tk2dSpriteAnimationClip { name = name, frames = new tk2dSpriteAnimationFrame[frames], fps = 12f,
            wrapMode = loop ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once };

    /// <summary>A library of the named clips; the names in loops loop, the others play once.</summary>
    static tk2dSpriteAnimation Library(IEnumerable<string> names, params string[] loops) =>
        new tk2dSpriteAnimation { clips = names.Select(n => Clip(n, loops.Contains(n))).ToArray() };

    /// <summary>Every clip that MainDog and the motion props play on the dog.</summary>
    public static readonly string[] DogClips =
    {
        "Idle", "Yes", "Die_Food_1", "Die_Food_1_1", "Die_Food_2", "Die_Food_2_1", "Die_Food_3", "Die_Food_4", "Die_Food_4_1",
        "Die_Food_5", "Die_Food_5_1", "Main_5", "Main_5_1", "Main_6", "Main_7", "Main_8", "Main_9", "Main_10", "Main_11", "Main_12",
        "Main_13", "Main_14", "Main_15", "Main_16", "Main_17", "Main_18", "Main_19", "Motion_Lag", "Motion_Lag_Bark",
        "Motion_Stomp", "Motion_Stomp_1", "Motion_Stomp_2", "Motion_Water",
    };

    /// <summary>The two main dogs' prefabs (PrefabData.DogList): a sprite and an animator with the dog's clips.</summary>
    static List<GameObject> DogPrefabs()
    {
        var dogs = Enumerable.Range(0, 2).Select(i =>
        {
            var go = Prefab("Dog" + i);
            Add<tk2dSprite>(go);
            Add<tk2dSpriteAnimator>(go).Library = Library(DogClips, "Idle");
            return go;
        }).ToList();
        DogClipTimes(dogs);
        return dogs;
    }

    static void Loop(GameObject dogPrefab, params string[] clips)
    {
        foreach (string c in clips)
            dogPrefab.GetComponent<tk2dSpriteAnimator>().Library.GetClipByName(c).wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop;
    }

    /// <summary>
    /// The props' motion clips on both dogs last as long as the time each prop gives the motion, and
    /// dog 0's sit (motion 9) shows its named frames, the fifth of which flicks the leaf off.
    /// </summary>
    static void DogClipTimes(List<GameObject> DogList)
    {
        var seconds = new Dictionary<string, float>
        {
            ["Main_9"] = 3, ["Main_10"] = 2, ["Main_11"] = 4, ["Main_12"] = 4, ["Main_13"] = 3,
            ["Main_14"] = 3, ["Main_15"] = 4, ["Main_16"] = 3, ["Main_17"] = 3, ["Main_19"] = 3,
        };
        // The strokes run as long as the drag (up to 20 s): their clips loop. Dog 1's stroke first plays
        // Main_5 once and goes on to Main_5_1.
        Loop(DogList[0], "Main_5", "Main_6");
        Loop(DogList[1], "Main_5_1", "Main_6");
        foreach (var dogPrefab in DogList)
        {
            var lib = dogPrefab.GetComponent<tk2dSpriteAnimator>().Library;
            foreach (var kv in seconds)
            {
                var clip = lib.GetClipByName(kv.Key);
                clip.frames = new tk2dSpriteAnimationFrame[(int)(kv.Value * clip.fps)];
            }
        }
        var sit = DogList[0].GetComponent<tk2dSpriteAnimator>().Library.GetClipByName("Main_9");
        var names = new tk2dSpriteCollectionData(Enumerable.Range(0, 9).Select(i => "lucky_motion_sit_" + i).ToArray());
        sit.fps = 3;
        sit.frames = Enumerable.Range(0, 9).Select(i => new tk2dSpriteAnimationFrame { spriteCollection = names, spriteId = i }).ToArray();
    }


    /// <summary>The main dog in a scene (named Dog): sprite, animator, a collider for taps, the camera shake, MainDog.</summary>
    static MainDog NewDog(GameObject sceneRoot, float x, float y)
    {
        var go = Obj("Dog", null, x, y);
        Add<tk2dSprite>(go).placeholderSize = new Vector2(200, 200);
        Add<tk2dSpriteAnimator>(go);
        Add<BoxCollider2D>(go).size = new Vector2(200, 200);
        Add<CamShake>(go);
        var dog = Add<MainDog>(go);
        if (sceneRoot.GetComponent<MainScene>() != null) dog.MainSceneObj = sceneRoot;
        if (sceneRoot.GetComponent<FieldScene>() != null) { dog.FieldSceneObj = sceneRoot; dog.MyFieldScene = sceneRoot.GetComponent<FieldScene>(); }
        return dog;
    }

    public const int EffectCount = 16;

    /// <summary>Effect prefabs (PrefabData.EffectList, UIEffectList): a sprite and a clip of half a second that plays once.</summary>
    static List<GameObject> EffectPrefabs(string prefix, int count) => Enumerable.Range(0, count).Select(i =>
    {
        var go = Prefab(prefix + i);
        Add<tk2dSprite>(go);
        var an = Add<tk2dSpriteAnimator>(go);
        an.Library = Library(new[] { prefix + i });
        Add<Effect>(go);
        return go;
    }).ToList();

    /// <summary>PrefabData with the dogs and effects; scenes add their own lists.</summary>
    static PrefabData NewPrefabData(GameObject go)
    {
        var pd = Add<PrefabData>(go);
        pd.DogList = DogPrefabs();
        pd.EffectList = EffectPrefabs("Effect", EffectCount);
        pd.UIEffectList = EffectPrefabs("GemEffect", 1);
        pd.MiniDogList = new List<GameObject>();
        pd.GoodProList = new List<GameObject>();
        pd.BadProjList = new List<GameObject>();
        pd.EnemyGOList = new List<GameObject>();
        return pd;
    }

    /// <summary>The parts every scene root (SceneBase) holds: game data, prefabs, sound manager, gem icon.</summary>
    static T NewSceneRoot<T>(string name) where T : SceneBase
    {
        var go = Obj(name);
        var root = Add<T>(go);
        root.MyGameData = NewGameData(go);
        root.MyPrefabData = NewPrefabData(go);
        root.MySoundManagerObj = NewSoundManager();
        root.GemIcon = Sprite("GemIcon", go, "gem").gameObject;
        return root;
    }
}
