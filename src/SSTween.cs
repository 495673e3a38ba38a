/*
 * Plays panel tweens on its own object and adds TweenAlpha, TweenTransform and TweenScale the
 * first time any method runs. Play either bounces the transform from DeltaTrans to OrigTrans
 * (PlayType 1) or pops the scale through a curve (any other PlayType). Down slides to DeltaTrans
 * while fading out over 0.4 seconds and then deactivates the object, and Up cancels that and snaps
 * back.
 */
using UnityEngine;

public class SSTween : MonoBehaviour
{
    /// <summary>
    /// 1 selects UpDown; every other value, including unknown ones, falls through to the FullUpDown
    /// scale pop.
    /// </summary>
    public int PlayType;
    public float Duration;
    public Transform DeltaTrans;
    public Transform OrigTrans;

    const int UpDown = 1;
    const int FullUpDown = 0;
    private TweenAlpha     MyTweenAlpha;
    private TweenTransform MyTweenTrans;
    private TweenScale     MyTweenScale;

    public void Play()
    {
        if( MyTweenAlpha == null )     MyTweenAlpha = gameObject.AddComponent<TweenAlpha>();
        if( MyTweenTrans == null )     MyTweenTrans = gameObject.AddComponent<TweenTransform>();
        if( MyTweenScale == null )     MyTweenScale = gameObject.AddComponent<TweenScale>();

        switch( PlayType ) {
          case UpDown :
            MyTweenTrans.duration   = Duration;
            MyTweenTrans.from       = DeltaTrans;
            MyTweenTrans.to         = OrigTrans;
            MyTweenTrans.method     = UITweener.Method.BounceIn;
            // Clearing the callbacks drops the DownFinished handler that Down attached to this
            // same tween, which would otherwise deactivate the object when the bounce ends.
            MyTweenTrans.onFinished.Clear();
            MyTweenTrans.ResetToBeginning();
            MyTweenTrans.PlayForward();
            break;
          default:
          case FullUpDown :
            MyTweenScale.duration   = Duration;
            MyTweenScale.from       = new Vector3(0,0,1);
            MyTweenScale.to         = new Vector3(1,1,1);
            // The curve runs over the tween's normalized time, so with Duration 0.5 the keys fall
            // at 0.1, 0.35, 0.45 and 0.5 seconds, overshooting to 1.8, dipping to 0.7, then rising
            // to 1.1 before settling at 1.
            MyTweenScale.animationCurve = new AnimationCurve(
                new Keyframe(0f, 1f),
                new Keyframe(0.2f, 1.8f ),
                new Keyframe(0.7f, 0.7f ),
                new Keyframe(0.9f, 1.1f ),
                new Keyframe(1f, 1f)
            );
            MyTweenScale.ResetToBeginning();
            MyTweenScale.PlayForward();
            break;
        }
    }
    public void Up()
    {
        if( MyTweenAlpha == null )     MyTweenAlpha = gameObject.AddComponent<TweenAlpha>();
        if( MyTweenTrans == null )     MyTweenTrans = gameObject.AddComponent<TweenTransform>();
        if( MyTweenScale == null )     MyTweenScale = gameObject.AddComponent<TweenScale>();

        gameObject.SetActive(true);
        // Up stops a running Down slide and snaps the panel to OrigTrans with full alpha. It does
        // not animate, and OrigTrans must be assigned.
        MyTweenTrans.enabled = false;
        transform.position  = OrigTrans.position;
        transform.rotation  = OrigTrans.rotation;
        transform.localScale= OrigTrans.localScale;
        // A from and to of 1 restores full opacity after a Down fade, even if that fade was still
        // running.
        MyTweenAlpha.from       = 1;
        MyTweenAlpha.to         = 1;
        MyTweenAlpha.ResetToBeginning();
        MyTweenAlpha.PlayForward();
    }

    public void Down()
    {
        if( MyTweenAlpha == null )     MyTweenAlpha = gameObject.AddComponent<TweenAlpha>();
        if( MyTweenTrans == null )     MyTweenTrans = gameObject.AddComponent<TweenTransform>();
        if( MyTweenScale == null )     MyTweenScale = gameObject.AddComponent<TweenScale>();

        MyTweenTrans.duration   = 0.4f;
        MyTweenTrans.from       = OrigTrans;
        MyTweenTrans.to         = DeltaTrans;
        MyTweenTrans.method     = UITweener.Method.EaseIn;
        MyTweenTrans.ResetToBeginning();
        MyTweenTrans.PlayForward();
        // The object is deactivated only when the slide ends, and the alpha tween below runs for
        // the same 0.4 seconds.
        MyTweenTrans.SetOnFinished ( DownFinished );

        MyTweenAlpha.duration   = 0.4f;
        MyTweenAlpha.from       = 1;
        MyTweenAlpha.to         = 0;
        MyTweenAlpha.ResetToBeginning();
        MyTweenAlpha.PlayForward();
    }
    void DownFinished()
    {
        gameObject.SetActive(false);
    }

}
