/*
 * Plays or stops one audio source from a serialized list, chosen by its index.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField] private List<AudioSource> _audioSource;

    /// <summary>
    /// An index outside the list throws ArgumentOutOfRangeException.
    /// </summary>
    public void PlayByIndex(int index) => _audioSource[index].Play();
    public void StopByIndex(int index) => _audioSource[index].Stop();
}
