/*
 * Keeps only the first instance alive: any later one destroys its GameObject in Awake. The static
 * reference is never cleared.
 */
using UnityEngine;

public class PlayerInstanceCheck : MonoBehaviour
{
    private static PlayerInstanceCheck instance;

    void Awake()
    {
        if(instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }
}
