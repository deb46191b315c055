// The start, doing the host's part: it registers the two scenes that Unity would load from its scene files
// (0 the menu, 1 the game), loads the menu and hands standard input to the stand-in's command loop.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Run(Console.In);
    }
}

// what the Inspector does: objects made and placed, serialized fields set, events wired
static class Inspector
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static T Set<T>(this T component, string field, object value) where T : Component
    {
        component.GetType().GetField(field, Fields).SetValue(component, value);
        return component;
    }

    public static UnityEvent Event(this Component component, string field) => (UnityEvent)component.GetType().GetField(field, Fields).GetValue(component);

    public static GameObject Make(string name, GameObject parent)
    {
        var go = new GameObject(name);
        if (parent != null) { go.transform.parent = parent.transform; }
        return go;
    }

    // art is a blank placeholder: the sprite only has the object's name
    public static Image Picture(string name, GameObject parent)
    {
        Image image = Make(name, parent).AddComponent<Image>();
        image.sprite = new Sprite { name = name };
        return image;
    }

    public static Button Button(string name, GameObject parent, params UnityAction[] onClick)
    {
        Button button = Picture(name, parent).gameObject.AddComponent<Button>();
        Array.ForEach(onClick, button.onClick.AddListener);
        return button;
    }

    public static Animator Animate(GameObject go, params AnimationClip[] clips)
    {
        Animator animator = go.AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clips };
        return animator;
    }

    // a clip asset, with the event its end calls, if any
    public static AnimationClip Clip(string name, float length, string endEvent = null)
    {
        var clip = new AnimationClip { name = name, length = length };
        if (endEvent != null) { clip.AddEvent(new AnimationEvent { time = length, functionName = endEvent }); }
        return clip;
    }
}
