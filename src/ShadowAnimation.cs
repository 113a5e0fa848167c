/*
 * Fades and shrinks a shadow sprite as a reference object rises above its starting local height.
 * Progress is the rise divided by maxHeight, clamped to 0..1. Alpha goes from 1x to 0.5x of the
 * base and scale from 1x to 0.75x. With maxHeight 0.1, a rise of 0.05 gives progress 0.5, alpha ×
 * 0.75 and scale × 0.875. A position at or below the start leaves the base values unchanged.
 */
using UnityEngine;

public class ShadowAnimation : MonoBehaviour
{
    [SerializeField]
    /// <summary>
    /// Object Y coordinate axis
    /// </summary>
    private Transform referenceObject;
    [SerializeField]
    private SpriteRenderer target;
    [SerializeField]
    private float maxHeight = 0.1f;

    private Vector3 basePosition;
    private Vector3 baseScale;
    private Color baseColor;

    private void Awake() 
    {
        // The base values are captured once, so later changes to the inspector colour or scale are
        // overwritten every frame.
        basePosition = referenceObject.transform.localPosition;
        baseScale = target.transform.localScale;
        baseColor = target.color;
    }

    private void LateUpdate()
    {
        UpdateVisualization();
    }

    private void UpdateVisualization()
    {
        float deltaProgress = (referenceObject.localPosition.y - basePosition.y) / maxHeight;
        float heightProgress = Mathf.Clamp01(deltaProgress);

        Color c = baseColor;
        c.a *= Mathf.Lerp(1f, 0.5f, heightProgress);
        target.color = c;

        target.transform.localScale = baseScale * Mathf.Lerp(1f, 0.75f, heightProgress);
    }
}
