/*
 * Base behaviour for menu list items that moves the item between two local positions. Animate
 * records the endpoints, an optional start delay and an easing curve, and places the item at the
 * start. Update first counts down the delay, then interpolates x and y each frame and snaps to the
 * end when the duration runs out. UpdateValue is an empty hook for subclasses to refresh their
 * display.
 */
using UnityEngine;

public class BelviriaInGameItem : MonoBehaviour
{
    /// <summary>
    /// Duration of the move and the time spent in it so far.
    /// </summary>
    protected float animationDelay;
    protected float animationElapsed;
    /// <summary>
    /// Wait before the move starts, and the time waited so far.
    /// </summary>
    protected float animationBeforeDelay = 0;
    protected float animationBeforeElapsed = 0;
    /// <summary>
    /// IsAnimating covers the whole run; startAnimating marks the move phase after any wait.
    /// </summary>
    protected bool IsAnimating = false;
    protected bool startAnimating = false;

    private AnimationCurve curve;
    private Vector3 startPos = Vector3.zero;
    private Vector3 endPos = Vector3.zero;
    /// <summary>
    /// Reused each frame; only x and y are written, so its z stays zero.
    /// </summary>
    private Vector3 updatePos = Vector3.zero;

    private void Update()
    {
        if (IsAnimating)
        {
            if (startAnimating)
            {
                if (animationElapsed < animationDelay)
                {
                    animationElapsed += Time.deltaTime;
                    // Progress is elapsed over duration, eased through the curve when one is
                    // given: for a linear 0.5 s move from x = 300 to x = 0, at 0.25 s the item is
                    // at x = 150.
                    float percentage = curve != null ? curve.Evaluate(animationElapsed / animationDelay) : animationElapsed / animationDelay;
                    updatePos.x = startPos.x + (endPos.x - startPos.x) * percentage;
                    updatePos.y = startPos.y + (endPos.y - startPos.y) * percentage;
                    transform.localPosition = updatePos;

                    // The last frame can overshoot the duration, so the position is forced to
                    // endPos.
                    if (animationElapsed >= animationDelay)
                    {
                        transform.localPosition = endPos;
                        IsAnimating = false;
                    }
                }
            }
            else
            {
                // Wait phase: the move begins on the frame the accumulated wait reaches
                // beforeDelay.
                if (animationBeforeDelay > 0 && !startAnimating && animationBeforeElapsed < animationBeforeDelay)
                {
                    animationBeforeElapsed += Time.deltaTime;
                    if (animationBeforeElapsed >= animationBeforeDelay)
                    {
                        startAnimating = true;
                    }
                }
            }
        }
    }

    public void Animate(float animationDelay, Vector3 startPos, Vector3 endPos, float beforeDelay = 0, AnimationCurve _curve = null)
    {
        curve = _curve;
        animationElapsed = 0;
        animationBeforeElapsed = 0;
        this.startPos = startPos;
        this.endPos = endPos;
        IsAnimating = true;

        // A zero or negative beforeDelay skips the wait phase.
        if (beforeDelay > 0)
        {
            startAnimating = false;
        }
        else
        {
            startAnimating = true;
        }

        // The item jumps to startPos at once, so it sits there during any wait.
        transform.localPosition = startPos;
        this.animationBeforeDelay = beforeDelay;
        this.animationDelay = animationDelay;
    }

    public virtual void UpdateValue()
    {

    }
}
