using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program at a scene of the example, types commands as a player would and reads what the scene shows.
public class GameTests
{
    readonly StringWriter _printed = new StringWriter();

    public GameTests()
    {
        Scenes.Register();
        Time.timeScale = 1;
        Console.SetOut(_printed);
    }

    string Start(int scene, params string[] commands)
    {
        SceneManager.LoadScene(scene);
        return Type(commands);
    }

    // what the commands printed
    string Type(params string[] commands)
    {
        int from = _printed.GetStringBuilder().Length;
        Engine.Run(new StringReader(string.Join("\n", commands)));
        string printed = _printed.ToString().Substring(from);
        Assert.DoesNotContain("error:", printed);
        return printed;
    }

    // lets the game run, catching El Bandido whenever he shows up
    string Catching(float seconds)
    {
        var printed = new StringBuilder();
        for (float t = 0; t < seconds; t += 0.5f)
        {
            printed.Append(Type("wait 0.5"));
            if (Bandido != null) { printed.Append(Type($"click {Bandido.gameObject.name}")); }
        }
        return printed.ToString();
    }

    ElBandidoBase WaitForBandido()
    {
        for (int i = 0; i < 130 && Bandido == null; i++) { Type("wait 0.5"); }
        return Bandido;
    }

    // the game's own choice of El Bandido, without the wait
    static ElBandidoBase Spawn()
    {
        typeof(GameLoop).GetMethod("GetRandomBandid", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Get<GameLoop>("Canvas"), null);
        return Bandido;
    }

    // spawns until El Bandido of that crime shows up and lets him commit it
    string Commit(Crimes crime)
    {
        while (Spawn().Crime != crime) { UnityEngine.Object.Destroy(Bandido.gameObject); }
        string printed = Type("wait 3.1");
        Assert.Null(Bandido);
        Assert.Equal(1, printed.Split('\n').Count(line => line == "sound: CrimeSound plays"));
        return printed;
    }

    static T Get<T>(string name) => Engine.Find(name).GetComponent<T>();
    static bool Shown(string name) => Engine.Find(name) != null;
    static string Text(string name) => Get<TMP_Text>(name).text;
    static string Clip(string name) => Get<Animator>(name).Describe().Split(' ')[0].Substring("anim=".Length);
    static Passenger Current => Engine.Find("Passengers").transform.Children.Last().GetComponent<Passenger>();
    static ElBandidoBase Bandido => Engine.LiveComponents().OfType<ElBandidoBase>().SingleOrDefault();
    static float TimeLeft => 180 * (1 + Get<Transform>("ClockHand").rotation.eulerAngles.z / 360);

    [Fact]
    public void MenuStartsWithCursorMusicFadingInAndThePlayHint()
    {
        string printed = Start(0, "wait 0.5");
        Assert.Contains("cursor: MenuCursor", printed);
        Assert.Contains("sound: Music plays", printed);
        Assert.Equal(0, Get<AudioSource>("Music").volume);
        Assert.Equal("PlayIdle", Clip("Play"));
        Type("wait 5");
        Assert.Equal(0.8f, Get<AudioSource>("Music").volume);
        Assert.Equal("Hint", Clip("Play"));
    }

    [Fact]
    public void TutorialStepsBothWaysWrappingRoundAndOpensAtItsFirstPanel()
    {
        Start(0, "click Tutorial");
        Assert.True(Shown("Tutorial1"));
        Type("click Previous");
        Assert.True(Shown("Tutorial3") && !Shown("Tutorial1"));
        Type("click Next");
        Assert.True(Shown("Tutorial1") && !Shown("Tutorial3"));
        Type("click Next", "click CloseTutorial");
        Assert.False(Shown("TutorialPanel"));
        Type("click Tutorial");
        Assert.True(Shown("Tutorial1") && !Shown("Tutorial2"));
    }

    [Fact]
    public void MenuButtonsSetAnimatorBoolsLoadTheGameAndQuit()
    {
        Start(0, "click Credits", "click Controls");
        Animator menu = Get<Animator>("Canvas");
        Assert.True(menu.GetBool("Credits") && menu.GetBool("Controls"));
        Type("click CloseCredits", "click Controls");
        Assert.False(menu.GetBool("Credits") || menu.GetBool("Controls"));
        Assert.Contains("scene 1 loaded: Game", Type("click Play"));
        Assert.EndsWith("quit\n", Start(0, "click Quit", "click Play"));
    }

    [Fact]
    public void GameStartsWithCursorAndAPassengerWhoseArtefactAndHeadAreShown()
    {
        Assert.Contains("cursor: GameCursor", Start(1));
        Passenger passenger = Current;
        Assert.Same(passenger.Artefact.Image, Get<Image>("Artefact").sprite);
        Assert.Same(passenger.Artefact.Image, Get<Image>("ArtefactMarker").sprite);
        Assert.Same(passenger.Head, Get<Image>("HeadMarker").sprite);
    }

    [Fact]
    public void SendingAPassengerScoresHimAndHisArtefactAndTheNextArrives()
    {
        Start(1);
        Passenger first = Current;
        Cultures elsewhere = Enum.GetValues<Cultures>().Skip(1).First(c => c != first.Culture && c != first.Artefact.Culture);
        string printed = Type($"click {elsewhere}");
        Assert.Contains("sound: SadSound plays", printed);
        Assert.Equal(("00000", "Wrong"), (Text("PassengerScore"), Clip("PassengerScore")));
        Assert.Equal(("00000", "Wrong"), (Text("ArtefactScore"), Clip("ArtefactScore")));
        Assert.NotSame(first, Current);
        Assert.Equal("PassengerExit", Clip(first.Culture + "Body"));
        Type("wait 1");
        Assert.DoesNotContain(first.transform, Engine.Find("Passengers").transform.Children);

        Assert.Contains("sound: HappySound plays", Type($"click {Current.Culture}"));
        Assert.Equal(("00001", "Correct"), (Text("PassengerScore"), Clip("PassengerScore")));
        int artefactScore = int.Parse(Text("ArtefactScore"));
        Type($"click {Current.Artefact.Culture}");
        Assert.Equal((artefactScore + 1).ToString("00000"), Text("ArtefactScore"));
        Assert.Equal("Correct", Clip("ArtefactScore"));
    }

    [Fact]
    public void NoPassengerComesTwiceInARow()
    {
        Start(1);
        for (int i = 0; i < 20; i++)
        {
            Cultures before = Current.Culture;
            Type("click Mayan");
            Assert.NotEqual(before, Current.Culture);
        }
    }

    [Fact]
    public void ClickingThePassengerRunsThePassengerClickedEvent()
    {
        Start(1);
        Assert.Contains("sound: TalkSound plays", Type($"click {Current.gameObject.name}"));
    }

    [Fact]
    public void StoringFliesTheArtefactToTheFirstFreeSlot()
    {
        Start(1);
        Artefact artefact = Current.Artefact;
        Type("click Store");
        Assert.Equal("ToInv", Clip("Artefact"));
        Assert.Null(Get<Image>("Slot1").sprite);
        Type("wait 0.5");
        Assert.Same(artefact.Image, Get<Image>("Slot1").sprite);
        Assert.Null(Current.Artefact);
        Assert.Equal(0, Get<Image>("Artefact").color.a);
    }

    [Fact]
    public void AFullInventoryGreysAndRefusesToStore()
    {
        Start(1);
        for (int i = 0; i < 3; i++) { Type("click Store", "wait 0.5", "click Mayan"); }
        Assert.Equal(new Color(0.7f, 0.7f, 0.7f, 1), Get<Image>("Inventory").color);
        Assert.DoesNotContain("TakeSound", Type("click Store"));
        Assert.Equal("ArtefactAppear", Clip("Artefact"));
    }

    [Fact]
    public void ArtefactsMoveOneAtATimeAndOnlyWhereThereIsOne()
    {
        Start(1, "click Store", "click Discard");
        Assert.Equal("ToInv", Clip("Artefact"));
        Type("wait 0.5");
        Assert.DoesNotContain("TakeSound", Type("click Store", "click Discard"));
        Type("click Mayan", "click Give1");
        Assert.NotNull(Get<Image>("Slot1").sprite);
        Type("click Discard1", "click Store", "click Discard");
        Assert.Equal("ArtefactAppear", Clip("Artefact"));
        Type("wait 0.5", "click Discard", "click Store", "click Discard1");
        Assert.Equal("Delete", Clip("Artefact"));
        Assert.Equal("InventoryStart", Clip("Slot1"));
    }

    [Fact]
    public void DiscardingThePassengersArtefactDeletesIt()
    {
        Start(1, "click Discard");
        Assert.Equal("Delete", Clip("Artefact"));
        Assert.NotNull(Current.Artefact);
        Type("wait 0.5");
        Assert.Null(Current.Artefact);
        Assert.Equal(0, Get<Image>("Artefact").color.a);
    }

    [Fact]
    public void GivingAStoredArtefactBackToAPassengerWhoHasNone()
    {
        Start(1);
        Artefact artefact = Current.Artefact;
        Type("click Store", "wait 0.5", "click Give1");
        Assert.Same(artefact, Current.Artefact);
        Assert.Same(artefact.Image, Get<Image>("Artefact").sprite);
        Assert.Null(Get<Image>("Slot1").sprite);
    }

    [Fact]
    public void DiscardingFromASlotEmptiesItAfterItsAnimation()
    {
        Start(1, "click Store", "wait 0.5", "click Discard1");
        Assert.Equal("InventoryDisappear", Clip("Slot1"));
        Assert.NotNull(Get<Image>("Slot1").sprite);
        Type("wait 0.5");
        Assert.Null(Get<Image>("Slot1").sprite);
        Type("click Mayan", "click Store");
        Assert.Equal("ToInv", Clip("Artefact"));
    }

    [Fact]
    public void StoringGivingAndDiscardingPlayTheirSounds()
    {
        string printed = Start(1, "click Store", "wait 0.5", "click Give1", "click Store", "wait 0.5", "click Discard1", "wait 0.5", "click Mayan", "click Discard");
        string[] sounds = printed.Split('\n').Where(line => line.StartsWith("sound: ") && !line.Contains("Happy") && !line.Contains("Sad")).ToArray();
        Assert.Equal(new[] { "Take", "Store", "Give", "Take", "Store", "Discard", "Take" }.Select(s => $"sound: {s}Sound plays"), sounds);
    }

    [Fact]
    public void TheClockCountsDownWithItsCuesAndTheGameStopsAtZero()
    {
        string printed = Start(1) + Catching(121);
        Assert.Equal(59, TimeLeft, 0.2);
        Assert.Equal(121f / 180, Get<Image>("ClockOverlay").fillAmount, 0.01);
        Assert.Contains("sound: Clock60Sound plays", printed);
        Assert.DoesNotContain("Clock30Sound", printed);
        Assert.Contains("sound: Clock30Sound plays", Catching(30));
        Assert.Contains("sound: Clock10Sound plays", Catching(20));
        Assert.False(Shown("TimesUpPanel"));
        Catching(10);
        Assert.True(Shown("TimesUpPanel"));
        Assert.DoesNotContain("SneakSound", Type("wait 70"));
        Assert.Equal(0, TimeLeft);
    }

    [Fact]
    public void ElBandidoSneaksInAfter30To60SecondsAndShowsUpASecondLater()
    {
        Assert.DoesNotContain("SneakSound", Start(1, "wait 29.9"));
        string printed = "";
        for (int i = 0; i < 1600 && !printed.Contains("sound: SneakSound plays"); i++) { printed = Type("wait 0.02"); }
        Assert.Contains("sound: SneakSound plays", printed);
        Type("wait 0.96");
        Assert.Null(Bandido);
        Type("wait 0.06");
        Assert.NotNull(Bandido);
    }

    [Fact]
    public void ElBandidoIsNeverTheSameTwiceInARow()
    {
        Start(1);
        Crimes? previous = null;
        for (int i = 0; i < 30; i++)
        {
            Crimes crime = Spawn().Crime;
            Assert.NotEqual(previous, crime);
            previous = crime;
            UnityEngine.Object.Destroy(Bandido.gameObject);
        }
    }

    [Fact]
    public void CatchingElBandidoScoresAndTimesTheNextOne()
    {
        Start(1);
        string printed = Type($"click {WaitForBandido().gameObject.name}");
        Assert.Contains("sound: CaughtSound plays", printed);
        Assert.Contains("sound: SneakSound stops", printed);
        Assert.Null(Bandido);
        Assert.Equal("00001", Text("PassengerScore"));
        Assert.NotNull(WaitForBandido());
    }

    [Fact]
    public void ElBandidosCrimesTakePointsTimeOrTheInventory()
    {
        Start(1);
        for (int i = 0; i < 12; i++) { Type($"click {Current.Artefact.Culture}"); }
        Type("click Store", "wait 0.5");
        Assert.Equal("00012", Text("ArtefactScore"));
        Commit(Crimes.Steal);
        Assert.Equal("00002", Text("ArtefactScore"));
        Assert.Equal("BandidHandPoints", Clip("BandidHand"));
        float before = TimeLeft;
        Commit(Crimes.Dynamite);
        Assert.Equal(before - 33.1f, TimeLeft, 0.1);
        Assert.Equal("BandidHandTime", Clip("BandidHand"));
        Assert.NotNull(Get<Image>("Slot1").sprite);
        Commit(Crimes.StealInventory);
        Assert.Null(Get<Image>("Slot1").sprite);
        Assert.Equal("BandidHandInventory", Clip("BandidHand"));
    }

    [Fact]
    public void EachCrimeCountsOnceThoughItsClipsEventsPileUp()
    {
        Start(1);
        foreach (Crimes crime in Enum.GetValues<Crimes>())
        {
            Commit(crime);
            // his clip, shared with the next of his kind, now calls the crime once more
            Commit(crime);
        }
        Assert.Equal(180 - 6 * 3.1f - 60, TimeLeft, 0.2);
        Assert.Equal("00000", Text("ArtefactScore"));
    }

    [Fact]
    public void EscapePausesAndThePausePanelResumesOrRestarts()
    {
        Start(1, "key escape");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("PausePanel"));
        Type("click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("PausePanel"));
        Assert.Contains("scene 0 loaded: Menu", Type("key escape", "click PauseRestart"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseFreezesTheClockAndElBandidoUntilResumed()
    {
        Start(1);
        Spawn();
        Type("wait 1", "key escape");
        float left = TimeLeft;
        Type("wait 10");
        Assert.Equal(left, TimeLeft);
        Assert.NotNull(Bandido);
        Type("click Resume", "wait 2.1");
        Assert.Null(Bandido);
        Assert.True(TimeLeft < left);
    }

    [Fact]
    public void TheCursorFollowerFollowsTheMouseInTheCanvasScale()
    {
        Start(1, "mouse 100 50");
        Vector3 position = Get<Transform>("CursorFollower").position;
        // (mouse / canvas scale 0.5 + offset (16, -16)) * 0.5
        Assert.Equal((108f, 42f), (position.x, position.y));
    }

    [Fact]
    public void ClicksIgnoreTransparentPartsOfImages()
    {
        Start(1, "wait 0.02");
        Assert.Equal(0.5f, Get<Image>("Mayan").alphaHitTestMinimumThreshold);
        Assert.Equal(0.001f, Get<Image>(Current.Culture + "Body").alphaHitTestMinimumThreshold);
    }
}
