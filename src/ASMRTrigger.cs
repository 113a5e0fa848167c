/*
 * Drives the "Shown" bool of an assigned Animator and exposes a serialized AutoInteract flag for
 * IInteractableTrigger.
 */
using UnityEngine;

public class ASMRTrigger : MonoBehaviour, IInteractableTrigger
{
    [SerializeField]
    private Animator animator;


    [SerializeField]
    private bool autoInteract;
    public bool AutoInteract { get { return autoInteract; } }

    public void ShowASMR()
    {
        animator.SetBool("Shown", true);
    }

    public void HideASMR()
    {
        animator.SetBool("Shown", false);
    }
}
