/*
 * Moves colored tetromino pieces on a grid in time with the music, and links same-colored pieces
 * into groups that move together. A Player calls EnableControl, then TryMove for each input, then
 * QueueRelease. FixedUpdate eases each moving piece toward its target, smoothly on a beat hit and
 * along badBeatAnimation otherwise, then carries the player's character along. Update probes the
 * six neighbours of a resting piece and joins resting pieces of the same color both ways. Rewind
 * puts the piece back at its starting position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class TetrominoController : MonoBehaviour, IRewindObserver
{
    public enum TetrominoColor
    {
        UNKNOWN,
        BLUE,
        ORANGE,
        RED,
        PURPLE,
        WHITE
    }

    [SerializeField] TetrominoColor color;

    [SerializeField] TetrominoBlock block;

    /// <summary>
    /// The distance to the closest beat must be below onBeatMargin × BeatDuration × 0.5. For
    /// example, 0.15 × 0.5 × 0.5 = 0.0375.
    /// </summary>
    [SerializeField] float onBeatMargin = 0.15f;
    [SerializeField] float moveTime = 0.5f;
    [SerializeField] float moveBadTime = 1.2f;

    [SerializeField] AnimationCurve badBeatAnimation;

    [Header("Audio")]
    [SerializeField] StudioEventEmitter blockSplash;
    [SerializeField] Events.GameEvent moveEvent;

    [Header("References")]
    [SerializeField] Transform center;

    // Puzzle
    Rigidbody rb;
    bool onGround = true;
    Vector3 initialPosition;

    // Movement
    Vector3 moveStartPosition;
    Vector3 moveEndPosition;
    float moveTimePassed;
    bool moving;

    // Water
    bool onWater;
    bool startOnWater;

    // Control
    bool controlled;
    Player player;
    Vector3 characterAnchor;
    bool releaseQueued;

    // Game Feel
    bool goodBeat;

    // Connections
    HashSet<GameObject> cubeObjects;
    HashSet<TetrominoController> connectedBlocks = new HashSet<TetrominoController>();
    TetrominoController[] connections = new TetrominoController[6];
    /// <summary>
    /// Indices come in opposite pairs: 0/1 forward and back, 2/3 left and right, 4/5 up and down.
    /// Vertical steps are half a unit.
    /// </summary>
    Vector3[] connectionDirections = new Vector3[6]
    {
        Vector3.forward,
        Vector3.back,
        Vector3.left,
        Vector3.right,
        new Vector3(0, 0.5f, 0),
        new Vector3(0, -0.5f, 0)
    };
    FixedJoint[] joints = new FixedJoint[6];

    WaitForFixedUpdate waitForFixedUpdate = new WaitForFixedUpdate();
    Collider[] colliderBuffer = new Collider[4];
    RaycastHit[] rayHitBuffer = new RaycastHit[4];

    /// <summary>
    /// Beat index of the last on-beat move, so that each beat scores only once.
    /// </summary>
    int lastBeat = -1;

    /// <summary>
    /// BLUE and UNKNOWN map to Flute explicitly, and WHITE reaches the final return, which is also
    /// Flute.
    /// </summary>
    public Player.Instruments Instrument
    {
        get
        {
            switch (color)
            {
                case TetrominoColor.UNKNOWN:
                    return Player.Instruments.Flute;
                case TetrominoColor.BLUE:
                    return Player.Instruments.Flute;
                case TetrominoColor.ORANGE:
                    return Player.Instruments.Harp;
                case TetrominoColor.RED:
                    return Player.Instruments.Sax;
                case TetrominoColor.PURPLE:
                    return Player.Instruments.Sax;
            }

            return Player.Instruments.Flute;
        }
    }

    public Rigidbody currentRigidbody => rb;

    /// <summary>
    /// A squared speed under 0.001 means a speed under about 0.032 units per second.
    /// </summary>
    public bool IsStopped => !moving && rb.velocity.sqrMagnitude < 0.001f;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        cubeObjects = new HashSet<GameObject>();

        StoreState();
    }

    private void StoreState()
    {
        initialPosition = rb.position;
    }

    /// <summary>
    /// Clears control without calling ReturnPlayerControl, and leaves existing connections and
    /// joints in place. Both the transform and the Rigidbody positions are written, so the piece
    /// jumps back at once.
    /// </summary>
    public void Rewind()
    {
        player = null;
        releaseQueued = false;
        controlled = false;

        moving = false;
        moveTimePassed = 0;

        onWater = false;
        onGround = true;
        block.SetOnWater(false);
        block.SetControlled(false);

        rb.isKinematic = true;
        rb.transform.position = initialPosition;
        rb.position = initialPosition;
        rb.velocity = Vector2.zero;
    }

    private void FixedUpdate()
    {
        if (controlled)
        {
            // While controlled, the piece is non-kinematic, so physics and its fixed joints act on
            // it.
            rb.isKinematic = false;
            if (!moving)
            {
                // A queued release takes effect only between moves and while onGround is true.
                if (releaseQueued && onGround)
                {
                    DisableControl();
                }
            }
            else
            {
                var currentMoveTime = goodBeat ? moveTime : moveBadTime;


                // Both endpoints take the current height at each step, so only x and z are
                // interpolated and physics decides y.
                moveStartPosition.y = moveEndPosition.y = rb.position.y;
                if (moveTimePassed < currentMoveTime)
                {
                    // t is taken before the increment, so the first step uses t = 0. With moveTime
                    // 0.5 and fixedDeltaTime 0.02, 25 steps run up to t = 0.96, and the next step
                    // snaps.
                    float t = moveTimePassed / currentMoveTime;
                    moveTimePassed += Time.fixedDeltaTime;

                    rb.MovePosition(Vector3.Lerp(moveStartPosition, moveEndPosition,
                        goodBeat ? Mathf.SmoothStep(0, 1, t) : badBeatAnimation.Evaluate(t)));
                }
                else
                {
                    // A good beat ends exactly on the target, while a bad beat ends back at the
                    // start, so an off-beat move leaves the piece where it was.
                    rb.MovePosition(goodBeat ? moveEndPosition : moveStartPosition);
                    moveTimePassed = 0;
                    moving = false;
                }
            }

            // The coroutine waits for the physics step, so the character is placed after the
            // rigidbody has moved. A new coroutine starts on every step.
            StartCoroutine(UpdateCharacterPosition());
        }
        else
        {
            rb.isKinematic = true;
            rb.velocity = Vector2.zero;
        }
    }

    private void Update()
    {
        // Joins are sought only while this piece is at rest.
        if (!moving && rb.velocity.sqrMagnitude < 0.001f)
        {
            CheckAdjacentBlocks();
        }
    }

    private bool CanMove(int dirIndex, GameObject playerObj)
    {
        // A direction that already holds a joined piece counts as free, because that neighbour
        // moves as part of the same group.
        if (connections[dirIndex] != null)
            return true;

        // Checks a 0.9 × 0.2 × 0.9 box at the neighbouring cell on the Proxy layer. Anything found
        // there other than the player's character blocks the move.
        var collidersFound =
            Physics.OverlapBoxNonAlloc(block.Center.position + connectionDirections[dirIndex],
                new Vector3(0.45f, 0.1f, 0.45f),
                colliderBuffer, Quaternion.identity, Constants.LayerMasks.PROXY);

        for (int i = 0; i < collidersFound; i++)
        {
            if (colliderBuffer[i].gameObject != playerObj)
            {
                return false;
            }
        }

        return true;
    }

    void Move(int dirIndex, bool isGoodBeat)
    {
        moving = true;
        goodBeat = isGoodBeat;

        moveStartPosition = rb.position;
        moveEndPosition = rb.position + connectionDirections[dirIndex];

        // x and z are rounded to whole units to keep pieces on the grid, but y is not. For
        // example, x 2.98 plus 1 to the right gives 4.
        moveEndPosition.x = Mathf.Round(moveEndPosition.x);
        moveEndPosition.z = Mathf.Round(moveEndPosition.z);
    }

    public bool TryMove(int dirIndex)
    {
        if (moving)
            return false;

        var canMove = true;

        // Group is rebuilt before the check so joins made since the last move are checked and
        // move too.
        connectedBlocks.Clear();
        GetConnectedBlocks(ref connectedBlocks);

        foreach (var block in connectedBlocks)
        {
            // Requires player to have been set by EnableControl on this piece. Every piece in the
            // group must pass, or none of them moves.
            canMove = block.CanMove(dirIndex, player.CharacterController.gameObject);
            if (canMove == false)
                break;
        }

        if (canMove)
        {
            // One beat check covers the whole group, so every piece uses the same timing.
            var onBeat = CheckOnBeat();

            foreach (var block in connectedBlocks)
            {
                block.Move(dirIndex, onBeat);
            }

            if (onBeat)
            {
                moveEvent.Raise();
            }

            return true;
        }

        return false;
    }

    bool CheckOnBeat()
    {
        BeatManager.Instance.GetClosestBeat(1f, 0f, out var beat, out var distance);
        var beatTime = BeatManager.Instance.BeatDuration;
        // Checking beat != lastBeat stops two moves from both scoring on the same beat.
        if (beat != lastBeat && distance < onBeatMargin * beatTime * 0.5f)
        {
            lastBeat = beat;
            return true;
        }

        return false;
    }

    IEnumerator UpdateCharacterPosition()
    {
        yield return waitForFixedUpdate;
        if (player != null)
            player.CharacterController.transform.position = transform.TransformPoint(characterAnchor);
    }

    public void QueueRelease()
    {
        releaseQueued = true;
    }

    public void EnableControl(Player player)
    {
        releaseQueued = false;
        this.player = player;
        // The anchor is kept in the piece's local space, so the character holds its offset while
        // the piece moves.
        characterAnchor = transform.InverseTransformPoint(player.CharacterController.transform.position);

        connectedBlocks.Clear();
        GetConnectedBlocks(ref connectedBlocks);

        foreach (var block in connectedBlocks)
        {
            block.EnableConnectionControl();
        }
    }

    public void DisableControl()
    {
        releaseQueued = false;

        // Requires player to be set. The character is placed at the anchor one last time after
        // control returns to it.
        player.ReturnPlayerControl();
        player.CharacterController.transform.position = transform.TransformPoint(characterAnchor);
        player = null;

        connectedBlocks.Clear();
        GetConnectedBlocks(ref connectedBlocks);

        foreach (var block in connectedBlocks)
        {
            block.DisableConnectionControl();
        }
    }

    void EnableConnectionControl()
    {
        controlled = true;
        block.SetControlled(true);
    }

    void DisableConnectionControl()
    {
        controlled = false;
        block.SetControlled(false);
    }

    void Connect(TetrominoController other, int direction)
    {
        connections[direction] = other;
        // Each link adds its own FixedJoint on this GameObject, and Disconnect destroys that
        // joint.
        joints[direction] = gameObject.AddComponent<FixedJoint>();
        joints[direction].connectedBody = other.currentRigidbody;
    }

    void Disconnect(int direction)
    {
        connections[direction] = null;
        Destroy(joints[direction]);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent(out WaterTrigger water))
        {
            // The splash plays on the first water entry only, until Rewind clears onWater.
            if (!onWater)
            {
                blockSplash.Play();
            }

            onWater = true;
            block.SetOnWater(true, other.transform.position.y);
        }
    }

    private void CheckAdjacentBlocks()
    {
        for (int i = 0; i < connections.Length; i++)
        {
            // Only empty directions are probed, so an existing link is never replaced.
            if (!connections[i])
            {
                var collidersFound =
                    Physics.OverlapSphereNonAlloc(center.position + connectionDirections[i],
                        0.1f,
                        colliderBuffer,
                        Constants.LayerMasks.PROXY);

                for (int j = 0; j < collidersFound; j++)
                {
                    if (colliderBuffer[j].attachedRigidbody &&
                        colliderBuffer[j].attachedRigidbody.TryGetComponent(out TetrominoController tetromino)
                        && tetromino.color == color && tetromino.IsStopped)
                    {
                        // Try to connect both controller to each other
                        Connect(tetromino, i);
                        // i / 2 * 2 + (i + 1) % 2 is the opposite index. For example, i = 2 gives
                        // 2 + 1 = 3, and i = 3 gives 2 + 0 = 2.
                        tetromino.Connect(this, i / 2 * 2 + (i + 1) % 2);

                        // Control spreads across a new link in either direction, so a newly joined
                        // group is driven as a whole.
                        if (controlled)
                        {
                            tetromino.EnableConnectionControl();
                            break;
                        }

                        if (tetromino.controlled)
                        {
                            EnableConnectionControl();
                            break;
                        }

                        // At most one piece joins per direction on each call.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Depth-first walk over connections, where the Contains check stops at pieces already visited,
    /// since links run both ways. Callers clear the set first, or a stale entry would cut the walk
    /// short.
    /// </summary>
    void GetConnectedBlocks(ref HashSet<TetrominoController> blocks)
    {
        if (blocks.Contains(this))
            return;

        blocks.Add(this);

        for (int i = 0; i < connections.Length; i++)
        {
            if (connections[i] != null)
            {
                connections[i].GetConnectedBlocks(ref blocks);
            }
        }
    }
}
