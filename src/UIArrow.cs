/*
 * Plays an arrow's position and alpha tweens forward to show it and in reverse to hide it. Hiding
 * sets a finish callback that deactivates the object; showing clears that callback first, so a
 * hide still fading out cannot switch off a reshown arrow.
 */
using UnityEngine;

public class UIArrow : MonoBehaviour
{
    TweenPosition tp;
    TweenAlpha ta;

    void InitTween()
    {
        if (tp == null)
            tp = GetComponent<TweenPosition>();
        if (ta == null)
            ta = GetComponent<TweenAlpha>();
    }

    public void SetPos(Vector3 NewFrom, Vector3 NewTo)
    {
        InitTween();
        tp.from = NewFrom;
        tp.to = NewTo;
    }

    public void ShowArrow()
    {
        if (gameObject.activeInHierarchy == false)
            gameObject.SetActive(true);

        InitTween();

        ta.onFinished.Clear();

        tp.PlayForward();
        ta.PlayForward();
    }
    public void HideArrow()
    {
        InitTween();

        tp.PlayReverse();
        ta.PlayReverse();

        ta.SetOnFinished(CloseArrow);
    }
    void CloseArrow()
    {
        InitTween();
        if (gameObject.activeInHierarchy == true)
            gameObject.SetActive(false);

        ta.onFinished.Clear();
    }
}
