/*
 * Runs the main menu. The stored bus volumes are applied at Start, the saved locale is chosen half
 * a second later, and LoadScene swaps the buttons for a progress slider while the game scene
 * loads. LoadAdditiveScene opens another scene on top of the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;


public class MenuController : MonoBehaviour
{

    public string sceneGame;
    public Slider loadGameSlider;
    public GameObject loadGameSliderContainer;
    public GameObject buttonsContainer;

    FMOD.Studio.Bus Music;
    FMOD.Studio.Bus SFX;

    private void Awake()
    {
        Music = FMODUnity.RuntimeManager.GetBus("bus:/MUSIC");
        SFX = FMODUnity.RuntimeManager.GetBus("bus:/SFX");
    }


    private void Start()
    {
        Music.setVolume(PlayerPrefs.GetFloat("MusicVolume", 0.8f));
        SFX.setVolume(PlayerPrefs.GetFloat("SFXVolume", 0.8f));

        int tempLang = PlayerPrefs.GetInt("Language", 0);
        StartCoroutine(CheckLanguage(tempLang));
    }
    public void LoadScene()
    {
        buttonsContainer.SetActive(false);
        loadGameSliderContainer.SetActive(true);
        StartCoroutine(LoadingGame());
    }

    IEnumerator LoadingGame()
    {
        // The scene loads in single mode, so the menu scene, and this coroutine with it, ends when
        // the game scene takes over.
        AsyncOperation loadGame = SceneManager.LoadSceneAsync(sceneGame);

        // The slider follows the operation's progress from 0 toward 1, updated once per frame.
        while(loadGame.progress < 1)
        {
            loadGameSlider.value = loadGame.progress;
            yield return new WaitForEndOfFrame();
        }
    }
    public void LoadAdditiveScene(string nextScene)
    {
        SceneManager.LoadScene(nextScene, LoadSceneMode.Additive);
    }

    IEnumerator CheckLanguage(int lang)
    {
        yield return new WaitForSeconds(0.5f);

        // Language codes: 0 is English and 1 is Spanish; any other value keeps the current locale.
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
}
