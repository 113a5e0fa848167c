/*
 * Starts a Yarn dialogue for this element. ShowDialogue freezes the Player, activates the dialogue
 * system and starts nodeName after half a second. The "CloseDialogue" command hides the dialogue
 * again and raises OnHideDialogue. Start registers the commands, creates the NPC talk sound and
 * picks the line provider from the saved language, and OnEnable places the line and options panels
 * whenever the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;
using UnityEngine.Events;

public class DialogueElement : MonoBehaviour
{

    public GameObject DSystemObs;
    public RectTransform LineGO;
    public GameObject OptionsGO;
    public GameObject target;
    public Camera cam;
    public float offssetX;
    public float offssetY;
    public string nodeName;
    public LineProviderBehaviour LineProvEnglish;
    public LineProviderBehaviour LineProvSpanish;

    DialogueRunner dr;
    bool activateDialogue;
    FMOD.Studio.EventInstance instance;
    Player player;

    public UnityEvent OnHideDialogue;

    // Start is called before the first frame update
    void Start()
    {
        instance = FMODUnity.RuntimeManager.CreateInstance("event:/SFX/NPC/NPC TALK");

        activateDialogue = true;
        dr = DSystemObs.GetComponent<DialogueRunner>();
        dr.AddCommandHandler("CloseDialogue", HideDialogue);
        dr.AddCommandHandler("PlaySoundDialogue", PlaySoundDialogue);

        int tempLang = PlayerPrefs.GetInt("Language", 0);
        CheckLanguage(tempLang);
    }
    private void OnEnable()
    {
        Vector3 target_position = target.transform.position;
        // Falls back to the object named "Main Camera" when no camera is assigned.
        if ( cam == null)
        {
            GameObject camObject = GameObject.Find("Main Camera");
            cam = camObject.GetComponent<Camera>();
        }

        Vector3 cam_postion = cam.WorldToScreenPoint(target_position);
        // The fixed offsets replace the projected x and y, so both panels sit at (offssetX,
        // offssetY) with the projected depth as z.
        cam_postion.x = offssetX;
        cam_postion.y = offssetY; 

        LineGO.transform.localPosition = cam_postion;
        OptionsGO.transform.localPosition = cam_postion;

    }

    public void ShowDialogue()
    {
        player = FindObjectOfType<Player>();
        player.onWaiting = true;

        DSystemObs.SetActive(true);
        StartCoroutine(StartD());
    }
    IEnumerator StartD()
    {
        yield return new WaitForSeconds(0.5f);
        // activateDialogue stays false from here until HideDialogue, so repeated ShowDialogue
        // calls start the node only once.
        if (activateDialogue)
        {
            activateDialogue = false;
            dr.StartDialogue(nodeName);
        }
    }
    public void HideDialogue()
    {
        // Only ShowDialogue looks up player, so it can be null here.
        if (player != null)
        {
            player.onWaiting = false;
        }

        DSystemObs.SetActive(false);
        activateDialogue = true;
        OnHideDialogue.Invoke();
    }
    public void PlaySoundDialogue()
    {
        instance.start();
    }
    public void CheckLanguage(int lang)
    {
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
