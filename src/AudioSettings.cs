/*
 * Runs a settings screen. Sliders set the music and SFX bus volumes, toggles choose English or
 * Spanish, and the screen's scene is unloaded on close. Start loads the stored values from
 * PlayerPrefs, and Update pushes the held volumes to the buses every frame. ApplySettings writes
 * the held values back, while CloseSettings restores the stored ones.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AudioSettings : MonoBehaviour
{
    public string sceneSettings = "Settings";
    /// <summary>
    /// Working volumes, applied to the buses each frame but saved only by ApplySettings.
    /// </summary>
    private float MusicVolume = 0.8f;
    private float SFXVolume = 0.8f; 
    public Slider sMusic;
    public Slider sSFX;
    public Toggle tgg_English;
    public Toggle tgg_Spanish;
    /// <summary>
    /// Language code, 0 for English and 1 for Spanish, saved by ApplySettings.
    /// </summary>
    int checkLang;

    FMOD.Studio.EventInstance SFXVolumeTestEvent;

    FMOD.Studio.Bus Music;
    FMOD.Studio.Bus SFX;
    private void Awake()
    {
        Music = FMODUnity.RuntimeManager.GetBus("bus:/MUSIC");
        SFX = FMODUnity.RuntimeManager.GetBus("bus:/SFX");
        // A footstep event reused as a preview of the SFX level; it is released in OnDestroy.
        SFXVolumeTestEvent = FMODUnity.RuntimeManager.CreateInstance("event:/SFX/FOOTSTEPS/Player Footsteps");

    }

    private void Start()
    {

        sMusic.value = PlayerPrefs.GetFloat("MusicVolume", 0.8f);
        sSFX.value = PlayerPrefs.GetFloat("SFXVolume", 0.8f);

        checkLang = PlayerPrefs.GetInt("Language", 0);
        CheckLanguage(checkLang);

        MusicVolumeLevel(sMusic.value);
        SFXVolumeLevel(sSFX.value);
    }
    private void Update()
    {
        Music.setVolume(MusicVolume);
        SFX.setVolume(SFXVolume);
    }
    private void OnDestroy()
    {
        SFXVolumeTestEvent.release();
    }
    public void MusicVolumeLevel(float newMusicVolume)
    {
        MusicVolume = newMusicVolume;
    }
    public void SFXVolumeLevel(float newSFXVolume)
    {
        SFXVolume = newSFXVolume;

        PLAYBACK_STATE playbackState;
        SFXVolumeTestEvent.getPlaybackState(out playbackState);
        // Starting only when not already playing keeps slider drags from restarting the preview on
        // every change.
        if (playbackState != PLAYBACK_STATE.PLAYING)
        {
            SFXVolumeTestEvent.start();
        }
    }
    public void CloseSettings()
    {
        // Reverts the working values to the saved ones, which Update then pushes to the buses; the
        // SFX call also plays the preview.
        MusicVolumeLevel(PlayerPrefs.GetFloat("MusicVolume", 0.8f));
        SFXVolumeLevel(PlayerPrefs.GetFloat("SFXVolume", 0.8f));

        int tempLang = PlayerPrefs.GetInt("Language", 0);
        ChangeLanguaje(tempLang);

        SceneManager.UnloadSceneAsync(sceneSettings);
    }
    public void ApplySettings()
    {

        PlayerPrefs.SetFloat("MusicVolume", MusicVolume);
        PlayerPrefs.SetFloat("SFXVolume", SFXVolume);
        PlayerPrefs.SetInt("Language", checkLang);

        SceneManager.UnloadSceneAsync(sceneSettings);
    }
    public void ChangeLanguaje(int lang)
    {
        checkLang = lang;
        // Codes other than 0 and 1 are stored in checkLang but leave the locale as it is.
        switch (lang)
        {
            case 0:
                UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale = UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.GetLocale(SystemLanguage.English);
                break;
            case 1:
                //spanish
                UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale = UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.GetLocale(SystemLanguage.Spanish);
                break;
        }
    }
    /// <summary>
    /// Only switches the matching toggle on; it changes neither checkLang nor the locale.
    /// </summary>
    public void CheckLanguage(int lang)
    {
        switch (lang)
        {
            case 0:
                tgg_English.isOn = true;
                break;
            case 1:
                tgg_Spanish.isOn = true;
                break;
        }
    }
}
