/*
 * Pressing X toggles the virtual camera's orthographic size between baseZoom and increasedZoom,
 * eased over duration seconds.
 */
using Cinemachine;
using UnityEngine;

public class CameraZoomAnimation : MonoBehaviour
{
    [SerializeField]
    private CinemachineVirtualCamera virtualCamera;
    [SerializeField]
    private float baseZoom;
    [SerializeField]
    private float increasedZoom;
    [SerializeField]
    private float duration = 3;

    private float progress = 0;
    private bool zoomed = false;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.X)) zoomed = !zoomed;
        // progress moves toward 1 while zoomed and toward 0 otherwise, at 1/duration per second,
        // clamped to the range 0 to 1.
        progress = Mathf.Clamp01(progress + Time.deltaTime / duration * (zoomed ? 1 : -1));

        var lens = virtualCamera.m_Lens;
        lens.OrthographicSize = Mathf.Lerp(baseZoom, increasedZoom, Mathf.SmoothStep(0, 1, InvSqr(progress)));
        virtualCamera.m_Lens = lens;
    }

    /// <summary>
    /// Eases out: p = 0.5 gives 0.75.
    /// </summary>
    float InvSqr(float p) { return 1 - (1 - p) * (1 - p); }
}
