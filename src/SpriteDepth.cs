/*
 * Computes a 2D sorting order from an object's position relative to a shared origin, then writes
 * it to whichever SpriteRenderer, SortingGroup and TilemapRenderer are assigned. It runs in edit
 * mode too, recomputing on enable and on inspector changes. It registers with
 * SpriteDepthOriginManager so that setting a new origin re-sorts it.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Tilemaps;

[ExecuteAlways]
public class SpriteDepth : MonoBehaviour
{
    [SerializeField] SpriteRenderer spriteRenderer;
    [SerializeField] SortingGroup sortingGroup;
    [SerializeField] TilemapRenderer tilemapRenderer;
    [SerializeField] Transform pivot;
    [SerializeField] int offset;

    int yPos;
    int zPos;

    int sortingOrder;

    public int Offset
    {
        get => offset;
        set => offset = value;
    }
    
    private void OnEnable()
    {
        if(SpriteDepthOriginManager.Instance)
            SpriteDepthOriginManager.Instance.RegisterSpriteDepth(this);
        UpdateVisualization();
    }

    private void OnDisable()
    {
        if(SpriteDepthOriginManager.Instance)
            SpriteDepthOriginManager.Instance.UnRegisterSpriteDepth(this);
    }

    private void OnValidate()
    {
        if (!spriteRenderer)
        {
            // Missing references are filled from the same GameObject. A missing pivot falls back
            // to this object's own Transform.
            TryGetComponent(out spriteRenderer);
        }

        if (!sortingGroup)
        {
            TryGetComponent(out sortingGroup);
        }

        if (!tilemapRenderer)
        {
            TryGetComponent(out tilemapRenderer);
        }

        if (!pivot)
        {
            TryGetComponent(out pivot);
        }

        UpdateVisualization();
    }

    public void UpdateVisualization()
    {
        var sortingPosition = pivot ? pivot.position : transform.position;
        // When no manager exists, the root transform's position serves as the origin.
        sortingPosition -= SpriteDepthOriginManager.Instance
            ? SpriteDepthOriginManager.Instance.Origin
            : transform.root.position;
        // Rounding to three decimals keeps float noise from changing the floor and round results
        // below.
        sortingPosition.y = Mathf.Round(sortingPosition.y * 1000) / 1000f;
        sortingPosition.z = Mathf.Round(sortingPosition.z * 1000) / 1000f;

        var cellSize = 10;
        var resolution = 10;

        // Worked example: for y = 0.32 and z = -1, yPos = floor(3.2) = 3 and zPos = round(10 +
        // 3.2) * 10 = 130, so the order is 133 + offset. Note that y feeds both terms.
        yPos = Mathf.FloorToInt(sortingPosition.y * resolution);
        zPos = Mathf.RoundToInt(-sortingPosition.z * cellSize + sortingPosition.y * resolution) * 10;

        sortingOrder = yPos + zPos + offset;
        // Clamped to the 16-bit range that Unity sorting orders accept.
        sortingOrder = Mathf.Clamp(sortingOrder, short.MinValue, short.MaxValue);

        if (spriteRenderer)
        {
            spriteRenderer.sortingOrder = sortingOrder;
        }

        if (sortingGroup)
        {
            sortingGroup.sortingOrder = sortingOrder;
        }

        if (tilemapRenderer)
        {
            tilemapRenderer.sortingOrder = sortingOrder;
        }
    }
}
