using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The stand-in engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the scene that the Player builds and its commands; the sounds are read
/// from standard output.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Kept so Dispose can restore the real standard output after each test.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    readonly Player player;

    public GameTests()
    {
        // Redirected before the Player is built, so any sound played while it settles is captured
        // as well.
        Console.SetOut(output);
        player = new Player();
    }

    public void Dispose() => Console.SetOut(console);

    /// <summary>
    /// Only the last screen is returned; an error line from an earlier command is dropped, so a
    /// test checks just the final result.
    /// </summary>
    string Play(params string[] lines) => lines.Select(player.Run).ToList().Last();

    /// <summary>
    /// Everything written to standard output since the test began, which in these tests is the
    /// sound lines.
    /// </summary>
    string Sounds() => output.ToString();

    /// <summary>
    /// Panel numbers are 1-based as in the drag command; level 0 is the title, which has no panels
    /// to index.
    /// </summary>
    static T Panel<T>(int level, int panel) where T : GameScene =>
        (T)GameManager.instance.scenes[level].scenes[panel - 1];

    /// <summary>
    /// An untouched level 1: the bag is shown but empty, and each panel lists only its active
    /// children.
    /// </summary>
    const string Level1Start = "level 1\nbag: \nbuttons: previous exit\n" +
                               "panel 1: bgKettle kettle\npanel 2: bg\npanel 3: bg\npanel 4: bgNoKettle kettleDetector";

    // The kettle of level 1 and the flower and slingshot of level 2 taken, then on to level 3.
    static readonly string[] ToLevel3 =
        { "key RightArrow", "click kettle", "key RightArrow", "click flower", "click slingshot", "key RightArrow" };

    [Fact]
    public void StartShowsTheTitleAndRightArrowFadesLevel1In()
    {
        // No panel lines follow, because the title level has no panels.
        Assert.Equal("level 0\nbag: hidden\nbuttons: previous next exit", player.Screen());

        Assert.Equal(Level1Start, Play("key RightArrow"));
        // An alpha of 1 means the fade-in has finished, which holds because Run settles the frame
        // loop before it returns.
        Assert.Equal(1, Panel<Level1Scene1>(1, 1).bgKettle.color.a);
    }

    [Fact]
    public void ButtonsAndArrowsMoveBetweenLevelsAndAreRefusedPastEitherEnd()
    {
        Assert.Equal(Level1Start, Play("click next"));
        // Back on the title, next hides: it shows only on levels 1 and 2.
        Assert.Equal("level 0\nbag: hidden\nbuttons: previous exit", Play("click previous"));
        Assert.Equal("level 0\nbag: hidden\nbuttons: previous exit", Play("key LeftArrow"));
        Assert.Equal(3, Sounds().Split('\n').Count(line => line == "sound: LevelSwitch"));

        // Leaving a level clears its undo history; coming back to a solved level shows next.
        Play("key RightArrow", "click kettle", "drag kettle 4", "key RightArrow");
        Assert.False(GameManager.instance.CanUndo());
        Assert.StartsWith("level 1\nbag: kettle\nbuttons: previous next exit\ncompleted", Play("key LeftArrow"));

        // A move refused past the last level still clears the history.
        Play("key RightArrow", "key RightArrow", "drag kettle 2");
        // The buttons line has no undo, which is how the cleared history shows on screen.
        Assert.StartsWith("level 3\nbag: kettle\nbuttons: previous exit\n", Play("key RightArrow"));
    }

    [Fact]
    public void AClickTakesAPropIntoTheBag()
    {
        Play("key RightArrow");
        Assert.Equal("level 1\nbag: kettle\nbuttons: previous undo exit\n" +
                     "panel 1: bgNoKettle\npanel 2: bg\npanel 3: bg\npanel 4: bgNoKettle kettleDetector",
            Play("click kettle"));
        Assert.Contains("sound: GetItem", Sounds());

        // Taken again after an undo, the type keeps its one copy in the bag.
        Play("key Z", "click kettle");
        // Only children that carry a Prop are counted, so a second kettle added by the retake
        // would fail this.
        Assert.Single(Enumerable.Range(0, BagBoard.instance.transform.childCount),
            i => BagBoard.instance.transform.GetChild(i).GetComponent<Prop>() != null);
    }

    [Fact]
    public void ADropIsTakenOnlyByATargetThatAcceptsItsType()
    {
        var taken = Play("key RightArrow", "click kettle");

        // Panel 1 has no kettle target, so the screen is unchanged, the saved states stay at one
        // and the prop is back in socket 0, at x = 150 * 0 - 375 = -375.
        Assert.Equal(taken, Play("drag kettle 1"));
        Assert.Single(GameManager.instance.savedStates);
        Assert.Equal(new Vector3(-375, 0), BagBoard.instance.transform.GetChild(0).localPosition);

        Assert.EndsWith("panel 4: bgKettle", Play("drag kettle 4"));
        // The accepted drop adds the second saved state.
        Assert.Equal(2, GameManager.instance.savedStates.Count);
    }

    [Fact]
    public void Level1IsSolvedByTheKettleOnPanel4()
    {
        var screen = Play("key RightArrow", "click kettle", "drag kettle 4");

        Assert.StartsWith("level 1\nbag: kettle\nbuttons: previous next undo exit\ncompleted\n", screen);
        Assert.Contains("sound: Drinking", Sounds());
    }

    [Fact]
    public void Level2IsSolvedByTheHoneycombAndTheBoyHitsBackWithTheSlingshot()
    {
        Play("key RightArrow", "click kettle", "key RightArrow", "click flower", "click slingshot");
        Assert.EndsWith("panel 4: bgHitBack", Play("drag slingshot 4"));

        // The honeycomb outcome replaces the hit-back, and undoing it unsolves the level.
        var screen = Play("drag kettle 2", "drag flower 3");

        Assert.StartsWith("level 2\nbag: kettle flower slingshot\nbuttons: previous next undo exit\ncompleted\n", screen);
        Assert.EndsWith("panel 3: bgHitHoneycomb\npanel 4: bgLaughAt", screen);
        Assert.Contains("sound: Bee", Sounds());
        // One undo takes back only the flower drop, so the hit-back panel returns and the level is
        // no longer completed.
        Assert.EndsWith("panel 4: bgHitBack", screen = Play("key Z"));
        Assert.DoesNotContain("completed", screen);
    }

    [Fact]
    public void Level3IsSolvedByTheCrossFavouriteAndTheKettle()
    {
        Play(ToLevel3);
        Play("drag slingshot 1", "click photoGroom", "drag photoGroom 2", "drag flower 4");
        Assert.EndsWith("panel 4: bgBuryFlowerNoCross flowerDetector", Play("click cross"));

        var screen = Play("drag cross 2", "drag kettle 3");

        Assert.Equal("level 3\nbag: kettle flower slingshot photoGroom cross\nbuttons: previous undo exit\ncompleted\n" +
                     "panel 1: bgNoPhoto\npanel 2: bgCross propDetector\npanel 3: bgWaterFather\npanel 4: bgAllHappy",
            screen);
        Assert.Contains("sound: BrokenGlass", Sounds());
        Assert.Contains("sound: Splash", Sounds());
        // A single undo after the solving drop removes the completed line.
        Assert.DoesNotContain("completed", Play("key Z"));
    }

    [Fact]
    public void Level3OtherFavouritesGiveTheirOwnPanels()
    {
        Play(ToLevel3);

        // Each assertion follows the drag before it, so panels 3 and 4 show the latest favourite.
        Assert.EndsWith("panel 3: bgFightBroom\npanel 4: bgCryBird", Play("drag slingshot 3"));
        Assert.EndsWith("panel 3: bgElopementCouple\npanel 4: bgCryFather", Play("click photoCouple", "drag photoCouple 2"));
        Assert.EndsWith("panel 3: bgElopementChild\npanel 4: bgJailMan", Play("drag slingshot 2"));
        Assert.Contains("sound: Jail", Sounds());
        Assert.EndsWith("panel 3: bgElopementKettle\npanel 4: bgCryDesert", Play("drag kettle 2"));
        Assert.EndsWith("panel 3: bgElopementFlower\npanel 4: bgBee", Play("drag flower 2"));
    }

    [Fact]
    public void UndoRestoresTheSceneAndTheBagOfTheLastAction()
    {
        var taken = Play("key RightArrow", "click kettle");
        Play("drag kettle 4");

        // The undo button gives back the screen from before the drop; the first Z then undoes the
        // take, and the second finds nothing left, leaving the screen as it was.
        Assert.Equal(taken, Play("click undo"));
        Assert.Equal(Level1Start, Play("key Z"));
        Assert.Equal(Level1Start, Play("key Z"));
    }

    [Fact]
    public void SoundsPlayByNameAndTheCompletedToggleSoundsOnlyWhenTurnedOn()
    {
        Play("key RightArrow");
        SFXManager.instance.Play("Bee");
        // An unknown name prints nothing, so the output still ends with the Bee line.
        SFXManager.instance.Play("Unknown");
        Assert.EndsWith("sound: Bee\n", Sounds());

        Play("click kettle", "drag kettle 4", "key Z");
        // Undo turns the toggle off again, yet only the turn-on plays Complete, so exactly one
        // line is expected.
        Assert.Single(Sounds().Split('\n'), line => line == "sound: Complete");
    }

    [Fact]
    public void InputIsBlockedWhileAFadeRuns()
    {
        Play("key RightArrow");
        // Called directly, outside Run, so no Settle follows and whatever the click starts is left
        // mid-way with input blocked.
        Panel<Level1Scene1>(1, 1).kettle.OnPointerClick(new PointerEventData());
        Assert.True(GameManager.instance.blockInput);

        // The refused drag is still followed by Settle, which lets the pending work finish and
        // unblock input.
        Assert.DoesNotContain("completed", Play("drag kettle 4"));
        Assert.False(GameManager.instance.blockInput);

        // A level move by button waits for the fade, and undo waits for the slide.
        Play("key Z");
        Panel<Level1Scene1>(1, 1).kettle.OnPointerClick(new PointerEventData());
        Assert.StartsWith("level 1", Play("click previous"));
        // A direct call skips Settle, so the Z that follows meets a move in progress, and the
        // settled screen shows level 0.
        GameManager.instance.MoveLevel(-1);
        Assert.StartsWith("level 0", Play("key Z"));
    }

    [Fact]
    public void InputStaysBlockedUntilEveryBlockIsMatched()
    {
        var taken = Play("key RightArrow", "click kettle");
        // Two blocks and one release leave one block open, so each command below must leave the
        // screen unchanged.
        GameManager.instance.BlockInput(true);
        GameManager.instance.BlockInput(true);
        GameManager.instance.BlockInput(false);

        foreach (var command in new[] { "key Z", "click undo", "key LeftArrow", "drag kettle 4" })
            Assert.Equal(taken, Play(command));

        GameManager.instance.BlockInput(false);
        // The matching release ends the block, and Z undoes the take.
        Assert.Equal(Level1Start, Play("key Z"));
    }

    [Fact]
    public void ABagTypeKeepsItsSocketUntilRemovedAndANewTypeTakesTheLowestFree()
    {
        Play(ToLevel3);
        var bag = BagBoard.instance;

        // The kettle frees socket 0 while the slingshot keeps its own; photoCouple, a new type,
        // takes socket 0 at x = -375 and so is listed first, as the bag is ordered by x.
        bag.RemoveProp(Panel<Level1Scene1>(1, 1).kettle);
        bag.AddProp(Panel<Level2Scene1>(2, 1).slingshot);
        bag.AddProp(Panel<Level3Scene1>(3, 1).photoCouple);

        Assert.StartsWith("level 3\nbag: photoCouple flower slingshot\n", player.Screen());
    }

    [Fact]
    public void TheExitButtonQuits()
    {
        // Run returns "quit" in place of a screen once Application.hasQuit is set.
        Assert.Equal("quit", Play("click exit"));
        Assert.True(Application.hasQuit);
    }
}
