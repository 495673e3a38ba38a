// Stand-in for tk2d's tk2dSpriteAnimator: plays a library's clips on the sprite of its object, frame by frame at the clip's fps, and reports the end of a Once clip.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;
    public int DefaultClipId;
    public bool playAutomatically;

    /// <summary>Called when a Once clip reaches its end.</summary>
    [NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    [NonSerialized] tk2dSpriteAnimationClip currentClip;
    [NonSerialized] bool playing;
    [NonSerialized] float clipTime;   // in frames
    [NonSerialized] int shownFrame = -1;

    public tk2dSpriteAnimationClip DefaultClip =>
        Library != null && DefaultClipId >= 0 && DefaultClipId < Library.clips.Length ? Library.clips[DefaultClipId] : null;
    public tk2dSpriteAnimationClip CurrentClip => currentClip;

    void Start()
    {
        if (playAutomatically) Play(DefaultClip);
    }

    /// <summary>Plays the current clip again, or the default clip when none has played.</summary>
    public void Play() => Play(currentClip ?? DefaultClip);

    public void Play(string name)
    {
        tk2dSpriteAnimationClip clip = Library != null ? Library.GetClipByName(name) : null;
        if (clip == null) { Debug.LogWarning("tk2dSpriteAnimator: no clip named " + name + " on " + this.name); return; }
        Play(clip);
    }

    /// <summary>Starts the clip from its first frame, which is shown at once.</summary>
    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip == null) return;
        currentClip = clip;
        playing = true;
        clipTime = 0f;
        shownFrame = -1;
        ShowFrame(0);
    }

    /// <summary>Stops on the frame shown; the clip stays current.</summary>
    public void Stop() { playing = false; }

    void Update()
    {
        if (!playing || currentClip == null) return;
        tk2dSpriteAnimationClip clip = currentClip;
        int count = Math.Max(1, clip.frames.Length);
        clipTime += Time.deltaTime * clip.fps;
        int frame = (int)clipTime;
        if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
        {
            ShowFrame(frame % count);
            return;
        }
        if (frame < count) { ShowFrame(frame); return; }
        ShowFrame(count - 1);
        playing = false;
        if (AnimationCompleted != null) AnimationCompleted(this, clip);
    }

    void ShowFrame(int i)
    {
        if (i == shownFrame) return;
        shownFrame = i;
        if (i >= currentClip.frames.Length || currentClip.frames[i] == null) return;
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (sprite != null) sprite.SetSprite(currentClip.frames[i].spriteCollection, currentClip.frames[i].spriteId);
    }
}
