/*
 * Runs an animator sequence for a player. Run fires the "Run" trigger and stores the finish
 * callback, and SequenceFinished later calls that callback and then the onSequenceFinish event.
 * PlayAudio and the player animation methods act between those two calls, and the player methods
 * rely on the player stored by Run.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class AnimationSequenceInteractable : MonoBehaviour, IInteractableTrigger
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private bool autoInteract;
    [SerializeField]
    private FMODUnity.StudioEventEmitter[] audios;
    [SerializeField]
    private UnityEvent onSequenceRun;
    [SerializeField]
    private UnityEvent onSequenceFinish;
    public bool AutoInteract { get { return autoInteract; } }

    private Action sequenceFinishedCallback;
    private Player currentPlayer;

    public void Run(Player player, Action onFinish)
    {
        currentPlayer = player;
        animator.SetTrigger("Run");

        onSequenceRun?.Invoke();

        sequenceFinishedCallback = onFinish;
    }

    public void SequenceFinished()
    {
        sequenceFinishedCallback?.Invoke();
        onSequenceFinish?.Invoke();
    }

    public void PlayAudio(int id)
    {
        // id indexes the audios array, so it must lie from 0 to audios.Length - 1.
        audios[id].Play();
    }

    public void ShowPetAnimation()
    {
        currentPlayer.Animator.SetTrigger("Pet");
    }

    public void ShowWakeUpAnimation()
    {
        currentPlayer.Animator.SetTrigger("WakeUp");
    }
}
