// The two scenes as Unity would load them from the scene files: GameObjects with the game's own components,
// their serialized fields set and their events wired as in the Inspector; and the prefabs they use.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Inspector;

/// <summary>
/// Builds the two scenes and their prefabs in code. Register makes the shared passenger and bandit
/// prefabs once, then adds Menu and Game as build indexes 0 and 1, in that call order. Menu and
/// Game each run when the engine loads their index. Each makes a fresh canvas hierarchy and uses
/// the Inspector helpers to set private serialized fields by name and to add listeners to buttons
/// and UnityEvents. Game hands the prefab lists to GameLoop and ties GameLoop's and Inventory's
/// events to sounds through the Cues array, whose order is also the order of the AudioManager's
/// sources.
/// </summary>
public static class Scenes
{
    // the audio manager's sources, one a cue, by index
    static readonly string[] Cues = { "Clock60Sound", "Clock30Sound", "Clock10Sound", "GiveSound", "TakeSound", "SneakSound", "CaughtSound", "CrimeSound", "StoreSound", "DiscardSound", "TalkSound" };
    /// <summary>
    /// Every enum value but the first, in declaration order; passengers, map buttons and artefact
    /// records are each made from this one array, so each has one entry per destination culture.
    /// </summary>
    static readonly Cultures[] Destinations = Enum.GetValues<Cultures>().Skip(1).ToArray();
    /// <summary>
    /// Built once by Register and handed to every GameLoop the Game scene creates, so each reload
    /// of the scene gets these same prefab objects.
    /// </summary>
    static List<GameObject> _passengers;
    static List<ElBandidoBase> _bandidos;

    public static void Register()
    {
        // A second call returns here, so Menu and Game are not appended again at indexes 2 and 3.
        if (_passengers != null) { return; }

        // prefabs are assets, made outside the scenes; their clips are shared
        AnimationClip[] passengerClips = { Clip("PassengerArrive", 1), Clip("PassengerExit", 1) };
        _passengers = Destinations.Select(culture => MakePassenger(culture, passengerClips)).ToList();
        _bandidos = new List<ElBandidoBase> { MakeBandido<ElBandidoSteal>("BandidoSteal"), MakeBandido<ElBandidoDynamite>("BandidoDynamite"), MakeBandido<ElBandidoStealInventory>("BandidoInventory") };
        // AddScene appends, so this order gives Menu index 0, which Program loads, and Game index
        // 1, which the Play button loads.
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("Game", Game);
    }

    static GameObject MakePassenger(Cultures culture, AnimationClip[] clips)
    {
        GameObject passenger = Make(culture + "Passenger", null);
        AudioSource happy = Make("HappySound", passenger).AddComponent<AudioSource>();
        AudioSource sad = Make("SadSound", passenger).AddComponent<AudioSource>();
        // Set returns the component so calls can chain; a name that matches no instance field
        // makes GetField return null, and then SetValue throws NullReferenceException.
        Passenger script = passenger.AddComponent<Passenger>().Set("_culture", culture).Set("_head", new Sprite { name = culture + "Head" });
        script.Event("_playHappy").AddListener(happy.Play);
        script.Event("_playSad").AddListener(sad.Play);
        // The click handler sits on the root: a click on the body image, which has no handler,
        // walks up the parents to this Button.
        passenger.AddComponent<Button>().onClick.AddListener(script.PassengerClick);
        GameObject body = Picture(culture + "Body", passenger).gameObject;
        Animate(body, clips);
        body.AddComponent<PassengerAnimationHandler>();
        return passenger;
    }

    // his last clip is his sneaking run
    static ElBandidoBase MakeBandido<T>(string name) where T : ElBandidoBase
    {
        GameObject bandido = Picture(name, null).gameObject;
        Animate(bandido, Clip(name + "Run", 3));
        // Returns the added script rather than the object, because the list given to GameLoop
        // holds ElBandidoBase components.
        return bandido.AddComponent<T>();
    }

    static void Menu()
    {
        GameObject canvas = Make("Canvas", null);
        // the menu's animator: its bools slide the credits and the controls in and out
        MenuActions menu = canvas.AddComponent<MenuActions>().Set("_animator", Animate(canvas, Clip("MenuIdle", 0))).Set("_cursor", new Texture2D { name = "MenuCursor" });

        AudioSource music = Make("Music", canvas).AddComponent<AudioSource>();
        music.volume = 0;
        music.playOnAwake = true;
        // The source starts silent and plays as the scene starts; the fade component is given 2,
        // 0.8 and 1 for its duration, target volume and wait fields.
        music.gameObject.AddComponent<FadeAudioSource>().Set("_source", music).Set("_fadeDuration", 2f).Set("_targetVolume", 0.8f).Set("_secondsToWait", 1f);

        Button play = Button("Play", canvas);
        play.gameObject.AddComponent<NoTransparentHit>();
        ButtonHint hint = play.gameObject.AddComponent<ButtonHint>().Set("_hintDelay", 5f).Set("_animator", Animate(play.gameObject, Clip("PlayIdle", 0), Clip("Hint", 1)));
        // Listeners run in the order they were added, so the hint hears of the use before the game
        // scene is requested.
        play.onClick.AddListener(hint.ButtonUsed);
        play.onClick.AddListener(() => menu.LoadSceneByIndex(1));

        GameObject tutorial = Picture("TutorialPanel", canvas).gameObject;
        // Range(1, 3) yields 1, 2 and 3, so the list holds Tutorial1 to Tutorial3 in that order.
        Tutorial steps = tutorial.AddComponent<Tutorial>().Set("_panels", Enumerable.Range(1, 3).Select(i => Picture("Tutorial" + i, tutorial).gameObject).ToList());
        Button("Next", tutorial, steps.Next);
        Button("Previous", tutorial, steps.Previous);
        Button("CloseTutorial", tutorial, tutorial.InvertActive);
        // Hidden only after its children are made; while it is inactive, neither it nor its
        // buttons can be found or clicked until the Tutorial button flips it.
        tutorial.SetActive(false);
        Button("Tutorial", canvas, () => menu.InvertActive(tutorial));

        // Credits opens and closes through two buttons that set one bool, while Controls flips its
        // bool from a single button.
        Button("Credits", canvas, () => menu.SetBoolTrue("Credits"));
        Button("CloseCredits", canvas, () => menu.SetBoolFalse("Credits"));
        Button("Controls", canvas, () => menu.InvertAnimationBool("Controls"));
        Button("Quit", canvas, menu.QuitGame);
    }

    static void Game()
    {
        GameObject canvas = Make("Canvas", null);
        canvas.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        GameLoop loop = canvas.AddComponent<GameLoop>();
        MenuActions actions = canvas.AddComponent<MenuActions>();

        AudioManager audio = Make("Audio", canvas).AddComponent<AudioManager>();
        // One source per cue, made in Cues order, so a source's index in the AudioManager's list
        // equals its cue's index in Cues.
        audio.Set("_audioSource", Cues.Select(cue => Make(cue, audio.gameObject).AddComponent<AudioSource>()).ToList());
        // Turns a cue name into a listener that plays that index; for example, TalkSound gives
        // index 10, and a name not in Cues gives -1.
        UnityAction Play(string cue) => () => audio.PlayByIndex(Array.IndexOf(Cues, cue));

        // the map: a destination a culture, and the markers of the passenger on screen
        GameObject map = Picture("Map", canvas).gameObject;
        // Each iteration has its own culture variable, so each button passes its own culture's int
        // value to DestinationClicked.
        foreach (Cultures culture in Destinations)
            Button(culture.ToString(), map, () => loop.DestinationClicked((int)culture)).gameObject.AddComponent<NoTransparentHit>();
        Image headMarker = Picture("HeadMarker", map);
        Image artefactMarker = Picture("ArtefactMarker", map);

        GameObject passengers = Make("Passengers", canvas);
        Image artefact = Picture("Artefact", canvas);
        artefact.gameObject.AddComponent<ArtefactAnimation>();
        // The first clip plays when the animator is enabled; ToInv and Delete end with events that
        // the animator sends by name to every component on this object, ArtefactAnimation among
        // them.
        Animate(artefact.gameObject, Clip("ArtefactAppear", 0.3f), Clip("ToInv", 0.5f, "OnAnimationEnded"), Clip("Delete", 0.5f, "OnDiscardAnimationEnded"));
        Button("Store", canvas, loop.TakeAndStore);
        Button("Discard", canvas, loop.TakeAndDiscard);

        GameObject inventoryPanel = Picture("Inventory", canvas).gameObject;
        var slots = new List<Image>();
        for (int i = 0; i < 3; i++)
        {
            // Copied so that each Give and Discard lambda keeps its own slot; capturing i would
            // leave all six reading its final value, 3.
            int slot = i;
            Image image = Picture("Slot" + (slot + 1), inventoryPanel);
            image.sprite = null;
            image.color = Color.clear;
            // The slots have no clip named Delete, so the Delete trigger is mapped to
            // InventoryDisappear.
            Animate(image.gameObject, Clip("InventoryStart", 0), Clip("ArtefactAppear", 0.3f), Clip("InventoryDisappear", 0.5f)).runtimeAnimatorController.triggers["Delete"] = "InventoryDisappear";
            slots.Add(image);
            Button("Give" + (slot + 1), inventoryPanel, () => loop.Give(slot));
            Button("Discard" + (slot + 1), inventoryPanel, () => loop.Discard(slot));
        }
        // Three spaces, matching the three slot images made above.
        Inventory inventory = inventoryPanel.AddComponent<Inventory>().Set("_maxInventorySpace", 3).Set("_inventoryImages", slots);
        inventory.Event("_addToInventory").AddListener(Play("StoreSound"));
        inventory.Event("_discardFromInventory").AddListener(Play("DiscardSound"));
        // Added after the sound listener, so on a discard the sound plays before ArtefactDeleting
        // is cleared.
        inventory.Event("_discardFromInventory").AddListener(() => loop.ArtefactDeleting = false);

        // The text and the animator share one object; the caller gets the text back with
        // GetComponent on the returned animator.
        Animator Score(string name)
        {
            TMP_Text text = Make(name, canvas).AddComponent<TMP_Text>();
            text.text = "00000";
            return Animate(text.gameObject, Clip("ScoreIdle", 0), Clip("Correct", 0.5f), Clip("Wrong", 0.5f));
        }
        Animator passengerScore = Score("PassengerScore");
        Animator artefactScore = Score("ArtefactScore");

        GameObject clock = Picture("Clock", canvas).gameObject;
        Transform hand = Picture("ClockHand", clock).transform;
        Image overlay = Picture("ClockOverlay", clock);
        overlay.color = new Color(1, 0, 0, 0.5f);
        overlay.fillAmount = 0;

        // Three spots, as many as there are bandit prefabs.
        List<Transform> spots = Enumerable.Range(1, 3).Select(i => Make("BandidoSpot" + i, canvas).transform).ToList();
        Animator bandidHand = Animate(Picture("BandidHand", canvas).gameObject, Clip("BandidHandIdle", 0), Clip("BandidHandPoints", 1), Clip("BandidHandTime", 1), Clip("BandidHandInventory", 1));

        GameObject timesUp = Picture("TimesUpPanel", canvas).gameObject;
        Button("Restart", timesUp, actions.Restart);
        Button("Quit", timesUp, actions.QuitGame);
        timesUp.SetActive(false);

        GameObject pause = Picture("PausePanel", canvas).gameObject;
        // A click runs three listeners in order: the menu action, then unpausing the loop, then
        // hiding the panel; the ESC pause below does the opposite three.
        Button("Resume", pause, actions.Resume, () => loop.Paused = false, () => pause.SetActive(false));
        Button("PauseRestart", pause, actions.Restart);
        Button("PauseQuit", pause, actions.QuitGame);
        pause.SetActive(false);
        UnityEvent onPause = canvas.AddComponent<ESCToPause>().OnPause;
        onPause.AddListener(actions.Pause);
        onPause.AddListener(() => loop.Paused = true);
        onPause.AddListener(() => pause.SetActive(true));

        Picture("CursorFollower", canvas).gameObject.AddComponent<FollowCursor>().Set("_offset", new Vector2(16, -16)).Set("_canvasTransform", canvas.transform);

        loop.Set("_cursor", new Texture2D { name = "GameCursor" })
            .Set("_possiblePassengers", _passengers).Set("_headMarker", headMarker).Set("_passengerParent", passengers.transform)
            .Set("_artefactsToMake", Destinations.Select(c => new ArtefactRecord { ArtefactSprite = new Sprite { name = c + "Artefact" }, Culture = c }).ToList())
            .Set("_artifactImage", artefact).Set("_artifactMarker", artefactMarker).Set("_emptySlot", new Sprite { name = "EmptySlot" })
            .Set("_bandidos", _bandidos).Set("_bandidosParents", spots).Set("_bandidHand", bandidHand).Set("_inventory", inventory)
            .Set("_passengerScoreDisplay", passengerScore.GetComponent<TMP_Text>()).Set("_passengerScoreAnimator", passengerScore)
            .Set("_artefactScoreDisplay", artefactScore.GetComponent<TMP_Text>()).Set("_artefactScoreAnimator", artefactScore)
            .Set("_gameTime", 180f).Set("_handTransform", hand).Set("_clockOverlay", overlay);
        loop.Event("_passengerClicked").AddListener(Play("TalkSound"));
        loop.Event("_onTimesUp").AddListener(() => timesUp.SetActive(true));
        // SneakSound is the only cue that is also stopped: the end of a bandit's run stops the
        // sound that his sneak started.
        loop.Event("_bandidoEnd").AddListener(() => audio.StopByIndex(Array.IndexOf(Cues, "SneakSound")));
        // Each pair ties a GameLoop event field to the cue it plays.
        foreach (var (field, cue) in new[] { ("_timeTwentySecLeft", "Clock60Sound"), ("_timeTenSecLeft", "Clock30Sound"), ("_timeFiveSecLeft", "Clock10Sound"), ("_giftArtefact", "GiveSound"),
                                             ("_takeArtefact", "TakeSound"), ("_bandidoCaught", "CaughtSound"), ("_bandidoCrime", "CrimeSound"), ("_BandidoSneak", "SneakSound") })
            loop.Event(field).AddListener(Play(cue));
    }
}
