/*
 * Toggles pause on Escape or the resume button. Each call flips isPause, shows or hides the pause
 * menu, and sets Time.timeScale to 0 or 1.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    [Header("PAUSE MENU")]
    public GameObject pauseMenuContainer;
    public Button resumeButton;
    public bool isPause;

    void Awake()
    {
        // The button runs the same toggle rather than a separate resume action.
        resumeButton.onClick.AddListener(Pause);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Pause();
        }
    }

    void Pause()
    {
        isPause = !isPause;
        pauseMenuContainer.SetActive(isPause);
        Time.timeScale = isPause ? 0 : 1;
    }
}
