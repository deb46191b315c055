/*
 * Base behaviour for a bandit figure. On Start it adds an animation event at the end of the
 * controller's last listed clip, which calls the subclass's OnAccomplishCrime. Clicking the figure
 * first counts as a catch: it ends the bandit through GameLoop, adds a passenger point, raises
 * BandidoCaught and destroys the object. GameLoop must be assigned before any click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class ElBandidoBase :MonoBehaviour,
                                     IPointerClickHandler
{
    private   GameLoop _gameLoop;
    private   Animator _hand;
    private   Animator _animator;

    public    GameLoop GameLoop { get => _gameLoop; set => _gameLoop = value; }
    public    Animator Hand     { get => _hand; set => _hand = value; }
    public    abstract Crimes Crime { get; }

    private void Start()
    {
        _animator = GetComponent<Animator>();

        AddEvents();
    }

    public void OnPointerClick(PointerEventData eventData) => OnCaught();

    protected abstract void OnAccomplishCrime();

    private void OnCaught()
    {
        GameLoop.ElBandidoActive = false;
        GameLoop.IncreaseScore(1);
        GameLoop.BandidoCaught.Invoke();
        _animator.StopPlayback();
        Destroy(gameObject);
    }

    private void AddEvents()
    {
        AnimationClip clip = _animator.runtimeAnimatorController.animationClips[_animator.runtimeAnimatorController.animationClips.Length - 1];

        var crimeEvent = new AnimationEvent()
        {
            time = clip.length,
            functionName = "OnAccomplishCrime",
            stringParameter = clip.name
        };

        clip.AddEvent(crimeEvent);
    }
}
