using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Contains actions that can be assigned to buttons.
/// </summary>
public class MenuActions : MonoBehaviour
{
    private const float _defaultTimeScale = 1;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    [Tooltip("Cusstom mouse cursor")]
    private Texture2D _cursor;

    private void Start()
    {
        if (_cursor != null)
            Cursor.SetCursor(_cursor, Vector2.zero, CursorMode.Auto);

    }

    /// <summary>
    /// Restarts the game with the first level (the menu).
    /// </summary>
    public void Restart()
    {
        Time.timeScale = _defaultTimeScale;
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Quits the game.
    /// </summary>
    public void QuitGame()
    {
        Time.timeScale = _defaultTimeScale;
        Application.Quit();
    }

    /// <summary>
    /// Pauses the game.
    /// </summary>
    public void Pause()
    {
        Time.timeScale = 0;
    }

    /// <summary>
    /// Continues the game.
    /// </summary>
    public void Resume()
    {
        Time.timeScale = _defaultTimeScale;
    }
    /// <summary>
    /// Allows you to load a level
    /// </summary>
    /// <param name="index"> Buildindex of the level</param>
    public void LoadSceneByIndex(int index)
    {
        SceneManager.LoadScene(index);
    }

    /// <summary>
    /// Inverts the value of the animationbool.
    /// </summary>
    /// <param name="boolName"> Name of the bool to be inverted.</param>
    public void InvertAnimationBool(string boolName)
    {
        _animator.SetBool(boolName, !_animator.GetBool(boolName));
    }

    /// <summary>
    /// Inverts the active state of hte object
    /// </summary>
    /// <param name="gameObject"> the object you want to invert the active state of</param>
    public void InvertActive(GameObject gameObject)
    {
        gameObject.SetActive(!gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Set an animator bool to false.
    /// </summary>
    /// <param name="name"> Name of the bool to set to false.</param>
    public void SetBoolFalse(string name)
    {
        _animator.SetBool(name, false);
    }

    /// <summary>
    /// Set an animator bool to true.
    /// </summary>
    /// <param name="name"> Name of the bool to set to true.</param>
    public void SetBoolTrue(string name)
    {
        _animator.SetBool(name, true);
    }
}
