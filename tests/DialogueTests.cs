using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Yarn.Unity;

/// <summary>
/// Viewing spots, the dog, and dialogue.
/// </summary>
public class DialogueTests : Play
{
    [Fact]
    public void TheViewingSpotHoldsThePlayerUntilSpaceAgain()
    {
        Open("Game");
        // Sixty frames of W take the player onto the viewing spot before Space is pressed.
        Run("W x60", "Space");
        Animator spot = Get<Animator>("ASMRSpot");
        Assert.True(spot.GetBool("Shown"));
        Vector3 at = Position("Player");
        Run("D x20");
        // While the spot is shown, D moves nothing.
        Assert.Equal(at, Position("Player"));
        // The second Space lets the player go, so 26 frames of D take it from where it was held to
        // x = 1.
        Run("Space", "D x26");
        Assert.False(spot.GetBool("Shown"));
        Assert.Equal(1f, Position("Player").x, 1);
    }

    [Fact]
    public void TheDogRunsItsSequenceThenGivesWalkingBack()
    {
        Open("Game");
        AnimationSequenceInteractable dog = Get<AnimationSequenceInteractable>("Dog");
        int runs = 0;
        int finishes = 0;
        Field<UnityEvent>(dog, "onSequenceRun").AddListener(() => runs++);
        Field<UnityEvent>(dog, "onSequenceFinish").AddListener(() => finishes++);
        Run("S x60", "Space");
        Assert.Equal(1, runs);
        Vector3 at = Position("Player");
        // The player is held while the sequence plays; the steps are gathered across both runs, so
        // their order is checked over the pause.
        string sequence = Run("A x60");
        Assert.Equal(at, Position("Player"));
        sequence += Run("x20");
        Assert.Matches("Bark(.|\n)*Pet Dog(.|\n)*Yawn(.|\n)*Secret", sequence);
        Assert.Equal(1, finishes);
        Run("A x26");
        // After the finish, A moves the player again, by more than 0.9.
        Assert.True(Position("Player").x < at.x - 0.9f);
    }

    [Fact]
    public void WalkingIntoAnNpcRunsItsNodeInTheSavedLanguage()
    {
        Open("Game");
        // Saved after Open, so the language is read when the talk starts; 1 gives the Spanish
        // lines.
        PlayerPrefs.SetInt("Language", 1);
        DialogueElement mara = Get<DialogueElement>("Mara");
        int hidden = 0;
        mara.OnHideDialogue.AddListener(() => hidden++);
        Run("D x76", "S x60");
        Assert.True(Get<Player>("Player").onWaiting);
        Assert.True(Host.Find("Mara Dialogue").activeSelf);
        string talk = Run("x30");
        Assert.Contains("Mara: Los bloques solo se mueven bien al ritmo.", talk);
        Assert.Contains("sound: event:/SFX/NPC/NPC TALK", talk);
        Assert.False(Get<Player>("Player").onWaiting);
        Assert.False(Host.Find("Mara Dialogue").activeSelf);
        Assert.Equal(1, hidden);
    }

    [Fact]
    public void AnotherLanguageKeepsTheLinesAndASecondShowDoesNotRunTheNodeAgain()
    {
        Open("Game");
        // 7 is neither English nor Spanish, and the English lines still show.
        PlayerPrefs.SetInt("Language", 7);
        Run("x2");
        DialogueElement mara = Get<DialogueElement>("Mara");
        mara.ShowDialogue();
        // A second show while the talk is open must not start the node again, so the line comes
        // once.
        mara.ShowDialogue();
        string talk = Run("x30");
        Assert.Single(Regex.Matches(talk, "Mara: The blocks only move well on the beat."));
    }

    [Fact]
    public void TheDialogueSceneOpensOnTouchAndItsCommandsDriveThePortraits()
    {
        Open("Dialogue");
        PlayerPrefs.SetInt("Language", 1);
        Run("D x25");
        // Twenty-five frames stop short of the NPC at x = 1; the next 26 reach it.
        Assert.Equal(1f, Position("Player").x, 3);
        Run("D x26");
        Assert.True(Host.Find("NPC Dialogue").activeSelf);
        Assert.True(Get<Player>("Player").onWaiting);
        string talk = Run("x30");
        Assert.Contains("Robin: ¡Rojo entonces!", talk);
        Assert.Equal(Color.red, Get<Image>("Image").color);
        Assert.False(Host.Find("P1").activeSelf);
        Assert.True(Host.Find("P2").activeSelf);
        // Language 1 makes the runner use the NPC's Spanish line provider.
        Assert.Same(Get<DialogueElement>("NPC").LineProvSpanish, Get<DialogueRunner>("NPC Dialogue").lineProvider);
    }
}
