/*
 * Shows and hides an animated panel through the Animator's "Shown" bool, setting the Player's
 * onWaiting flag while it is up; pressing Space closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ASMRController : MonoBehaviour
{
    private Animator animator;

    /// <summary>
    /// Keeps Show and Hide from repeating, and Hide can use player because only an earlier Show
    /// sets isShowing.
    /// </summary>
    private bool isShowing;

    Player player;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Hide();
        }
    }

    public void Show()
    {
        if (!isShowing)
        {
            player = FindObjectOfType<Player>();
            player.onWaiting = true;

            isShowing = true;

            animator.SetBool("Shown", true);
        }
    }

    public void Hide()
    {
        if (isShowing)
        {
            player.onWaiting = false;

            isShowing = false;

            animator.SetBool("Shown", false);
        }
    }
}
