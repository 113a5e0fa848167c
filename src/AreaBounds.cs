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

    private GameObject[] rootObjects;
    private Scene loadedScene;

    private void Awake()
    {
        loadedScene = SceneManager.LoadScene(AreaScene, new LoadSceneParameters(LoadSceneMode.Additive));
    }

    private void Start()
    {
        // Root objects are collected once. Roots added to the scene later are never shown or
        // hidden by this area.
        rootObjects = loadedScene.GetRootGameObjects();
        Hide();
    }

    public void Show()
    {
        for(int i = 0; i < rootObjects.Length; ++i)
        {
            rootObjects[i].SetActive(true);
        }
    }

    public void Hide()
    {
        for (int i = 0; i < rootObjects.Length; ++i)
        {
            rootObjects[i].SetActive(false);
        }
    }
}
