using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The GameObject name doubles as the scene name, so renaming the object changes which scene is
/// loaded additively in Awake.
/// </summary>
public class AreaBounds : MonoBehaviour
{
    [SerializeField]
    private AreaBounds[] neighbourAreas;

    public string AreaScene { get { return gameObject.name; } }
    public AreaBounds[] NeighbourAreas { get { return neighbourAreas; } }

    private GameObject[] rootObjects = new GameObject[0];
    private Scene loadedScene;
    private bool shown;

    private void Awake()
    {
        loadedScene = SceneManager.LoadScene(AreaScene, new LoadSceneParameters(LoadSceneMode.Additive));
    }

    private IEnumerator Start()
    {
        // The load finishes at the end of a frame, which may come after this Start, so the roots
        // wait for it and then take the state last asked for by Show or Hide.
        while (!loadedScene.isLoaded)
        {
            yield return null;
        }

        // Root objects are collected once. Roots added to the scene later are never shown or
        // hidden by this area.
        rootObjects = loadedScene.GetRootGameObjects();
        if (shown)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void Show()
    {
        shown = true;
        for(int i = 0; i < rootObjects.Length; ++i)
        {
            rootObjects[i].SetActive(true);
        }
    }

    public void Hide()
    {
        shown = false;
        for (int i = 0; i < rootObjects.Length; ++i)
        {
            rootObjects[i].SetActive(false);
        }
    }
}
