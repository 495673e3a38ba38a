// Stand-in for tk2d's animation data: tk2dSpriteAnimation (a library of clips), tk2dSpriteAnimationClip (frames, fps, wrap mode), tk2dSpriteAnimationFrame.
using System;
using UnityEngine;

/// <summary>One frame of a clip: which sprite it shows.</summary>
[Serializable]
public class tk2dSpriteAnimationFrame
{
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, Once }

    public string name = "";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Loop;
}

/// <summary>A library of clips that animators play by name.</summary>
public class tk2dSpriteAnimation
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    /// <summary>The first clip with that name, or null.</summary>
    public tk2dSpriteAnimationClip GetClipByName(string name) => Array.Find(clips, c => c != null && c.name == name);
}
