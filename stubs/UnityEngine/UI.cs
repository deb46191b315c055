// Stand-in for the Unity engine (not Unity's code): events, UI images and buttons, pointer clicks, scene loading and TextMeshPro text.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke() => _listeners.ToList().ForEach(listener => listener());

        // for a clone: listeners that are methods of cloned objects call the clones' methods
        internal UnityEvent Remap(Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            var copy = new UnityEvent();
            foreach (UnityAction listener in _listeners)
            {
                copy._listeners.Add(listener.Target is UnityEngine.Object target && map.TryGetValue(target, out UnityEngine.Object clone)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), clone, listener.Method)
                    : listener);
            }
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
        // a click goes through where the image's alpha is below it (blank art: the colour's alpha)
        public float alphaHitTestMinimumThreshold;

        internal override string Describe() =>
            $"image={sprite?.name ?? "none"}"
            + (color.r == 1 && color.g == 1 && color.b == 1 && color.a == 1 ? "" : $" color=({Engine.F(color.r)},{Engine.F(color.g)},{Engine.F(color.b)},{Engine.F(color.a)})")
            + (fillAmount == 1 ? "" : $" fill={Engine.F(fillAmount)}")
            + (alphaHitTestMinimumThreshold == 0 ? "" : $" hit-alpha>={alphaHitTestMinimumThreshold}");
    }

    public class Button : Component, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();

        internal override string Describe() => "button";
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // replaces the scene at the end of the frame
        public static void LoadScene(int sceneBuildIndex) => Engine.PendingScene = sceneBuildIndex;
    }
}

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text;

        internal override string Describe() => $"text=\"{text}\"";
    }
}
