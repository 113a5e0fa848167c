using System.Text.RegularExpressions;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Menus, settings, pause, the end of the demo, singletons and the dropdown sample.
/// </summary>
public class MenuTests : Play
{
    /// <summary>
    /// Reads the FMOD bus volume that the settings set.
    /// </summary>
    static float Volume(string bus)
    {
        RuntimeManager.GetBus(bus).getVolume(out float volume);
        return volume;
    }

    [Fact]
    public void TheMenuAppliesSavedSettingsPlaysAndOpensItsScenesOnTop()
    {
        Open("Menu");
        // Saved after Open and before the first frame, so the menu reads it at start; SFXVolume is
        // not saved, so its bus shows 0.8.
        PlayerPrefs.SetFloat("MusicVolume", 0.3f);
        Run("x1");
        Assert.Equal(0.3f, Volume("bus:/MUSIC"));
        Assert.Equal(0.8f, Volume("bus:/SFX"));
        // The locale comes later than the volumes, within 25 frames.
        Assert.Contains("locale: en", Run("x25"));

        Run("enter Play");
        Assert.True(Host.Find("Arrow").activeSelf);
        Run("leave Play");
        Assert.False(Host.Find("Arrow").activeSelf);

        // Settings and Credits load on top, and the menu stays loaded.
        Assert.Contains("scene loaded: Settings", Run("click Settings"));
        Assert.Contains("scene loaded: Creditos", Run("click Credits"));
        Assert.True(Get<MenuController>("Menu"));

        Get<UnityEngine.UI.Button>("Play").onClick.Invoke();
        Assert.False(Host.Find("Buttons").activeSelf);
        Assert.True(Host.Find("Loading").activeSelf);
        // Game loads once within five frames and becomes the active scene.
        Assert.Single(Regex.Matches(Run("x5"), "scene loaded: Game"));
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SettingsAreHeardAtOnceAndSavedByApply()
    {
        Open("Settings");
        Assert.Contains("locale: en", Run("x1"));
        Assert.Equal(0.8f, Get<UnityEngine.UI.Slider>("Music").value);
        Assert.True(Get<UnityEngine.UI.Toggle>("English").isOn);

        Run("set Music 0.3");
        Assert.Equal(0.3f, Volume("bus:/MUSIC"));
        // An SFX change after 20 quiet frames plays a footstep; a change right after it plays
        // none.
        Assert.Contains("sound: event:/SFX/FOOTSTEPS/Player Footsteps", Run("x20", "set SFX 0.5"));
        Assert.DoesNotContain("Footsteps", Run("set SFX 0.4"));
        Assert.Equal(0.4f, Volume("bus:/SFX"));
        Assert.Contains("locale: es", Run("toggle Spanish"));
        Assert.False(Get<UnityEngine.UI.Toggle>("English").isOn);
        Assert.Contains("locale: en", Run("toggle English"));
        Assert.False(Get<UnityEngine.UI.Toggle>("Spanish").isOn);
        // Spanish is left on so that Apply saves language 1.
        Run("toggle Spanish");

        // The unload takes effect a frame later, so one more frame is run.
        Assert.Contains("scene unloaded: Settings", Run("click Apply", "x1"));
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("SFXVolume"));
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));
    }

    [Fact]
    public void CloseRestoresTheSavedSettings()
    {
        Open("Settings");
        Run("x1", "set Music 0.2", "toggle Spanish");
        // Close puts back the saved music volume 0.8 and the English locale.
        string closed = Run("click Close", "x1");
        Assert.Contains("locale: en", closed);
        Assert.Contains("scene unloaded: Settings", closed);
        Assert.Equal(0.8f, Volume("bus:/MUSIC"));
    }

    [Fact]
    public void AnUnknownSavedLanguageLeavesTheTogglesAndTheLocale()
    {
        Open("Settings");
        // 5 matches neither toggle, so none is set and no locale is chosen.
        PlayerPrefs.SetInt("Language", 5);
        Assert.DoesNotContain("locale:", Run("x1"));
        Assert.False(Get<UnityEngine.UI.Toggle>("English").isOn || Get<UnityEngine.UI.Toggle>("Spanish").isOn);
    }

    [Fact]
    public void BackClosesTheCreditsOnly()
    {
        Open("Menu");
        Run("click Credits");
        string back = Run("click Back", "x1");
        Assert.Contains("scene unloaded: Creditos", back);
        Assert.DoesNotContain("scene unloaded: Menu", back);
        Assert.True(Get<MenuController>("Menu"));
    }

    [Fact]
    public void EscapeAndResumeTogglePauseAndTime()
    {
        Open("Game");
        Run("Escape");
        Assert.True(Host.Find("PauseMenu").activeSelf);
        // With the time scale at 0, the player does not move.
        Assert.Equal(0f, Time.timeScale);
        Run("D x20");
        Assert.Equal(Vector3.zero, Position("Player"));
        Run("click Resume");
        Assert.False(Host.Find("PauseMenu").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheEldersTalkEndsTheDemoAndTheMenuShowsTheCredits()
    {
        Open("Game");
        // The D frames walk the player to the Elder; the fade shows only 150 frames after the end
        // message.
        Assert.Contains("Elder: Thank you for playing!", Run("D x460", "x30"));
        Assert.True(Host.Find("EndDemoMessage").activeSelf);
        Assert.False(Host.Find("Fade").activeSelf);
        Run("x150");
        Assert.True(Host.Find("Fade").activeSelf);
        string end = Run("x100");
        // The menu loads first and the credits then open on top of it.
        Assert.Matches("scene loaded: Menu\n(.|\n)*scene loaded: Creditos", end);
    }

    [Fact]
    public void LoadingTheGameAgainKeepsOneOfEach()
    {
        Open("Game");
        Run("x2");
        GameManager manager = GameManager.Instance;
        SceneController scenes = SceneController.Instance;
        BeatManager beats = BeatManager.Instance;
        // A second Game load must keep the same manager instances.
        SceneManager.LoadScene("Game");
        Run("x2");
        Assert.Same(manager, GameManager.Instance);
        Assert.Same(scenes, SceneController.Instance);
        Assert.Same(beats, BeatManager.Instance);

        // The player and the input are not kept across loads, so their guards are for a second copy.
        GameObject player = Object.Instantiate(Host.Find("Player"));
        GameObject input = Object.Instantiate(Host.Find("InputControl"));
        Run("x1");
        // A destroyed object converts to false.
        Assert.False(player);
        Assert.False(input);
        foreach (System.Type type in new[] { typeof(GameManager), typeof(SceneController), typeof(InputControl), typeof(Player), typeof(ManagerTemplate) })
        {
            Assert.Single(Object.FindObjectsOfType(type));
        }
    }

    [Fact]
    public void APrefabSingletonFindsTheScenesOneAndLogsWhenThereAreSeveral()
    {
        Open("Menu");
        BeatManager placed = new GameObject("Beats").AddComponent<BeatManager>();
        // A BeatManager placed in the scene is found, not built.
        Assert.Same(placed, BeatManager.Instance);

        // Opening again starts from a fresh Menu with no BeatManager.
        Open("Menu");
        new GameObject("Beats").AddComponent<BeatManager>();
        new GameObject("More beats").AddComponent<BeatManager>();
        Assert.NotNull(BeatManager.Instance);
        // With two placed, Instance still gives one and logs the duplicate.
        Assert.Contains("there should never be more than 1 singleton", Run());
    }

    [Fact]
    public void TheDropdownSampleShowsBothValuesOrAsksForASelection()
    {
        Open("DropdownSample");
        Run("click Button");
        // With nothing chosen, the button asks for a selection.
        Assert.Equal("Error: Please make a selection", Get<TextMeshProUGUI>("Text").text);
        Run("set Dropdown 2", "set PlaceholderDropdown 1", "click Button");
        Assert.Equal("Selected values:\n2 - 1", Get<TextMeshProUGUI>("Text").text);
    }
}
