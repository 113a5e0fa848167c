/*
 * A persistent singleton. ChangeScene shows the end-of-demo message, waits 3 s, shows the fade,
 * waits 2 s and then loads the requested scene. Only the surviving instance subscribes to
 * activeSceneChanged, and whenever the active scene becomes "Menu" it loads "Creditos" additively
 * on top.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    public static SceneController Instance;

    public GameObject endDemoMessage;
    public GameObject fade;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            // The return keeps destroyed duplicates from subscribing to the scene-change event.
            return;
        }
        SceneManager.activeSceneChanged += ChangedActiveScene;
    }
   

    private void ChangedActiveScene(Scene arg0, Scene arg1)
    {
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            SceneManager.LoadScene("Creditos", LoadSceneMode.Additive);
        }
    }

    public void ChangeScene(string sceneName)
    {
        StartCoroutine(EndDemoMessage(sceneName));
    }

    IEnumerator EndDemoMessage(string scene)
    {
        endDemoMessage.SetActive(true);
        yield return new WaitForSeconds(3f);
        fade.SetActive(true);
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(scene);
    }
}
