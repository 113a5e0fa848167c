/*
 * Holds the origin that SpriteDepth measures from, plus the set of registered SpriteDepth
 * components. SetOrigin stores the new origin and re-sorts every registered component at once. The
 * instance whose Awake runs last becomes Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteDepthOriginManager : MonoBehaviour
{
    static SpriteDepthOriginManager instance;
    public static SpriteDepthOriginManager Instance => instance;
    
    Vector3 origin;

    /// <summary>
    /// A HashSet, so repeated OnEnable registrations add no duplicates.
    /// </summary>
    HashSet<SpriteDepth> spriteDepthCollection = new HashSet<SpriteDepth>();

    public Vector3 Origin => origin;

    private void Awake()
    {
        instance = this;
    }

    public void SetOrigin(Vector3 newOrigin)
    {
        origin = newOrigin;
        
        foreach(var spriteDepth in spriteDepthCollection)
        {
            spriteDepth.UpdateVisualization();
        }
    }

    public void RegisterSpriteDepth(SpriteDepth spriteDepth)
    {
        spriteDepthCollection.Add(spriteDepth);
    }

    public void UnRegisterSpriteDepth(SpriteDepth spriteDepth)
    {
        spriteDepthCollection.Remove(spriteDepth);
    }
}
