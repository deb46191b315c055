/*
 * Runs one timed round. Update counts the clock down, fires warning events at fixed thresholds,
 * refreshes the score text and periodically spawns a bandit. Each passenger is instantiated with a
 * random artefact, and a destination click scores the artefact's culture and the passenger's
 * culture against the destination index before replacing the passenger. Artefacts move between the
 * passenger and Inventory through Animator triggers, and end-of-animation callbacks finish each
 * transfer. The _artefactMoving and _artefactDeleting flags block overlapping actions, and pausing
 * freezes the timer and clears them.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Each record becomes one Artefact in CreateArtefacts, in list order.
/// </summary>
[System.Serializable]
public class ArtefactRecord
{
    [Tooltip("Images of the artefact that will be created")]
    public Sprite ArtefactSprite;
    [Tooltip("Culture that the artefact belongs to")]
    public Cultures Culture;
}

public class GameLoop : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Cusstom mouse cursor")] private Texture2D      _cursor;
    [Header("Passengers")]
    [SerializeField]
    [Tooltip("Prefabs of the possible passengers")] private List<GameObject>   _possiblePassengers;
    /// <summary>
    /// Null until Start's first NextPassenger call, and replaced on every destination click.
    /// </summary>
    private        Passenger          _currentPassenger;
    /// <summary>
    /// Holds an index into whichever filtered list was last used, not into _possiblePassengers, so
    /// consecutive picks from different subsets compare positions in different lists.
    /// </summary>
    private        int                _previousPassengerIndex;
    [SerializeField]
    [Tooltip("Map marker that shows the current passenger")] private Image            _headMarker;
    [SerializeField]
    [Tooltip("The parent transform where passengers are instantiated")] private RectTransform    _passengerParent;
    [SerializeField]
    [Tooltip("The methods that will be called when a passenger is clicked")] private UnityEvent       _passengerClicked;
    [Header("Artefects")]
    [SerializeField]
    [Tooltip("Images of the artefacts that will be created and their culture")] private List<ArtefactRecord> _artefactsToMake;
    /// <summary>
    /// Filled once in Start; passengers and the inventory hold references to these same Artefact
    /// instances.
    /// </summary>
    private       List<Artefact>      _possibleArtefacts = new List<Artefact>();
    private       int                 _previousArtefactIndex;
    [SerializeField]
    [Tooltip("The image that shows the current passenger's artefact")] private Image          _artifactImage;
    private       Animator            _artifactImageAnimator;
    [SerializeField]
    [Tooltip("Map marker that shows the current passenger's artefact")] private Image          _artifactMarker;
    [SerializeField]
    [Tooltip("The sprite for an empty artefact slot")] private Sprite         _emptySlot;
    [Header("El Bandido")]
    [SerializeField]
    [Tooltip("The possible incarnations of El Bandido")] private List<ElBandidoBase> _bandidos;
    [SerializeField]
    [Tooltip("The parent objects for of El Bandido, match them with the Bandidos list")] private List<Transform>    _bandidosParents;
    [SerializeField]
    [Tooltip("The hand of the bandid")] private Animator       _bandidHand;
    /// <summary>
    /// While true, the countdown to the next bandit is frozen.
    /// </summary>
    private       bool                _elBandidoActive;
    /// <summary>
    /// Seconds until the next bandit, redrawn from 30 to 60 each time one activates.
    /// </summary>
    private       float               _timeToNextActivation;
    /// <summary>
    /// Starts at 0, so a first roll of 0 spawns the bandit at index 1 instead.
    /// </summary>
    private       int                 _previousBandido;
    [Header("Inventory")]
    [SerializeField]
    [Tooltip("The inventory in the scene")] private Inventory        _inventory;
    [Header("Score")]
    private       int                 _passengerScore;
    [SerializeField]
    [Tooltip("The textfield to display the passenger score")] private TMP_Text         _passengerScoreDisplay;
    [SerializeField]
    [Tooltip("The image where the passenger score is displayed")] private Animator       _passengerScoreAnimator;
    private       int                 _artefactScore;
    [SerializeField]
    [Tooltip("The textfield to display the artefact score")] private TMP_Text         _artefactScoreDisplay;
    [SerializeField]
    [Tooltip("The image where the artefact score is displayed")] private Animator       _artefactScoreAnimator;
    [Header("Timer")]
    [SerializeField]
    [Tooltip("The amount of time the player gets at the start of a game in seconds")] private float            _gameTime;
    /// <summary>
    /// Fixed copy of the starting time, used as the denominator for the clock's rotation and fill.
    /// </summary>
    private       float            _maxGameTime;
    [SerializeField]
    [Tooltip("The hand of the clock displaying the time left")] private RectTransform    _handTransform;
    [SerializeField]
    [Tooltip("The image displaying a red overlay on the clock")] private Image            _clockOverlay;
    [SerializeField]
    [Tooltip("This event is called when the timer ends")] private UnityEvent        _onTimesUp;
    [Header("Audio")]
    [SerializeField] private UnityEvent        _timeTwentySecLeft;
    [SerializeField] private UnityEvent        _timeTenSecLeft;
    [SerializeField] private UnityEvent        _timeFiveSecLeft;
    [SerializeField] private UnityEvent        _giftArtefact;
    [SerializeField] private UnityEvent        _takeArtefact;
    [SerializeField] private UnityEvent        _bandidoEnd;
    [SerializeField] private UnityEvent        _bandidoCaught;
    [SerializeField] private UnityEvent        _bandidoCrime;
    [SerializeField] private UnityEvent        _BandidoSneak;
    /// <summary>
    /// Steps from 0 to 3 as each warning fires, so each warning fires once per round and only in
    /// order.
    /// </summary>
    private int                                _clockAudioCount;
    private bool                               _paused;
    private bool                               _artefactMoving;
    private bool                               _artefactDeleting;

    /// <summary>
    /// Write-only. Setting false raises _bandidoEnd, but ActivateElBandido writes the field
    /// directly, so activating a bandit raises no end event.
    /// </summary>
    public bool ElBandidoActive
    {
        set
        {
            _elBandidoActive = value;
            if (_elBandidoActive is false)
            {
                _bandidoEnd.Invoke();
            }
        }
    }

    public Inventory Inventory { get => _inventory; }

    public UnityEvent BandidoCaught { get => _bandidoCaught; }

    private void Start()
    {
        Cursor.SetCursor(_cursor, Vector2.zero, CursorMode.Auto);
        // These callbacks complete the transfer or discard started by TakeAndStore or
        // TakeAndDiscard, so they must be attached before any trigger can be set.
        _artifactImage.GetComponent<ArtefactAnimation>().TransferAnimationEnded += (object s, System.EventArgs e) => TransferToInventory();
        _artifactImage.GetComponent<ArtefactAnimation>().DiscardAnimationEnded += (object s, System.EventArgs e) => DiscardArtefact();
        // Fetched before NextPassenger below, which plays ArtefactAppear on it.
        _artifactImageAnimator = _artifactImage.GetComponent<Animator>();
        _maxGameTime = _gameTime;
        // The artefact list must be filled before the first passenger draws from it.
        CreateArtefacts();
        SetNextElBandidoTime();
        _currentPassenger = NextPassenger();
    }

    public bool Paused { set => _paused = value; }

    private void Update()
    {
        // While paused, nothing advances: the timer, score text and bandit countdown all stop.
        // Clearing the flags every paused frame means an action interrupted by a pause no longer
        // blocks new actions after resuming.
        if (_paused is true)
        {
            // reset animation triggers
            _artefactMoving = false;
            _artefactDeleting = false;
            return;
        }

        // advance timer according to time passed and display it
        _gameTime -= Time.deltaTime;
        // Clamped at zero, so the clock never turns past a full circle. TimesUp then sets _paused,
        // so the next Update returns early.
        _gameTime = Mathf.Max(0f, _gameTime);

        // Example: with 120 seconds total and 30 left, the angle is (1 - 0.25) * -360 = -270
        // degrees and the overlay fill is 0.75.
        float angle = (1 - _gameTime / _maxGameTime) * -360f;
        _handTransform.rotation = Quaternion.Euler(0f, 0f, angle);
        _clockOverlay.fillAmount = 1 - _gameTime / _maxGameTime;

        // if the time is up call time's up
        if (_gameTime <= 0f)
        {
            TimesUp();
        }

        // The warnings fire at 60, 30 and 10 seconds remaining. A large drop such as DecreaseTimer
        // can pass several thresholds, and then they fire in order within the same frame.
        if (_clockAudioCount == 0 && _gameTime <= 60f)
        {
            _timeTwentySecLeft.Invoke();
            _clockAudioCount++;
        }
        if (_clockAudioCount == 1 && _gameTime <= 30f)
        {
            _timeTenSecLeft.Invoke();
            _clockAudioCount++;
        }
        if (_clockAudioCount == 2 && _gameTime <= 10f)
        {
            _timeFiveSecLeft.Invoke();
            _clockAudioCount++;
        }

        // display scores
        _passengerScoreDisplay.text = _passengerScore.ToString("00000");
        _artefactScoreDisplay.text = _artefactScore.ToString("00000");

        // check for bandid time
        ActivateElBandido();
    }

    private void TimesUp()
    {
        _onTimesUp.Invoke();
        _paused = true;
    }

    private void CreateArtefacts()
    {
        // create the artefact class for each artefact sprite and culture
        foreach (ArtefactRecord record in _artefactsToMake)
        {
            _possibleArtefacts.Add(new Artefact(record.ArtefactSprite, record.Culture));
        }
    }

    /// <summary>
    /// Sends the old passenger away, spawns a new one with a random artefact, and shows that
    /// artefact on both the slot image and the map marker. Their colours are reset to white because
    /// a previous take or discard left them clear.
    /// </summary>
    private Passenger NextPassenger()
    {
        // send the current passenger away
        if (_currentPassenger != null)
        {
            _currentPassenger.SendAway();
        }

        Passenger newPassenger = GetRandomPassenger();

        // set the passenger's artefact and display it
        newPassenger.Artefact = GetRandomArtefact();
        _artifactImage.color = Color.white;
        _artifactImage.sprite = newPassenger.Artefact.Image;
        _artifactMarker.color = Color.white;
        _artifactMarker.sprite = newPassenger.Artefact.Image;
        _headMarker.sprite = newPassenger.Head;

        _artifactImageAnimator.Play("ArtefactAppear");

        // A handler is added to each new passenger, and nothing here removes the handler from the
        // one sent away.
        newPassenger.PassengerClicked += (object s, System.EventArgs e) => PassengerClicked();

        return newPassenger;
    }

    private Passenger GetRandomPassenger()
    {
        GameObject passenger;

        // About 80% of picks come from passengers who are neither Cowboy nor Settlers, and about
        // 20% from those who are. Each subset needs at least one prefab, because
        // PassengerSelection indexes into it.
        if (Random.value > 0.2f)
        {
            List<GameObject> passengers = _possiblePassengers.Where(g => g.GetComponent<Passenger>().Culture != Cultures.Cowboy &&
                                                                         g.GetComponent<Passenger>().Culture != Cultures.Settlers).ToList();

            passenger = PassengerSelection(passengers);
        }
        else
        {
            List<GameObject> passengers = _possiblePassengers.Where(g => g.GetComponent<Passenger>().Culture == Cultures.Cowboy ||
                                                                         g.GetComponent<Passenger>().Culture == Cultures.Settlers).ToList();

            passenger = PassengerSelection(passengers);
        }

        // The prefab is parented under _passengerParent and must carry a Passenger component.
        return Instantiate(passenger, _passengerParent).GetComponent<Passenger>();
    }

    private GameObject PassengerSelection(List<GameObject> passengers)
    {
        // get random passenger but don't generate the same one twice in a row
        float time = 0f;
        int passengerIndex;
        do
        {
            time += Time.deltaTime;
            passengerIndex = Random.Range(0, passengers.Count);
        }
        while (passengerIndex == _previousPassengerIndex && time < 1f);
        _previousPassengerIndex = passengerIndex;
        return passengers[passengerIndex];
    }

    private Artefact GetRandomArtefact()
    {
        // choose index of a possible artefact but don't generate the same one twice in a row
        float time = 0f;
        int artefactIndex;
        do
        {
            time += Time.deltaTime;
            artefactIndex = Random.Range(0, _possibleArtefacts.Count);
        }
        while (artefactIndex == _previousArtefactIndex && time < 1f);
        _previousArtefactIndex = artefactIndex;
        return _possibleArtefacts[artefactIndex];
    }

    /// <summary>
    /// index is compared with the integer value of Cultures, so destination buttons must pass
    /// values that match that enum. The two scores are judged separately. A matching artefact adds
    /// an artefact point, a wrong one removes one but never goes below zero, and no artefact leaves
    /// that score alone. A wrong passenger destination costs no passenger point.
    /// </summary>
    public void DestinationClicked(int index)
    {
        // if the passenger is wearing an artefact, check that it's correct
        if (_currentPassenger.Artefact != null)
        {
            if ((int)_currentPassenger.Artefact.Culture == index)
            {
                _artefactScore++;
                _artefactScoreAnimator.SetTrigger("Correct");
            }
            else
            {
                _artefactScore = Mathf.Max(0, _artefactScore - 1);
                _artefactScoreAnimator.SetTrigger("Wrong");
            }
        }

        // check if the destination matches the passenger's culture
        if ((int)_currentPassenger.Culture == index)
        {
            _passengerScore++;
            _passengerScoreAnimator.SetTrigger("Correct");
            _currentPassenger.PlayHappy.Invoke();
        }
        else
        {
            _passengerScoreAnimator.SetTrigger("Wrong");
            _currentPassenger.PlaySad.Invoke();
        }

        // Moves on to a new passenger whether or not either match was correct.
        _currentPassenger = NextPassenger();
    }

    public void PassengerClicked()
    {
        _passengerClicked.Invoke();
    }

    /// <summary>
    /// On expiry it marks a bandit active, raises the sneak event, schedules the spawn one second
    /// later and draws the next interval at once. That interval only starts ticking after the
    /// bandit ends.
    /// </summary>
    private void ActivateElBandido()
    {
        // check if el bandido is not active and enough time has passed
        if (_elBandidoActive is false)
        {
            _timeToNextActivation -= Time.deltaTime;

            if (_timeToNextActivation <= 0f)
            {
                _elBandidoActive = true;
                _BandidoSneak.Invoke();
                StartCoroutine(WaitForBandid());
                SetNextElBandidoTime();
            }
        }
    }

    private System.Collections.IEnumerator WaitForBandid()
    {
        // WaitForSeconds follows Unity's scaled time, not _paused, so the spawn still happens if
        // the game is paused during this second.
        yield return new WaitForSeconds(1f);
        GetRandomBandid();
    }

    /// <summary>
    /// Rolls an index from 0 to 2. If the roll equals the previous bandit it takes the next one
    /// cyclically (0 to 1, 1 to 2, 2 to 0), so the same bandit never appears twice in a row.
    /// Example: previous 1 and a roll of 1 spawns index 2.
    /// </summary>
    private void GetRandomBandid()
    {
        ElBandidoBase bandido = null;

        // Choose a random bandido from the list
        int index = Random.Range(0, _bandidos.Count);

        switch (index)
        {
            case 0:
                if (_previousBandido != 0)
                {
                    bandido = Instantiate(_bandidos[0], _bandidosParents[0]);
                    _previousBandido = 0;
                }
                else
                {
                    bandido = Instantiate(_bandidos[1], _bandidosParents[1]);
                    _previousBandido = 1;
                }
                break;
            case 1:
                if (_previousBandido != 1)
                {
                    bandido = Instantiate(_bandidos[1], _bandidosParents[1]);
                    _previousBandido = 1;
                }
                else
                {
                    bandido = Instantiate(_bandidos[2], _bandidosParents[2]);
                    _previousBandido = 2;
                }
                break;
            case 2:
                if (_previousBandido != 2)
                {
                    bandido = Instantiate(_bandidos[2], _bandidosParents[2]);
                    _previousBandido = 2;
                }
                else
                {
                    bandido = Instantiate(_bandidos[0], _bandidosParents[0]);
                    _previousBandido = 0;
                }
                break;
        }

        // assign the rest of references to El Bandido object
        if (bandido != null)
        {
            // Assigned in the same frame as Instantiate, before any click can reach OnCaught,
            // which uses GameLoop.
            bandido.GameLoop = this;
            bandido.Hand = _bandidHand;
        }
    }

    /// <summary>
    /// Float bounds, so any real value from 30 to 60 seconds can be drawn.
    /// </summary>
    public void SetNextElBandidoTime() => _timeToNextActivation = Random.Range(30f, 60f);

    public void PlayCrimeSound() => _bandidoCrime.Invoke();

    /// <summary>
    /// Lowers the artefact score, clamped at zero; for example, 2 minus 5 gives 0.
    /// </summary>
    public void DecreaseScore(int amount) => _artefactScore = Mathf.Max(0, _artefactScore - amount);

    /// <summary>
    /// Raises the passenger score, not the artefact score; this is how a caught bandit is rewarded.
    /// </summary>
    public void IncreaseScore(int amount) => _passengerScore += amount;

    /// <summary>
    /// The clock and the warnings react to the new value on the next Update.
    /// </summary>
    public void DecreaseTimer(int amount) => _gameTime = Mathf.Max(0, _gameTime - amount);

    /// <summary>
    /// Lets code outside this class release the lock that Discard sets.
    /// </summary>
    public bool ArtefactDeleting { set => _artefactDeleting = value; }

    /// <summary>
    /// Only starts the fly-to-inventory animation; TransferToInventory moves the artefact when the
    /// animation's end callback fires. Checking IsFull here means AddArtefact should then find a
    /// free slot.
    /// </summary>
    public void TakeAndStore()
    {
        if (_artefactMoving is true || _artefactDeleting is true) { return; }

        if (_currentPassenger.Artefact == null) { return; }

        if (Inventory.IsFull is true) { return; }

        _takeArtefact.Invoke();
        _artefactMoving = true;
        _artifactImageAnimator.SetTrigger("ToInv");
    }

    private void TransferToInventory()
    {
        // grab artefact from character and send it to inventory
        _currentPassenger.TakeArtefact(out Artefact artefact);
        _artifactImage.sprite = _emptySlot;
        _artifactImage.color = Color.clear;
        _artifactMarker.sprite = _emptySlot;
        _artifactMarker.color = Color.clear;
        _inventory.AddArtefact(artefact);
        // Cleared last, so the other actions are re-enabled only after the transfer is complete.
        _artefactMoving = false;
    }

    /// <summary>
    /// Like TakeAndStore but without an inventory check, since the artefact is dropped.
    /// DiscardArtefact finishes the job when the Delete animation ends.
    /// </summary>
    public void TakeAndDiscard()
    {
        if (_artefactMoving is true || _artefactDeleting is true) { return; }

        if (_currentPassenger.Artefact == null) { return; }

        _takeArtefact.Invoke();
        _artefactDeleting = true;
        _artifactImageAnimator.SetTrigger("Delete");
    }

    private void DiscardArtefact()
    {
        // grab artefact from character and discard it
        _currentPassenger.TakeArtefact(out _);
        _artifactImage.sprite = _emptySlot;
        _artifactImage.color = Color.clear;
        _artifactMarker.sprite = _emptySlot;
        _artifactMarker.color = Color.clear;
        _artefactDeleting = false;
    }

    /// <summary>
    /// Only an empty-handed passenger can receive. Taking from the inventory empties that slot
    /// first, so a null result from an empty or out-of-range slot returns without touching the
    /// passenger.
    /// </summary>
    public void Give(int index)
    {
        if (_artefactMoving is true || _artefactDeleting is true) { return; }

        if (_currentPassenger.Artefact != null) { return; }

        // grab selected artefact from the inventory and send it to the passenger
        Artefact artefact = _inventory.TakeArtefact(index);

        if (artefact == null) { return; }

        _currentPassenger.GiveArtefact(artefact);
        _giftArtefact.Invoke();
        // Replays the appear animation and restores the white colour that an earlier take set to
        // clear.
        _artifactImageAnimator.Play("ArtefactAppear");
        _artifactImage.sprite = _currentPassenger.Artefact.Image;
        _artifactImage.color = Color.white;
        _artifactMarker.sprite = _currentPassenger.Artefact.Image;
        _artifactMarker.color = Color.white;
    }

    /// <summary>
    /// Starts the slot's delete animation, and Inventory removes the artefact once that clip's
    /// length has elapsed. _artefactDeleting is cleared by the ArtefactDeleting setter,
    /// DiscardArtefact, or a pause.
    /// </summary>
    public void Discard(int index)
    {
        if (_artefactMoving is true || _artefactDeleting is true) { return; }

        // check if the inventory slot has an object
        if (_inventory.ItemExists(index) is false) { return; }

        _artefactDeleting = true;
        _inventory.PlayDeleteAnimation(index);
    }
}
