using System.Text.RegularExpressions;
using Cinemachine;
using FMODUnity;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Walking and the world around the player, in the Game scene.
/// </summary>
public class WorldTests : Play
{
    static bool Shown(string name) => Host.Find(name).activeSelf;

    [Fact]
    public void WalkingMovesFacesAnimatesAndStepsOnTheGroundUnderFoot()
    {
        Open("Game");
        Player player = Get<Player>("Player");
        string steps = Run("D x26");
        Assert.Equal(1f, Position("Player").x, 3);
        Assert.True(player.Animator.GetBool("isMoving"));
        Assert.True(player.Sprite.localScale.x > 0);
        Assert.Contains("sound: event:/SFX/FOOTSTEPS/Player Footsteps (Surface=Grass)", steps);

        Run("A x3");
        Assert.True(player.Sprite.localScale.x < 0);
        Run("W x3");
        Assert.False(player.Animator.GetBool("isFront"));
        Run("S x3");
        Assert.True(player.Animator.GetBool("isFront"));
        Assert.Contains("(Surface=Sand)", Run("D x100"));
    }

    [Fact]
    public void PushingIntoAWallIsNotMovingAndPlaysNoStep()
    {
        Open("Game");
        Run("A x120");
        Assert.Equal(-4.25f, Position("Player").x, 3);
        string pushing = Run("A x30");
        Assert.Equal(-4.25f, Position("Player").x, 3);
        Assert.False(Get<Player>("Player").Animator.GetBool("isMoving"));
        Assert.DoesNotContain("Footsteps", pushing);
    }

    [Fact]
    public void AmbientStartsOnceAndFollowsTheZone()
    {
        Open("Game");
        string heard = Run("x2");
        StudioEventEmitter ambience = Field<StudioEventEmitter>(Get<AreaTypeChecker>("Player"), "ambientEventEmitter");
        Assert.Equal(1f, ambience.EventInstance.GetParameter("Zone"));
        heard += Run("D x110");
        Assert.Equal(0f, ambience.EventInstance.GetParameter("Zone"));
        Assert.Single(Regex.Matches(heard, "AMBIENCE"));

        // Rewinding re-enters the forest from the beach, then the forest again: only the first changes it.
        Run("Backspace", "x2");
        Assert.Equal(1f, ambience.EventInstance.GetParameter("Zone"));
        ambience.SetParameter("Zone", 9);
        Run("Backspace", "x2");
        Assert.Equal(9f, ambience.EventInstance.GetParameter("Zone"));
    }

    [Fact]
    public void AreasShowTheCurrentThePreviousAndTheirNeighboursAndMoveTheSortOrigin()
    {
        Open("Game");
        Run("x2");
        Assert.True(Shown("Area1 Props") && Shown("Area2 Props"));
        Assert.False(Shown("Area3 Props") || Shown("Area4 Props"));

        Run("D x270");
        Assert.True(Shown("Area1 Props") && Shown("Area4 Props"));
        Run("D x150");
        Assert.False(Shown("Area1 Props"));
        Assert.True(Shown("Area2 Props") && Shown("Area3 Props") && Shown("Area4 Props"));
        Assert.Equal(Position("Area4"), SpriteDepthOriginManager.Instance.Origin);
        Assert.Equal(-65, Get<SpriteRenderer>("Area4 Props").sortingOrder);
    }

    [Fact]
    public void AnAreaThatStartsBeforeItsSceneHasLoadedHidesItOnceLoadedAndShowsItAfter()
    {
        Open("Menu");
        AreaBounds area = new GameObject("Area3").AddComponent<AreaBounds>();
        Run("x2");
        Assert.False(Shown("Area3 Props"));
        area.Show();
        Assert.True(Shown("Area3 Props"));
    }

    [Fact]
    public void PathBlockersHoldThePlayerOnThePathUntilItLeaves()
    {
        Open("Game");
        Run("D x351");
        Assert.True(Shown("Path1 Up") && Shown("Path1 Down"));
        Assert.False(Shown("Path1 Left") || Shown("Path1 Right") || Shown("EntryMarker"));
        Run("W x20");
        Assert.Equal(0.25f, Position("Player").z, 3);

        Run("D x90");
        Assert.False(Shown("Path1 Up") || Shown("Path2 Up"));
        Assert.True(Shown("EntryMarker"));

        // Back on the path, a rewind switches the controller off: no exit message, yet the blockers go.
        Run("A x100");
        Assert.True(Shown("Path1 Up"));
        Run("Backspace", "x2");
        Assert.False(Shown("Path1 Up"));
        Assert.True(Shown("EntryMarker"));
    }

    [Fact]
    public void TheSignPromptsWhileThePlayerIsNearAndItsKeyReadsIt()
    {
        Open("Game");
        Assert.DoesNotContain("East:", Run("E", "x30"));
        Run("A x35");
        Assert.True(Shown("Tooltip"));
        Assert.Equal("E", Get<TextMeshProUGUI>("Key").text);
        Run("D x35");
        Assert.False(Shown("Tooltip"));
        Run("A x35");
        string read = Run("E", "x30");
        Assert.Contains("East: the beach, the blocks and the path. North: a quiet spot.", read);
        Assert.False(Shown("Tooltip"));

        Get<Tooltip>("Sign").automaticTrigger = true;
        Run("D x35");
        Assert.Contains("East:", Run("A x35", "x30"));
    }

    [Fact]
    public void SpritesSortByPositionEveryFrameWithinSixteenBits()
    {
        Open("Game");
        Run("x2");
        SpriteRenderer sprite = Get<Player>("Player").Sprite.GetComponent<SpriteRenderer>();
        int before = sprite.sortingOrder;
        Run("W x10");
        Assert.Equal(before - 40, sprite.sortingOrder);
        sprite.GetComponent<SpriteDepth>().Offset = 40000;
        Run("x1");
        Assert.Equal(32767, sprite.sortingOrder);
    }

    [Fact]
    public void TheShadowShrinksAndFadesAsTheSpriteRises()
    {
        Open("Game");
        Run("x2");
        Get<Player>("Player").Sprite.localPosition = new Vector3(0, 0.1f, 0);
        Run("x1");
        SpriteRenderer shadow = Get<SpriteRenderer>("Shadow");
        Assert.Equal(0.75f, shadow.transform.localScale.x, 3);
        Assert.Equal(0.25f, shadow.color.a, 3);
    }

    [Fact]
    public void TheBaseFollowsItsProxyWithHeightAsDepthUnlessStatic()
    {
        Open("Game");
        Host.Find("OrangeBlock").isStatic = true;
        Run("x2");
        Assert.Equal(new Vector3(6, 0.25f, 3.25f), Field<Transform>(Get<ProxyTransform>("BlueBlock1"), "base2D").position);
        Assert.Equal(new Vector3(10, 0, 3), Field<Transform>(Get<ProxyTransform>("OrangeBlock"), "base2D").position);
    }

    [Fact]
    public void XZoomsTheCameraInAndBackFromWhereItIs()
    {
        Open("Game");
        CinemachineVirtualCamera lens = Get<CinemachineVirtualCamera>("Virtual Camera");
        Run("X", "x50");
        Assert.Equal(3f, lens.m_Lens.OrthographicSize, 3);
        Run("X", "x10");
        float back = lens.m_Lens.OrthographicSize;
        Assert.InRange(back, 3.01f, 4.99f);
        Run("X", "x5");
        Assert.True(lens.m_Lens.OrthographicSize < back);
    }
}
