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

    /// <summary>Puts every scene builder in the engine's scene list.</summary>
    public static void Register()
    {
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

    static UILabel Label(string name, GameObject parent, string text = "")
    {
        var l = Add<UILabel>(Obj(name, parent));
        l.text = text;
        return l;
    }

    static UISprite Sprite(string name, GameObject parent, string sprite = "")
    {
        var s = Add<UISprite>(Obj(name, parent));
        s.spriteName = sprite;
        return s;
    }
}
