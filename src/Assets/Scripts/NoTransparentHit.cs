using UnityEngine;

/// <summary>
/// Removes the transparency hit, if there is still problems subtract the previous setting with 0.001 such as done in PassengerAnimationHandler.cs 
/// </summary>
public class NoTransparentHit : MonoBehaviour
{
    void Start()
    {
        GetComponent<UnityEngine.UI.Image>().alphaHitTestMinimumThreshold = 0.5f;
    }
}
