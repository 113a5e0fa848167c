using UnityEngine;

public class ManagerTemplate : MonoBehaviour
{
    private static ManagerTemplate managerTemplate;
    /// <summary>
    ///  用於存放物件這個Script的實體，在其他地方可以快速的讀取所需的物件。
    ///  ---
    ///  Store the entity of this script, which can be read from other class quickly.
    /// </summary>
    public static ManagerTemplate obj
    {
        get
        {
            return managerTemplate;
        }
        set
        {
            managerTemplate = value;
        }
    }

    /// <summary>
    /// A duplicate is destroyed, yet DontDestroyOnLoad still runs on it.
    /// </summary>
    void Awake()
    {
        //obj是空的時候
        if (obj == null)
        {
            //把物件設為一
            obj = this;
        }
        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }
    public void doAnything()
    {

    }
}
