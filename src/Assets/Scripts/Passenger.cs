/*
 * Holds a passenger's culture and at most one artefact at a time. CorrectArtefact reports whether
 * the held artefact matches that culture. PassengerClick raises PassengerClicked with this
 * passenger as sender. Start looks up the child PassengerAnimationHandler, so Start must run
 * before SendAway can play the exit trigger on it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public enum Cultures { None, Mayan, Aztecs, Cowboy, Indians, Settlers, Modern }

/// <summary>
/// Used to see what culture a passenger has and which artefact they are carrying
/// </summary>
public class Passenger : MonoBehaviour
{
    public event EventHandler PassengerClicked;

    [SerializeField]
    private Cultures _culture;

    private Artefact _artefact;

    private PassengerAnimationHandler _spriteAnimationHandler;

    private int _passengerId;

    [SerializeField]
    private Sprite _head;

    [SerializeField]
    private UnityEvent _playHappy;

    [SerializeField]
    private UnityEvent _playSad;

    public Cultures Culture { get => _culture; }
    public Artefact Artefact { get => _artefact; set => _artefact = value; }
    /// <summary>
    /// False when no artefact is held; otherwise true only if the artefact's Culture equals this
    /// passenger's culture.
    /// </summary>
    public bool CorrectArtefact { get => _artefact != null && _culture == _artefact.Culture; }

    public int PassengerId { get => _passengerId; set => _passengerId = value; }
    public Sprite Head { get => _head; }
    public UnityEvent PlayHappy { get => _playHappy;}
    public UnityEvent PlaySad { get => _playSad;}

    public void PassengerClick()
    {
        PassengerClicked?.Invoke(this, new EventArgs());
    }

    private void Start()
    {
        _spriteAnimationHandler = GetComponentInChildren<PassengerAnimationHandler>();
    }

    /// <summary>
    /// Hands the held artefact to the caller and empties the slot, so takenArtefact is null when
    /// nothing was held.
    /// </summary>
    public void TakeArtefact(out Artefact takenArtefact)
    {
        takenArtefact = _artefact;
        _artefact = null;
    }

    /// <summary>
    /// While an artefact is held, this returns false and keeps the current one; a null argument
    /// returns true and leaves the slot empty.
    /// </summary>
    public bool GiveArtefact(Artefact newArtefact)
    {
        if (_artefact != null)
        {
            return false;
        }

        _artefact = newArtefact;
        return true;
    }

    public void SendAway()
    {
        _spriteAnimationHandler.SetAnimationTrigger("PassengerExit");
    }
}
