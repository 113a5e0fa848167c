/*
 * Polls Unity's legacy input each frame and publishes it as public fields on one shared instance,
 * obj, which Player reads. The movement axes are snapped to -1, 0 or 1. Pressing and releasing the
 * left mouse button raise beganAbsorbing and finishAbsorbing, and Backspace raises rewindEvent
 * when one is assigned. A second instance destroys its GameObject in Awake.
 */
using UnityEngine;
using Events;

/// <summary>
/// 輸入控制，管理遊戲裡頭的輸入
/// </summary>
public class InputControl : MonoBehaviour
{
    /// <summary>
    ///  用於存放物件這個 Script 的實體，在其他地方可以快速的讀取所需的物件。
    /// </summary>
    private static InputControl inputControl;
    public static InputControl obj
    {
        get
        {
            return inputControl;
        }
        set
        {
            inputControl = value;
        }
    }

    public GameEvent rewindEvent;
    public System.Action beganAbsorbing;
    public System.Action finishAbsorbing;



    /// <summary>    水平面輸入    </summary>
    public float movHor;
    /// <summary>    垂直面輸入    </summary>
    public float movVer;
    /// <summary>    滑鼠起始點    </summary>
    public Vector3 mousePos;    //滑鼠位置
    /// <summary>    是否按住左鍵    </summary>
    public bool leftMouseBtnHeld;
    /// <summary>    是否按住右鍵    </summary>
    public bool rightMouseBtnHeld;

    public bool songMode;

    void Awake()
    {
        //obj是空的時候
        if (obj == null)
        {
            //把控制器設為一
            obj = this;
        }
        else
        {
            // Unlike GameManager, the surviving instance is not marked DontDestroyOnLoad.
            Destroy(gameObject);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The horizontal axis has a 0.1 dead zone: a raw 0.05 gives 0, and 0.3 gives 1.
        if (Input.GetAxisRaw("Horizontal") > 0.1)
        {
            movHor = 1;
        }
        else if (Input.GetAxisRaw("Horizontal") < -0.1)
        {
            movHor = -1;
        }
        else
        {
            movHor = 0;
        }

        // The vertical axis has no dead zone: any nonzero raw value snaps to plus or minus 1.
        if (Input.GetAxisRaw("Vertical") > 0)
        {
            movVer = 1;
        }
        else if (Input.GetAxisRaw("Vertical") < 0)
        {
            movVer = -1;
        }
        else
        {
            movVer = 0;
        }


        mousePos = Input.mousePosition;
        leftMouseBtnHeld = Input.GetMouseButton(0);
        rightMouseBtnHeld = Input.GetMouseButton(1);

        // The null-conditional calls make these events safe to raise with no subscribers.
        if (Input.GetMouseButtonDown(0)) beganAbsorbing?.Invoke();
        if (Input.GetMouseButtonUp(0)) finishAbsorbing?.Invoke();

        if (Input.GetKeyDown(KeyCode.M)) Debug.Log("M down");
        if (Input.GetKeyDown(KeyCode.Z)) Debug.Log("Z down");

        // The assignment test skips raising when no rewind event is set in the inspector.
        if (Input.GetKeyDown(KeyCode.Backspace) && rewindEvent)
        {
            rewindEvent.Raise();
        }
    }

    void sendA()
    {
      
    }
}
