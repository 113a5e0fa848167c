/*
 * Holds the tempo and the current timeline position in milliseconds, and finds the beat nearest to
 * that position for a given tempo multiplier and offset.
 */
using UnityEngine;

public class BeatManager : PrefabSingleton<BeatManager>
{
    [SerializeField]
    private float bpm = 90;
    public float BPM => bpm;

    /// <summary>
    /// Milliseconds per beat, e.g. 60000 / 90 = 666.67.
    /// </summary>
    public float BeatDuration => 60000 / BPM;

    private int timelinePosition;
    public int TimelinePosition { get => timelinePosition; set => timelinePosition = value; }

    public void GetClosestBeat(float tempoMultiplier, float beatOffset, out int beat, out float beatDist)
    {
        int timelinePosition = (int)(BeatManager.Instance.TimelinePosition * tempoMultiplier);
        float beatDuration = BeatDuration;

        // Example: position 1000 with 666.67 ms beats and offset 0 gives 1.5, so the candidates
        // are beats 1 and 2, each 333.33 ms away; the tie goes to beat 2.
        int beatLow = Mathf.FloorToInt(timelinePosition / beatDuration - beatOffset);
        int beatHigh = Mathf.CeilToInt(timelinePosition / beatDuration - beatOffset);
        float distLow = Mathf.Abs((beatLow + beatOffset) * beatDuration - timelinePosition);
        float distHigh = Mathf.Abs((beatHigh + beatOffset) * beatDuration - timelinePosition);

        // Float rounding splits a halfway tie by a hair, so a tenth of a millisecond counts as a tie.
        if (distLow < distHigh - 0.1f)
        {
            beat = beatLow;
            beatDist = distLow;
        }
        else
        {
            beat = beatHigh;
            beatDist = distHigh;
        }
    }
}
