/*
 * Holds setup data for a terrain block built from three stacked tilemap grids. It stores a size,
 * the bottom, middle and top grids and tilemaps, a top pivot and proxy, a top-tile prefab with its
 * container, and palette coordinates for each tile role. The class declares fields and no
 * behaviour, so all of it is inspector-set data.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class TerrainBlock : MonoBehaviour
{
    [SerializeField] Vector3Int size;

    [Header("References")]
    [SerializeField] Transform botGrid;
    [SerializeField] Transform midGrid;
    [SerializeField] Transform topGrid;
    [SerializeField] Transform topPivot;
    [SerializeField] Transform proxy;

    [SerializeField] Tilemap botTilemap;
    [SerializeField] Tilemap midTilemap;
    [SerializeField] Tilemap topTilemap;

    [Header("Prefabs")]
    [SerializeField] Transform prefabContainer;
    [SerializeField] GameObject topTilePrefab;

    [Header("Tiles")]
    [SerializeField] GameObject palette;
    /// <summary>
    /// Each Vector2Int gives a tile's coordinates within the palette. The top and mid sets have one
    /// tile for each cell of a 3-by-3 pattern, and the bottom set covers only its top row.
    /// </summary>
    [SerializeField] Vector2Int topTL;
    [SerializeField] Vector2Int topTM;
    [SerializeField] Vector2Int topTR;
    [SerializeField] Vector2Int topML;
    [SerializeField] Vector2Int topMM;
    [SerializeField] Vector2Int topMR;
    [SerializeField] Vector2Int topBL;
    [SerializeField] Vector2Int topBM;
    [SerializeField] Vector2Int topBR;
    [SerializeField] Vector2Int midTL;
    [SerializeField] Vector2Int midTM;
    [SerializeField] Vector2Int midTR;
    [SerializeField] Vector2Int midML;
    [SerializeField] Vector2Int midMM;
    [SerializeField] Vector2Int midMR;
    [SerializeField] Vector2Int midBL;
    [SerializeField] Vector2Int midBM;
    [SerializeField] Vector2Int midBR;
    [SerializeField] Vector2Int botTL;
    [SerializeField] Vector2Int botTM;
    [SerializeField] Vector2Int botTR;

    [SerializeField] Vector2Int topOne;
    [SerializeField] Vector2Int midOne;
    [SerializeField] Vector2Int botOne;

    /// <summary>
    /// Room for nine colliders, for overlap queries that allocate nothing.
    /// </summary>
    private Collider[] colliderBuffer = new Collider[9];
}
