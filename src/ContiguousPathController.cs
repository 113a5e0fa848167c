/*
 * While the player is inside this tile's trigger and nothing on the PATH layer sits just above it,
 * each of the four direction blocks is shown only when no other ContiguousPathController lies that
 * way, walling off open edges. Player presence comes from trigger callbacks plus a
 * per-physics-step check: FixedUpdate clears checkSuccess and starts PlayerCheck, which one fixed
 * step later clears playerInside unless OnTriggerStay set the flag again. Neighbours are rechecked
 * on enable and every frame. When the player is absent or the tile is covered, all blocks are
 * hidden once. An optional entry block is active exactly while the player is outside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ContiguousPathController : MonoBehaviour
{
    public enum Dir { Up, Right, Down, Left }

    /// <summary>
    /// Each neighbour probe is centred 0.55 units from this tile's position along one direction
    /// vector.
    /// </summary>
    private const float checkDistance = 0.55f;

    /// <summary>
    /// Indices follow Dir and blocksArray order: Up is +Z, Right is +X, Down is -Z and Left is -X.
    /// The Y component is always zero, so neighbours are sought on the same horizontal level.
    /// </summary>
    private readonly Vector3[] dirVectors = new Vector3[]
    {
        new Vector3(0f, 0f, 1f),
        new Vector3(1f, 0f, 0f),
        new Vector3(0f, 0f, -1f),
        new Vector3(-1f, 0f, 0f)
    };

    [SerializeField]
    private GameObject blockUp;

    [SerializeField]
    private GameObject blockRight;

    [SerializeField]
    private GameObject blockDown;

    [SerializeField]
    private GameObject blockLeft;

    [SerializeField]
    private GameObject entryBlock;

    [SerializeField]
    private Vector3 inaccesibleCheckDistance = Vector3.up * 0.5f;

    /// <summary>
    /// Half-extents of each neighbour probe box.
    /// </summary>
    [SerializeField]
    private Vector3 neighborCheckSize = Vector3.one * 0.01f;

    private bool playerInside;

    private GameObject playerObject;

    /// <summary>
    /// Set by OnTriggerEnter and OnTriggerStay and cleared each FixedUpdate, so PlayerCheck can
    /// tell whether the player was still touching during the last physics step.
    /// </summary>
    private bool checkSuccess;

    private GameObject[] blocksArray;

    /// <summary>
    /// Lets CheckNeighbours skip the hiding loop when the blocks are already hidden, instead of
    /// touching them every frame.
    /// </summary>
    private bool blocksEnabled = false;

    private bool useEntryBlock = false;

    /// <summary>
    /// OverlapBoxNonAlloc drops hits beyond this length.
    /// </summary>
    private Collider[] colliderBuffer = new Collider[6];

    /// <summary>
    /// A single cached yield instruction is reused by every PlayerCheck coroutine.
    /// </summary>
    private WaitForFixedUpdate waitForFixedUpdate = new WaitForFixedUpdate();

    private void Awake()
    {
        // The order must match dirVectors, because both arrays are indexed by the same loop
        // counter.
        blocksArray = new GameObject[] { blockUp, blockRight, blockDown, blockLeft };

        // Unity's object-to-bool conversion is true only if the entry block is assigned and alive
        // at Awake. It is not re-evaluated later.
        useEntryBlock = entryBlock;
    }

    private void OnEnable()
    {
        CheckNeighbours();
    }

    private void Update()
    {
        CheckNeighbours();
    }

    private void FixedUpdate()
    {
        // SetActive is called only on a mismatch, so the entry block ends up active exactly when
        // playerInside is false.
        if (useEntryBlock && entryBlock.activeSelf == playerInside) entryBlock.SetActive(!playerInside);
        if (playerInside)
        {
            checkSuccess = false;
            // A new coroutine starts every physics step while the player is inside, and each one
            // resolves one step later.
            StartCoroutine(PlayerCheck());
        }
    }

    private void CheckNeighbours()
    {
        // Exit early when the player is not inside, or when a PATH collider overlaps the point at
        // inaccesibleCheckDistance (0.5 units up by default). That box uses a fixed 0.01
        // half-extent, not neighborCheckSize.
        if (!playerInside || Physics.CheckBox(transform.position + inaccesibleCheckDistance, Vector3.one * 0.01f, Quaternion.identity, Constants.LayerMasks.PATH))
        {
            if (blocksEnabled)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (blocksArray[i] && blocksArray[i].activeSelf) blocksArray[i].SetActive(false);
                }
                blocksEnabled = false;
            }

            return;
        }

        // From here on the blocks count as enabled, so the next early exit will hide them.
        blocksEnabled = true;

        for (int i = 0; i < 4; i++)
        {
            GameObject dirBlock = blocksArray[i];
            // Unassigned directions get no block and no probe.
            if (!dirBlock) continue;

            // Only the first colliderBuffer.Length (six) hits are reported, so further overlaps
            // are not inspected.
            int numHits = Physics.OverlapBoxNonAlloc(transform.position + dirVectors[i] * checkDistance, neighborCheckSize, colliderBuffer, Quaternion.identity, Constants.LayerMasks.PATH);
            bool found = false;
            for (int j = 0; j < numHits && !found; j++)
            {
                // Any hit carrying a ContiguousPathController counts as a neighbour, and the loop
                // stops at the first one.
                found = colliderBuffer[j].TryGetComponent(out ContiguousPathController cpc);
            }

            // The block is active only in directions with no neighbour, and is toggled only when
            // its state differs.
            if (dirBlock.activeSelf == found) dirBlock.SetActive(!found);
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.TryGetComponent(out Player p))
        {
            // Remember which object entered, so that stay and exit events from other colliders are
            // ignored.
            playerInside = true;
            playerObject = col.gameObject;
            // Setting the flag on entry lets the first pending PlayerCheck pass even before
            // OnTriggerStay fires.
            checkSuccess = true;
        }
    }

    private void OnTriggerStay(Collider col)
    {
        if (playerInside && col.gameObject == playerObject)
        {
            checkSuccess = true;
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (playerInside && col.gameObject == playerObject)
        {
            // Clearing this makes the next CheckNeighbours hide all blocks.
            playerInside = false;
        }
    }

    /// <summary>
    /// Repeats the probes of CheckNeighbours in the editor: the cover box is white, and each
    /// direction box is red where a neighbour was found and blue where none was. Direction boxes
    /// are drawn only while the player is inside.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireCube(transform.position + inaccesibleCheckDistance, Vector3.one * 0.01f);


        for (int i = 0; i < 4; i++)
        {
            GameObject dirBlock = null;
            switch (i)
            {
                case 0:
                    dirBlock = blockUp;
                    break;
                case 1:
                    dirBlock = blockRight;
                    break;
                case 2:
                    dirBlock = blockDown;
                    break;
                case 3:
                    dirBlock = blockLeft;
                    break;
            }

            if (!dirBlock || !playerInside) continue;

            int numHits = Physics.OverlapBoxNonAlloc(transform.position + dirVectors[i] * checkDistance, neighborCheckSize, colliderBuffer, Quaternion.identity, Constants.LayerMasks.PATH);
            bool found = false;
            for (int j = 0; j < numHits && !found; j++)
            {
                found = colliderBuffer[j].TryGetComponent(out ContiguousPathController cpc);
            }

            Gizmos.color = found ? Color.red : Color.blue;
            Gizmos.DrawWireCube(transform.position + dirVectors[i] * checkDistance, neighborCheckSize);
        }
    }

    /// <summary>
    /// Waits one physics step, then drops playerInside if no trigger callback renewed checkSuccess
    /// in the meantime. This catches a player lost without an exit event.
    /// </summary>
    private IEnumerator PlayerCheck()
    {
        yield return waitForFixedUpdate;
        if (!checkSuccess) playerInside = false;
    }
}
