/*
 * Unloads the credits scene named by sceneCredits when closeCredits is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsController : MonoBehaviour
{
    public string sceneCredits = "Creditos";
    public void closeCredits()
    {
        SceneManager.UnloadSceneAsync(sceneCredits);
    }
}
