/*
 * Re-sorts the SpriteDepth on this GameObject every LateUpdate, in edit mode too, so moving
 * objects sort by their position after Update has moved them.
 */
using UnityEngine;

[ExecuteAlways]
public class SpriteDepthUpdate : MonoBehaviour
{
    [SerializeField] SpriteDepth spriteDepth;

    private void OnValidate()
    {
        if (!spriteDepth)
        {
            TryGetComponent(out spriteDepth);
        }
    }

    private void LateUpdate()
    {
        if (spriteDepth)
        {
            spriteDepth.UpdateVisualization();
        }
    }
}
