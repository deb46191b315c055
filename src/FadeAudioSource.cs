/*
 * Each time the component is enabled, waits _secondsToWait seconds, then fades the source's volume
 * linearly from its current level to _targetVolume over _fadeDuration seconds.
 */
using UnityEngine;

public class FadeAudioSource : MonoBehaviour
{
    [SerializeField] private AudioSource _source;
    [SerializeField] private float       _fadeDuration;
    [SerializeField] private float       _targetVolume;
    [SerializeField] private float       _secondsToWait;

    private void OnEnable() => StartCoroutine(WaitForSeconds());

    private System.Collections.IEnumerator WaitForSeconds()
    {
        yield return new WaitForSeconds(_secondsToWait);
        StartCoroutine(StartFade());
    }

    private System.Collections.IEnumerator StartFade()
    {
        float currentTime = 0;
        // The fade lerps from this fixed start value rather than the changing live volume, which
        // keeps it linear.
        float start = _source.volume;

        while (currentTime < _fadeDuration)
        {
            currentTime += Time.deltaTime;
            // Mathf.Lerp clamps t to 1, so the last frame's overshoot still ends exactly on the
            // target; for example, with duration 2 and time 2.01, t is 1.
            _source.volume = Mathf.Lerp(start, _targetVolume, currentTime / _fadeDuration);
            yield return null;
        }
    }
}
