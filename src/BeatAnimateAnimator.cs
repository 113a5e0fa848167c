/*
 * Fires a random "pulse" animation on most beats of BeatManager's timeline, and a "beat" animation
 * when OnBlockMoved is called near a beat. The next pulse skips a beat that OnBlockMoved has
 * already animated, so one beat does not get both. Each animation happens with a chance of
 * chanceToAnimate.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class BeatAnimateAnimator : MonoBehaviour
{
    [Header("Setup")]
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private string pulseTrigger = "Pulse";
    [FormerlySerializedAs("trigger"), SerializeField]
    private string beatTrigger = "Beat";
    [SerializeField, Range(0, 1)] private float beatOffset;

    [Header("Settings")]
    [SerializeField]
    private float beatMultiplier = 1;
    private float chanceToAnimate = 0.75f;

    // Runtime values:
    private int pulseTriggerHash;
    private int beatTriggerHash;
    private int lastBeat = 0;
    /// <summary>
    /// The closest beat already animated by OnBlockMoved, or -1 once a beat boundary passes.
    /// </summary>
    private int playedBeat = 0;

    private void Awake()
    {
        pulseTriggerHash = Animator.StringToHash(pulseTrigger);
        beatTriggerHash = Animator.StringToHash(beatTrigger);

        lastBeat = GetCurrentBeat();
    }

    private void OnValidate()
    {
        if (!animator)
        {
            gameObject.TryGetComponent(out animator);
        }
    }

    private void Update()
    {
        int currentBeat = GetCurrentBeat();
        if (lastBeat != currentBeat)
        {
            lastBeat = currentBeat;

            // Skips the pulse when OnBlockMoved has claimed this beat; the claim is then cleared
            // either way.
            if (playedBeat != currentBeat)
            {
                if (Random.value <= chanceToAnimate)
                {
                    ShowPulse();
                }
            }
            playedBeat = -1;
        }
    }

    private int GetCurrentBeat()
    {
        int timelinePosition = (int)(BeatManager.Instance.TimelinePosition * beatMultiplier);
        float beatDuration = BeatManager.Instance.BeatDuration;

        // Example: timeline 2000 ms, multiplier 1, 90 BPM (666.67 ms per beat) and offset 0 give
        // 2000 / 666.67 = 3, so beat 3.
        int currentBeat = Mathf.FloorToInt(timelinePosition / beatDuration - beatOffset);
        return currentBeat;
    }

    private void ShowPulse()
    {
        animator.SetTrigger(pulseTriggerHash);
    }

    private void ShowBeat()
    {
        animator.SetTrigger(beatTriggerHash);
    }

    public void OnBlockMoved()
    {
        BeatManager.Instance.GetClosestBeat(beatMultiplier, beatOffset, out int closestBeat, out float beatDistance);

        float beatDuration = BeatManager.Instance.BeatDuration;

        // Counts as on the beat only within half a scaled beat, e.g. under 333.33 ms at 90 BPM and
        // multiplier 1.
        if (beatDistance < beatDuration * beatMultiplier / 2f)
        {
            playedBeat = closestBeat;

            if (Random.value <= chanceToAnimate)
            {
                ShowBeat();
            }
        }
    }
}
