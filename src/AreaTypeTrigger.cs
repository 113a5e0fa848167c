/*
 * Holds an area type set in the Inspector, which AreaTypeChecker reads.
 */
using UnityEngine;

public class AreaTypeTrigger : MonoBehaviour
{
    public enum AreaType { Unknown, Mountain, Forest, Beach }
    [SerializeField]
    private AreaType areaType;

    public AreaType CurrentAreaType { get { return areaType; } }
}
