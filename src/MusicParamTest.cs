/*
 * Drives the FMOD music event's parameters from debug keys and publishes its timeline position for
 * beat timing. Awake keeps the first instance and starts the emitter. Each Update reads F1 and F2,
 * eases every parameter toward 0 or 1 over transitionTime seconds, pushes all seven values to the
 * emitter, and then copies the event's timeline position into BeatManager.
 */
using FMODUnity;
using UnityEngine;

public class MusicParamTest : MonoBehaviour
{
    [SerializeField] StudioEventEmitter eventEmitter;
    [SerializeField] int puzzlesCompleted;
    [SerializeField] bool playBeat;
    [SerializeField][Range(0, 1)] float beat;
    [SerializeField] float transitionTime = 0.5f;
    [SerializeField][Range(0, 1)] float puzzle01_Complete;
    [SerializeField][Range(0, 1)] float puzzle02_Complete;
    [SerializeField][Range(0, 1)] float puzzle03_Complete;
    [SerializeField][Range(0, 1)] float puzzle04_Complete;
    [SerializeField][Range(0, 1)] float puzzle05_Complete;
    [SerializeField][Range(0, 1)] float puzzle06_Complete;
    
    static MusicParamTest instance;
    
    public bool PlayBeat
    {
        get => playBeat;
        set => playBeat = value;
    }

    private void Awake()
    {
        // A later copy destroys its own GameObject before calling Play, so only the first copy
        // starts the music.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }

        eventEmitter.Play();
        instance = this;
    }

    private void Update()
    {
        if (Input.GetKeyDown (KeyCode.F1))
        {
            // Counts 0 to 6 and then wraps: 6 + 1 = 7, and 7 % 7 = 0, which fades all six puzzle
            // layers back out.
            puzzlesCompleted = (puzzlesCompleted + 1) % 7;
        }
        
        if (Input.GetKeyDown (KeyCode.F2))
        {
            playBeat = !playBeat;
        }
        
        // Each frame moves the value by deltaTime / transitionTime. With 0.5 s at 60 fps a step is
        // about 0.033, so 0 reaches 1 in half a second, and Clamp01 stops it at either end.
        beat = Mathf.Clamp01(beat + (playBeat ? 1 : -1) * Time.deltaTime / transitionTime);
        // Puzzle layer n fades in while puzzlesCompleted is at least n. With three completed,
        // layers one to three rise to 1 and layers four to six fall to 0.
        puzzle01_Complete = Mathf.Clamp01(puzzle01_Complete + (puzzlesCompleted >= 1 ? 1 : -1) * Time.deltaTime / transitionTime);
        puzzle02_Complete = Mathf.Clamp01(puzzle02_Complete + (puzzlesCompleted >= 2 ? 1 : -1) * Time.deltaTime / transitionTime);
        puzzle03_Complete = Mathf.Clamp01(puzzle03_Complete + (puzzlesCompleted >= 3 ? 1 : -1) * Time.deltaTime / transitionTime);
        puzzle04_Complete = Mathf.Clamp01(puzzle04_Complete + (puzzlesCompleted >= 4 ? 1 : -1) * Time.deltaTime / transitionTime);
        puzzle05_Complete = Mathf.Clamp01(puzzle05_Complete + (puzzlesCompleted >= 5 ? 1 : -1) * Time.deltaTime / transitionTime);
        puzzle06_Complete = Mathf.Clamp01(puzzle06_Complete + (puzzlesCompleted >= 6 ? 1 : -1) * Time.deltaTime / transitionTime);
        
        eventEmitter.SetParameter("Beat", beat);
        eventEmitter.SetParameter("Puzzle01_Complete", puzzle01_Complete);
        eventEmitter.SetParameter("Puzzle02_Complete", puzzle02_Complete);
        eventEmitter.SetParameter("Puzzle03_Complete", puzzle03_Complete);
        eventEmitter.SetParameter("Puzzle04_Complete", puzzle04_Complete);
        eventEmitter.SetParameter("Puzzle05_Complete", puzzle05_Complete);
        eventEmitter.SetParameter("Puzzle06_Complete", puzzle06_Complete);
        
        // FMOD reports the timeline position in milliseconds. BeatManager.Instance must exist,
        // because this copy runs every frame.
        eventEmitter.EventInstance.getTimelinePosition(out var timePosition);
        BeatManager.Instance.TimelinePosition = timePosition;
    }
}
