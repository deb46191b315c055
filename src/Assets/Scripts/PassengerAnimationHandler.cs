/*
 * Adds two animation events to the last clip of the attached Animator's controller when Start
 * runs. At time zero, DestoryStragler marks the passenger as leaving; at the clip's end,
 * Deactivate destroys the parent object. Events are bound by method name, so the private methods
 * must keep those exact spellings.
 */
using UnityEngine;

/// <summary>
/// Handles the animations for the passengers, mainly has the function to destroy the parent gameObject when the last animation ends.
/// </summary>
public class PassengerAnimationHandler : MonoBehaviour
{
    private Animator _animator;
    private bool _isLeaving;

    private void Start()
    {
        _animator = GetComponent<Animator>();
        AddEvents();
        // Only pixels with alpha at or above 0.001 receive clicks, so fully transparent areas are
        // ignored.
        GetComponent<UnityEngine.UI.Image>().alphaHitTestMinimumThreshold = 0.001f;
    }

    public void SetAnimationTrigger(string trigger)
    {
        _animator.SetTrigger(trigger);
    }

    private void AddEvents()
    {
        // The clip is chosen by its position as the last entry in the controller's clip array.
        AnimationClip lastClip = _animator.runtimeAnimatorController.animationClips[_animator.runtimeAnimatorController.animationClips.Length - 1];
        AnimationEvent eventEnd = new AnimationEvent
        {
            time = lastClip.length,
            functionName = "Deactivate",
            stringParameter = lastClip.name
        };
        lastClip.AddEvent(eventEnd);

        AnimationEvent eventDestory = new AnimationEvent
        {
            time = 0,
            functionName = "DestoryStragler",
            stringParameter = lastClip.name
        };
        lastClip.AddEvent(eventDestory);
    }

    private void DestoryStragler()
    {
        _isLeaving = true;
    }

    private void Deactivate()
    {
        Destroy(transform.parent.gameObject);
    }

    /// <summary>
    /// If the object is disabled once the last clip has started, the parent is destroyed at once
    /// instead of waiting for the end event.
    /// </summary>
    private void OnDisable()
    {
        if (_isLeaving)
            Deactivate();
    }
}
