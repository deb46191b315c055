/*
 * Keeps exactly one panel from the list visible at a time, stepping forward or back with
 * wrap-around. Enabling resets to the first panel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TUtorial panel logic
/// </summary>
public class Tutorial : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> _panels;

    private int _index;

    /// <summary>
    /// Move through panels
    /// </summary>
    public void Next()
    {
        _panels[_index].SetActive(false);
        _index++;
        // With three panels, Next from index 2 gives 3, which wraps to 0.
        if (_index >= _panels.Count)
        {
            _index = 0;
        }
        _panels[_index].SetActive(true);
    }
    /// <summary>
    /// Move through panels
    /// </summary>
    public void Previous()
    {
        _panels[_index].SetActive(false);
        _index--;
        // Previous from index 0 wraps to the last panel.
        if (_index < 0)
        {
            _index = _panels.Count - 1;
        }
        _panels[_index].SetActive(true);
    }

    private void OnEnable()
    {
        // Every panel is hidden first, so only the first one remains visible.
        _panels.ForEach((panel) => panel.SetActive(false));
        _index = 0;
        _panels[_index].SetActive(true);
        
    }
}
