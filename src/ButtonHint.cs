/*
 * Plays the animator's "Hint" state once, after _hintDelay seconds of counting, unless ButtonUsed
 * runs first.
 */
using UnityEngine;

public class ButtonHint : MonoBehaviour
{
    private float    _hintTimer;
    [SerializeField] private float    _hintDelay;
    private bool     _gaveHint;
    [SerializeField] private Animator _animator;

    private void Update()
    {
        // _gaveHint is never cleared, so the hint plays at most once.
        if (_gaveHint is true) { return; }

        _hintTimer += Time.deltaTime;

        if (_hintTimer >= _hintDelay)
        {
            _hintTimer = 0f;
            _gaveHint = true;
            _animator.Play("Hint");
        }
    }

    public void ButtonUsed() => _gaveHint = true;
}
