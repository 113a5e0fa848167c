/*
 * Picks the dialogue runner's line provider at Start from the language saved under "Language",
 * which defaults to 0: 0 is English and 1 is Spanish.
 */
using UnityEngine;
using Yarn.Unity;

public class CheckLine : MonoBehaviour
{
    public DialogueRunner dr;
    public LineProviderBehaviour LineProvEnglish;
    public LineProviderBehaviour LineProvSpanish;

    // Start is called before the first frame update
    void Start()
    {
        int tempLang = PlayerPrefs.GetInt("Language", 0);
        CheckLanguage(tempLang);
    }

    public void CheckLanguage(int lang)
    {
        // Any other value leaves the runner's current provider in place.
        switch (lang)
        {
            case 0:
                dr.lineProvider = LineProvEnglish;
                break;
            case 1:
                dr.lineProvider = LineProvSpanish;
                break;
        }
    }
}
