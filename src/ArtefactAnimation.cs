/*
 * Forwards calls that mark the end of a transfer or discard animation to whoever subscribed to the
 * matching C# event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class ArtefactAnimation : MonoBehaviour
{
    // animation end event
    public event EventHandler TransferAnimationEnded;
    /// <summary>
    /// With no subscribers, the ?. makes this call do nothing.
    /// </summary>
    public void OnAnimationEnded() => TransferAnimationEnded?.Invoke(this, new EventArgs());

    public event EventHandler DiscardAnimationEnded;
    public void OnDiscardAnimationEnded() => DiscardAnimationEnded?.Invoke(this, new EventArgs());
}
