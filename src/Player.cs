/*
 * Drives the player through a small mode machine. In Walking, FixedUpdate moves the
 * CharacterController from InputControl, and Update handles animation, footsteps and
 * Space-to-interact. In Tetromino, arrow or WASD presses go to the controlled TetrominoController
 * and play instrument sounds on success. In ViewASMR, Space hides the view. Interactable triggers
 * are collected on enter and dropped on exit, and Interact picks its behaviour by the trigger's
 * concrete type. showingAnimation freezes walking until AnimationFinished or a sequence callback
 * clears it. Rewind restores the position saved in Start and resets the mode, sprite depth offsets
 * and animator flags.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家控制程式
/// </summary>
public class Player : MonoBehaviour, IRewindObserver
{
    [SerializeField]
    private float speed = 2f;

    /// <summary>是否正在移動中</summary>
    [SerializeField]
    private bool isMoving = false;

    /// <summary>看向哪個方向</summary>
    [SerializeField]
    private bool isFlipped = false;

    /// <summary> 鏡頭 </summary>
    [SerializeField]
    private Camera cam;

    /// <summary> animator </summary>
    [SerializeField]
    private Animator anim;

    /// <summary>角色控制</summary>
    [SerializeField]
    private CharacterController characterController;

    /// <summary> Player 的 Sprite </summary>
    [SerializeField]
    private Transform sprite;

    /// <summary>
    /// Sprite的渲染深度
    /// </summary>
    [SerializeField]
    private SpriteDepth[] spriteDepths = new SpriteDepth[]{};

    /// <summary>
    /// Walking is the start state, and Rewind and ReturnPlayerControl return to it.
    /// </summary>
    private ControlMode currentControlMode = ControlMode.Walking;

    [SerializeField]
    private Events.GameEvent controllingTetrominoActivateEvent;
    [SerializeField]
    private Events.GameEvent controllingTetrominoDeactivateEvent;

    [SerializeField]
    private GroundTypeCheck GroundTCheck;

    [SerializeField]
    private FMODUnity.StudioEventEmitter[] instrumentOutFX;
    [SerializeField]
    private FMODUnity.StudioEventEmitter[] instrumentPlayFX;

    private HashSet<TetrominoTrigger> steppedTetrominoTriggers = new HashSet<TetrominoTrigger>();
    private ASMRTrigger currentASMRTrigger;
    private TetrominoController controlledBlockGroup;

    /// <summary>
    /// Indexed by the Instruments values 0 to 2 and all false at start. Only the
    /// InstrumentUnlockArea branch of Interact sets entries, and Rewind leaves them as they are.
    /// </summary>
    private bool[] instrumentUnlocked = new bool[3] ;

    private int[] spriteDepthsOffset;

    private enum ControlMode
    {
        None,
        Walking,
        Tetromino,
        ViewASMR
    }

    private Collider[] colliderBuffer = new Collider[5];
    private List<IInteractableTrigger> nearbyInteractableTriggers = new List<IInteractableTrigger>();

    /// <summary>
    /// Set once in Start and used by Rewind as the respawn point.
    /// </summary>
    private Vector3 initialPosition;

    public Transform Sprite
    {
        get
        {
            return sprite;
        }
    }
    public CharacterController CharacterController
    {
        get
        {
            return characterController;
        }
    }
    public Animator Animator
    {
        get
        {
            return anim;
        }
    }

    private FMOD.Studio.EventInstance stepsSound;

    public enum Instruments
    {
        Flute = 0,
        Harp = 1,
        Sax = 2
    }

    private void Awake()
    {
        // Snapshot the inspector offsets so the +95 shift in Interact can be undone exactly. For
        // example, 10 becomes 105 while controlling and returns to 10 afterwards.
        spriteDepthsOffset = new int[spriteDepths.Length];
        for(int i = 0; i < spriteDepths.Length; ++i)
        {
            spriteDepthsOffset[i] = spriteDepths[i].Offset;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        StoreState();

        // One FMOD event instance is created here and restarted by CheckPlayingSound for every
        // step.
        stepsSound = FMODUnity.RuntimeManager.CreateInstance("event:/SFX/FOOTSTEPS/Player Footsteps");
    }

    private void StoreState()
    {
        initialPosition = characterController.transform.position;

    }

    public void Rewind()
    {
        // reset state
        if(currentControlMode == ControlMode.ViewASMR)
        {
            // Only the ASMR mode has a view open that needs hiding before the reference is
            // dropped.
            currentASMRTrigger.HideASMR();
        }
        currentASMRTrigger = null;
 
        for (int i = 0; i < spriteDepths.Length; ++i)
        {
            spriteDepths[i].Offset = spriteDepthsOffset[i];
        }

        showingAnimation = false;
        currentControlMode = ControlMode.Walking;
        controlledBlockGroup = null;
        steppedTetrominoTriggers.Clear();

        // The CharacterController is disabled around the direct position write so the controller
        // does not overwrite the teleport.
        characterController.enabled = false;
        characterController.transform.position = initialPosition;
        characterController.enabled = true;

        // Raised even when no tetromino was being controlled.
        controllingTetrominoDeactivateEvent.Raise();

        anim.SetBool("isPlaying", false);
        anim.SetBool("isMoving", false);
        anim.SetBool("isFront", true);
    }

    private bool showingAnimation = false ;
    /// <summary>
    /// Public and not set anywhere in this class. While true, walking input and movement are
    /// suspended.
    /// </summary>
    public bool onWaiting = false;
    // Update is called once per frame
    void Update()
    {
        switch (currentControlMode)
        {
            case ControlMode.Walking:
                // While an animation plays, Update ignores input and leaves the animator flags
                // untouched.
                if(showingAnimation) break;

                if(onWaiting)
                {
                    isMoving = false;
                    anim.SetBool("isMoving", isMoving);
                    break;
                }

                // Moving needs both input (squared length above 0.1, which any axis at plus or
                // minus 1 gives) and real horizontal velocity above about 0.32 units per second.
                // Pushing into a wall therefore does not play the walk animation.
                isMoving = new Vector2(InputControl.obj.movHor, InputControl.obj.movVer).sqrMagnitude > 0.1f && new Vector2(characterController.velocity.x, characterController.velocity.z).sqrMagnitude > 0.1f;

                anim.SetBool("isMoving",isMoving);
                if (isMoving)
                {
                    CheckPlayingSound();
                }

                CheckSpriteFlip(InputControl.obj.movHor);
      
                // Facing changes only on vertical input, so purely sideways walking keeps the last
                // front or back pose.
                if (InputControl.obj.movVer > 0.1)
                {
                    anim.SetBool("isFront", false);

                }
                if (InputControl.obj.movVer < -0.1)
                {
                    anim.SetBool("isFront", true);
                }

                if (Input.GetKeyDown(KeyCode.Space))
                {
                    TryInteract();
                }
                break;
            case ControlMode.Tetromino:
                // The instrument index selects the emitter in instrumentPlayFX, so that array
                // needs an entry for each instrument.
                int currInstrumentIndex = (int)controlledBlockGroup.Instrument;

                // Direction codes here are 0 up, 1 down, 2 left and 3 right. The same code goes to
                // TryMove and to the DIRECTION parameter, and it differs from the Dir order in
                // ContiguousPathController.
                if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
                {
                    if(controlledBlockGroup.TryMove(0)) 
                    {
                        anim.SetTrigger("playNote");
                        instrumentPlayFX[currInstrumentIndex].Play();
                        instrumentPlayFX[currInstrumentIndex].SetParameter("DIRECTION", 0);
                    } 
                }
                if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
                {
                    if (controlledBlockGroup.TryMove(1)) 
                    { 
                        anim.SetTrigger("playNote");
                        instrumentPlayFX[currInstrumentIndex].Play();
                        instrumentPlayFX[currInstrumentIndex].SetParameter("DIRECTION", 1);
                    }
                }
                if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    if (controlledBlockGroup.TryMove(2))
                    {
                        anim.SetTrigger("playNote");
                        instrumentPlayFX[currInstrumentIndex].Play();
                        instrumentPlayFX[currInstrumentIndex].SetParameter("DIRECTION", 2);
                    } 
                }
                if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
                {
                    if (controlledBlockGroup.TryMove(3))
                    {
                        anim.SetTrigger("playNote");
                        instrumentPlayFX[currInstrumentIndex].Play();
                        instrumentPlayFX[currInstrumentIndex].SetParameter("DIRECTION", 3);
                    } 
                }

                if (Input.GetKeyDown(KeyCode.Space))
                {
                    // Mode stays Tetromino until ReturnPlayerControl is called. Releasing only
                    // queues that.
                    controlledBlockGroup.QueueRelease();
                }
                break;
            case ControlMode.ViewASMR:
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    currentASMRTrigger.HideASMR();
                    currentControlMode = ControlMode.Walking;
                }
                break;
        }
    }

    void FixedUpdate()
    {
        // Movement runs only in Walking mode. In Tetromino mode the CharacterController is also
        // disabled.
        if(currentControlMode == ControlMode.Walking)
        {
            if (showingAnimation || onWaiting) return;

            Vector3 moveVec = Vector3.zero;

            if (!characterController.Raycast(new Ray(transform.position, Vector3.down), out var hit, 0.05f)) 
            {
                // Without a hit, a constant downward speed of 9.81 units per second is applied. It
                // does not accelerate.
                moveVec.y -= 9.81f;
            } 
            else 
            {
                // With a hit, the distance is divided by the step time so that the Move below
                // covers exactly that gap. For example, 0.02 units at a 0.02 s step becomes 1 unit
                // per second, which is 0.02 units down.
                moveVec.y -= hit.distance / Time.fixedDeltaTime;
            }

            // Each axis adds full speed, so a diagonal moves about 1.41 times faster: 2.83 units
            // per second at speed 2.
            moveVec.x += InputControl.obj.movHor * speed;
            moveVec.z += InputControl.obj.movVer * speed;

            characterController.Move(moveVec * Time.fixedDeltaTime);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Auto-interact triggers fire immediately on entry. The others wait in the list for Space.
        if(other.TryGetComponent(out IInteractableTrigger t))
        {
            if(!t.AutoInteract)
            {
                // Contains prevents duplicates when the same trigger is entered again before
                // leaving.
                if(!nearbyInteractableTriggers.Contains(t)) nearbyInteractableTriggers.Add(t);
            }
            else
            {
                Interact(t);
            }
        }

        // Dialogue is separate from interactables and needs both the "Dialogue" tag and a
        // DialogueElement on the same object.
        if (other.tag == "Dialogue")
        {
            DialogueElement dg = other.transform.GetComponent<DialogueElement>();
            if(dg != null)
            {
                dg.ShowDialogue();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.TryGetComponent(out IInteractableTrigger t))
        {
            // Remove does nothing for triggers that were never added.
            nearbyInteractableTriggers.Remove(t);
        }
    }

    private void TryInteract()
    {
        // interact with nearest control point
        Vector3 playerPos = characterController.transform.position;

        IInteractableTrigger nearestInteractable = null;
        float nearestSqrDistance = float.MaxValue;

        foreach(IInteractableTrigger t in nearbyInteractableTriggers)
        {
            // The cast assumes every interactable in the list is a MonoBehaviour. Distance is
            // compared squared, which needs no square root.
            float sqrDistance = (((MonoBehaviour)t).transform.position - playerPos).sqrMagnitude;
            if(sqrDistance < nearestSqrDistance)
            {
                nearestSqrDistance = sqrDistance;
                nearestInteractable = t;
            }
        }

        // With no nearby triggers this passes null, which Interact ignores.
        Interact(nearestInteractable);
    }

    private void Interact(IInteractableTrigger targetInteractable)
    {
        if(targetInteractable != null)
        {
            if(targetInteractable is TetrominoTrigger)
            {
                TetrominoTrigger tt = (TetrominoTrigger)targetInteractable;
                // A trigger with no controller assigned does nothing.
                if(tt.TetrominoController)
                {
                    int targetInstrumentIndex = (int)tt.TetrominoController.Instrument;

                    if (instrumentUnlocked[targetInstrumentIndex])
                    {
                        currentControlMode = ControlMode.Tetromino;
                        controlledBlockGroup = tt.TetrominoController;
                        controlledBlockGroup.EnableControl(this);
                        // The controller is disabled while steering blocks, so the player's body
                        // stays put and takes no collisions.
                        characterController.enabled = false;
                        controllingTetrominoActivateEvent.Raise();

                        for(int i = 0; i < spriteDepths.Length; ++i)
                        {
                            // Each depth offset is raised by 95 while playing. ReturnPlayerControl
                            // and Rewind restore the snapshot.
                            spriteDepths[i].Offset = spriteDepthsOffset[i] + 95;
                        }

                        anim.SetBool("isPlaying", true);
                        anim.SetBool("isMoving", false);
                        anim.SetBool("isFront", true);

                        anim.SetInteger("instrument", targetInstrumentIndex);

                        instrumentOutFX[targetInstrumentIndex].Play();
                    }
                    else 
                    {
                        // A locked instrument plays "NoItem" and freezes walking until
                        // AnimationFinished is called.
                        showingAnimation = true;
                        anim.SetTrigger("NoItem");
                    }
                }
            }
            else if(targetInteractable is ASMRTrigger)
            {
                currentASMRTrigger = (ASMRTrigger)targetInteractable;
                currentASMRTrigger.ShowASMR();
                currentControlMode = ControlMode.ViewASMR;

                anim.SetBool("isMoving", false);
            }
            else if(targetInteractable is InstrumentUnlockArea)
            {
                InstrumentUnlockArea ua = (InstrumentUnlockArea)targetInteractable;
                int targetInstrumentIndex = (int)ua.Instrument;
                // Interacting again with an area whose instrument is already unlocked does
                // nothing.
                if (!instrumentUnlocked[targetInstrumentIndex])
                {
                    showingAnimation = true;

                    anim.SetBool("isMoving", false);
                    anim.SetBool("isFront", true);

                    // Unlocking happens before the animation, so a second trigger during the
                    // sequence is ignored.
                    instrumentUnlocked[targetInstrumentIndex] = true;

                    ua.ShowAnimation(this);
                }
            }
            else if(targetInteractable is AnimationSequenceInteractable)
            {
                AnimationSequenceInteractable i = (AnimationSequenceInteractable)targetInteractable;
                showingAnimation = true;

                isMoving = false;
                anim.SetBool("isMoving", false);
                anim.SetBool("isFront", true);

                // This sequence type unfreezes walking through its callback rather than through
                // AnimationFinished.
                i.Run(this, () => { showingAnimation = false; });
            }
        }
    }

    private void CheckPlayingSound()
    {
        stepsSound.getPlaybackState(out var state);

        // A new footstep starts only after the previous one has stopped, so steps never overlap.
        // The surface is sampled at that moment.
        if(state == FMOD.Studio.PLAYBACK_STATE.STOPPED)
        {
            switch (GroundTCheck.CurrentType)
            {
                case Ground.GroundType.Unknown:
                    // Unknown ground falls back to the Grass label.
                    stepsSound.setParameterByNameWithLabel("Surface", "Grass");
                    break;
                case Ground.GroundType.Sand:
                    stepsSound.setParameterByNameWithLabel("Surface", "Sand");
                    break;
                case Ground.GroundType.Grass:
                    stepsSound.setParameterByNameWithLabel("Surface", "Grass");
                    break;
                case Ground.GroundType.Wood:
                    stepsSound.setParameterByNameWithLabel("Surface", "Wood Floor");
                    break;
                case Ground.GroundType.Concrete:
                    stepsSound.setParameterByNameWithLabel("Surface", "Concrete");
                    break;
            }

            stepsSound.start();
        }
    }

    private void CheckSpriteFlip(float hVel)
    {
        //Rotate sprite if the direction is different with the sprite

        Vector3 spriteScale = sprite.localScale;
        // Input within plus or minus 0.1 keeps the current facing. Mathf.Abs makes repeated calls
        // leave the scale unchanged.
        if (hVel < -0.1)
        {
            spriteScale.x = Mathf.Abs(spriteScale.x) * -1;
            isFlipped = true;
        }
        else if (hVel > 0.1)
        {
            spriteScale.x = Mathf.Abs(spriteScale.x);
            isFlipped = false;
        }
        sprite.localScale = spriteScale;
    }

    /// <summary>
    /// Undoes what the Tetromino branch of Interact set up: depth offsets, the controller, the
    /// event, the animator flag and the mode.
    /// </summary>
    public void ReturnPlayerControl()
    {
        for (int i = 0; i < spriteDepths.Length; ++i)
        {
            spriteDepths[i].Offset = spriteDepthsOffset[i];
        }

        controlledBlockGroup = null;
        characterController.enabled = true;
        controllingTetrominoDeactivateEvent.Raise();
        anim.SetBool("isPlaying", false);
        currentControlMode = ControlMode.Walking;
    }

    public void AnimationFinished()
    {
        showingAnimation = false;
    }
}
