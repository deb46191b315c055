/*
 * Invokes the OnPause UnityEvent on each frame where Escape is pressed down.
 */
using UnityEngine;
using UnityEngine.Events;

public class ESCToPause : MonoBehaviour
{
    public UnityEvent OnPause;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) { OnPause.Invoke(); }
    }
}
