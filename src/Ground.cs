/*
 * Tags an object with a surface type, which GroundTypeCheck reads through Type to pick footstep
 * sounds.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
    public enum GroundType
    {
        Unknown,
        Sand,
        Grass,
        Wood,
        Concrete
    }

    [SerializeField]
    private GroundType type;
    public GroundType Type
    {
        get { return type;}
    }
}
