using System.Text.RegularExpressions;
using FMODUnity;
using UnityEngine;
using Xunit;

/// <summary>
/// Instruments, tetromino blocks, beats and rewind, in the Game scene.
/// </summary>
public class PuzzleTests : Play
{
    Player Player => Get<Player>("Player");

    /// <summary>
    /// Waits until the next frame falls within 30 ms of a beat of the music's timeline, for a beat at most.
    /// </summary>
    void WaitForBeat()
    {
        float beat = BeatManager.Instance.BeatDuration;
        for (int frame = 0; frame * 20 <= beat; frame++)
        {
            float next = (BeatManager.Instance.TimelinePosition + 20) % beat;
            if (next < 30 || beat - next < 30)
            {
                return;
            }
            Run("x1");
        }
        Assert.Fail("no beat within a beat's time: the timeline stalls");
    }

    /// <summary>
    /// Walks into the flute's unlock area, then east for eastFrames (to the first blue block by
    /// default) and up to the blocks.
    /// </summary>
    string UnlockFluteAndGoToBlock(int eastFrames = 76)
    {
        Open("Game");
        return Run("D x76", "W x66", "x80", "S x66", "D x" + eastFrames, "W x60");
    }

    [Fact]
    public void SpaceWithNothingNearDoesNothing()
    {
        Open("Game");
        Run("x2", "Space", "D x26");
        Assert.Equal(1f, Position("Player").x, 3);
    }

    [Fact]
    public void SpaceTakesTheNearestTriggerThePlayerStandsIn()
    {
        UnlockFluteAndGoToBlock(148);
        Assert.Equal(8.96f, Position("Player").x, 3);
        Assert.Contains("Flute Out", Run("Space"));
        Run("Space", "x40", "D x3");
        Assert.Equal(9.04f, Position("Player").x, 3);
        Assert.DoesNotContain("Flute Out", Run("Space", "D x20"));
        Assert.Equal(9.08f, Position("Player").x, 3);

        // Out of both triggers, Space takes neither: no block, and no hold on walking.
        Run("x40", "S x40");
        Assert.DoesNotContain("Flute Out", Run("Space", "D x26"));
        Assert.Equal(10.08f, Position("Player").x, 3);
    }

    [Fact]
    public void ALockedInstrumentPlaysNoItemUntilTheAnimationGivesWalkingBack()
    {
        Open("Game");
        Run("D x151", "W x60", "Space", "D x20");
        Assert.Equal(6f, Position("Player").x, 1);
        Assert.False(Get<StudioEventEmitter>("SFX").IsPlaying());
        Run("x20", "D x26");
        Assert.Equal(7f, Position("Player").x, 1);
    }

    [Fact]
    public void UnlockingPlaysItsSequenceOnceAndMayShowTheViewingPanel()
    {
        Open("Game");
        string unlock = Run("D x76", "W x66");
        Assert.Equal(2.3f, Position("Player").z, 1);
        unlock += Run("x80");
        Assert.Contains("sound: event:/SFX/INSTRUMENTS/Flute Get", unlock);
        Assert.Contains("sound: event:/SFX/Fanfare", unlock);
        Assert.Equal(0, Player.Animator.GetInteger("instrument"));
        Run("W x11");
        Assert.Equal(2.7f, Position("Player").z, 1);
        Assert.DoesNotContain("Fanfare", Run("S x30", "W x30", "x80"));

        // The harp's area shows the viewing panel when its sequence ends, and Space closes it.
        string harp = Run("S x80", "D x76", "S x70", "x80");
        Assert.Contains("sound: event:/SFX/INSTRUMENTS/Harp Get", harp);
        Animator panel = Get<Animator>("ASMRPanel");
        Assert.True(panel.GetBool("Shown"));
        Assert.True(Player.onWaiting);
        Run("Space");
        Assert.False(panel.GetBool("Shown"));
        Assert.False(Player.onWaiting);
    }

    [Fact]
    public void SteeredBlocksMoveOnTheBeatJoinTheirColourAndSink()
    {
        UnlockFluteAndGoToBlock();
        Assert.Contains("sound: event:/SFX/INSTRUMENTS/Flute Out", Run("Space"));
        float rider = Position("Player").x - 6;
        Assert.False(Player.CharacterController.enabled);
        Assert.Equal(95, Player.Sprite.GetComponent<SpriteDepth>().Offset);
        Assert.True(Get<MusicParamTest>("Music").PlayBeat);

        Random.InitState(32);
        WaitForBeat();
        Run("D", "x30");
        Assert.Equal(7f, Position("BlueBlock1").x);
        Assert.True(Get<Animator>("Flower").GetBool("Beat"));
        StudioEventEmitter flute = Field<StudioEventEmitter[]>(Player, "instrumentPlayFX")[0];
        Assert.Equal(3f, flute.EventInstance.GetParameter("DIRECTION"));
        Assert.Equal(7 + rider, Position("Player").x, 3);

        // Joined with the other blue block, both move; the orange one is in the way.
        WaitForBeat();
        Run("D", "x30");
        Assert.Equal(8f, Position("BlueBlock1").x);
        Assert.Equal(9f, Position("BlueBlock2").x);
        WaitForBeat();
        Assert.DoesNotContain("Flute", Run("D", "x30"));
        Assert.Equal(9f, Position("BlueBlock2").x);
        Assert.Null(Field<TetrominoController[]>(Get<TetrominoController>("BlueBlock2"), "connections")[3]);

        // Off the beat the block swings out and comes back to its cell.
        WaitForBeat();
        Run("x10", "S", "x20");
        Assert.NotEqual(3f, Position("BlueBlock1").z);
        Run("x50");
        Assert.Equal(3f, Position("BlueBlock1").z);

        WaitForBeat();
        Run("W", "x30");
        WaitForBeat();
        string splash = Run("W", "x30");
        Assert.Equal(2, Regex.Matches(splash, "Block Splash").Count);
        Assert.Equal(SpriteMaskInteraction.VisibleInsideMask, Field<TetrominoBlock>(Get<TetrominoController>("BlueBlock1"), "block").GetComponent<SpriteRenderer>().maskInteraction);
        WaitForBeat();
        Assert.DoesNotContain("Splash", Run("A", "x30"));

        Run("Space", "x30");
        Assert.True(Player.CharacterController.enabled);
        Assert.Equal(0, Player.Sprite.GetComponent<SpriteDepth>().Offset);
        Assert.False(Get<MusicParamTest>("Music").PlayBeat);
        float x = Position("Player").x;
        Run("D x11");
        Assert.Equal(x + 0.4f, Position("Player").x, 3);
    }

    [Fact]
    public void ABlockJoinedSinceTheLastMoveIsCheckedBeforeTheGroupMoves()
    {
        // The second blue block goes next to the orange one; the first then joins it by a move.
        UnlockFluteAndGoToBlock(148);
        Run("Space");
        WaitForBeat();
        Run("D", "x30", "Space", "x30", "A x100", "Space");
        WaitForBeat();
        Run("D", "x30");
        WaitForBeat();
        Run("D", "x30");
        Assert.Equal(8f, Position("BlueBlock1").x);
        Assert.Equal(9f, Position("BlueBlock2").x);
        Assert.NotNull(Field<TetrominoController[]>(Get<TetrominoController>("BlueBlock1"), "connections")[3]);

        WaitForBeat();
        Assert.DoesNotContain("Flute", Run("D", "x30"));
        Assert.Equal(9f, Position("BlueBlock2").x);
    }

    [Fact]
    public void RewindReturnsThePlayerAndEveryBlockButKeepsUnlocks()
    {
        UnlockFluteAndGoToBlock();
        Run("Space");
        WaitForBeat();
        Run("D", "x30", "Backspace", "x2");
        Assert.Equal(Vector3.zero, Position("Player"));
        Assert.Equal(new Vector3(6, 0, 3), Position("BlueBlock1"));
        Assert.True(Player.CharacterController.enabled);
        Assert.Contains("Flute Out", Run("D x151", "W x60", "Space"));
        Assert.False(Player.CharacterController.enabled);
    }

    [Fact]
    public void WithoutARewindEventBackspaceDoesNothing()
    {
        Open("Game");
        Run("D x26");
        InputControl.obj.rewindEvent = null;
        Run("Backspace", "x2");
        Assert.Equal(1f, Position("Player").x, 1);
    }

    [Fact]
    public void TheMusicPlaysOnceItsKeysRampItsParametersAndItFeedsTheBeat()
    {
        string heard = Open("Game");
        GameObject copy = Object.Instantiate(Host.Find("Music"));
        heard += Run("x1");
        Assert.False(copy);
        Assert.Single(Regex.Matches(heard, "Main Theme"));

        MusicParamTest music = Get<MusicParamTest>("Music");
        FMOD.Studio.EventInstance theme = Get<StudioEventEmitter>("Music").EventInstance;
        Run("F1", "F1", "x25");
        Assert.Equal(2, Field<int>(music, "puzzlesCompleted"));
        Assert.Equal(1f, theme.GetParameter("Puzzle02_Complete"));
        Assert.Equal(0f, theme.GetParameter("Puzzle03_Complete"));
        Run("F1", "F1", "F1", "F1", "F1");
        Assert.Equal(0, Field<int>(music, "puzzlesCompleted"));

        Run("F2", "x12");
        Assert.Equal(0.52f, (float)theme.GetParameter("Beat"), 3);
        theme.getTimelinePosition(out int position);
        Assert.Equal(position, BeatManager.Instance.TimelinePosition);
    }

    [Fact]
    public void TheFlowerPulsesOnNewBeatsButNotOnABeatAlreadyPlayed()
    {
        Open("Game");
        Random.InitState(32);
        Animator flower = Get<Animator>("Flower");
        Run("x40");
        Assert.True(flower.GetBool("Pulse"));

        flower.SetBool("Pulse", false);
        WaitForBeat();
        Run("x1");
        Get<BeatAnimateAnimator>("Flower").OnBlockMoved();
        Assert.True(flower.GetBool("Beat"));
        Run("x5");
        Assert.False(flower.GetBool("Pulse"));
    }
}
