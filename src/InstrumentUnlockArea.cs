/*
 * An interactable that grants an instrument. Player marks the instrument unlocked, then calls
 * ShowAnimation, which stores the player and fires the area's "Run" trigger. ShowPlayerAnimation
 * and SequenceFinished act on that stored player, so they rely on ShowAnimation having run first.
 * SequenceFinished returns control through AnimationFinished and optionally shows the ASMR view.
 */
using UnityEngine;

public class InstrumentUnlockArea : MonoBehaviour, IInteractableTrigger
{
    [SerializeField]
    private Player.Instruments instrument;

    [SerializeField]
    private bool autoInteract = false;
    public bool AutoInteract
    {
        get
        {
            return autoInteract;
        }
    }

    public Player.Instruments Instrument
    {
        get
        {
            return instrument;
        }
    }

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private bool showASMR;

    [SerializeField]
    private ASMRController aSMRController;

    private Player currentPlayer;

    public void ShowAnimation(Player player)
    {
        currentPlayer = player;

        animator.SetTrigger("Run");
    }

    public void ShowPlayerAnimation()
    {
        // The enum value (0 to 2) tells the player's animator which instrument was received.
        currentPlayer.Animator.SetInteger("instrument", (int)instrument);
        currentPlayer.Animator.SetTrigger("InstrumentGet");
    }

    public void SequenceFinished()
    {
        currentPlayer.AnimationFinished();

        if (showASMR)
        {
            aSMRController.Show();
        }
    }
}
