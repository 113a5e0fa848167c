/*
 * Starts the ambient FMOD event on the first entry into an AreaTypeTrigger and sets its "Zone"
 * parameter from that trigger's area type; entering the same trigger again does nothing.
 */
using UnityEngine;

public class AreaTypeChecker : MonoBehaviour
{
    [SerializeField]
    private FMODUnity.StudioEventEmitter ambientEventEmitter;

    private AreaTypeTrigger currentArea;

    private void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent(out AreaTypeTrigger trigger) && currentArea != trigger)
        {
            currentArea = trigger;
            UpdateAmbient();
        }
    }

    private void UpdateAmbient()
    {
        // The emitter is started only when idle, so a change of area adjusts the playing event
        // instead of restarting it.
        if (!ambientEventEmitter.IsPlaying())
        {
            ambientEventEmitter.Play();
        }

        float areaType = 0f;

        // Mapping: Beach 0, Forest 1, and both Mountain and Unknown 2.
        switch (currentArea.CurrentAreaType)
        {
            case AreaTypeTrigger.AreaType.Unknown:
            case AreaTypeTrigger.AreaType.Mountain:
                areaType = 2f;
                break;
            case AreaTypeTrigger.AreaType.Forest:
                areaType = 1f;
                break;
            case AreaTypeTrigger.AreaType.Beach:
                areaType = 0f;
                break;
        }

        ambientEventEmitter.SetParameter("Zone", areaType);
    }
}
