using UnityEngine;

/// <summary>
/// Marks a trigger as water: a tetromino entering it splashes and may sink.
/// </summary>
public class WaterTrigger : MonoBehaviour
{
}
