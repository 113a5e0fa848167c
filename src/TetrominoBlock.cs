/*
 * Visual side of a tetromino piece. It lifts its SpriteDepth offset while the piece is controlled,
 * and switches between a masked, sunk look and the normal look in water. TetrominoController calls
 * SetControlled and SetOnWater, and Awake must run first so the base offset is saved.
 */
using UnityEngine;

public class TetrominoBlock : MonoBehaviour
{
    [SerializeField] Transform center;
    [SerializeField] SpriteRenderer sprite;
    [SerializeField] SpriteRenderer shadow;
    [SerializeField] SpriteMask mask;
    [SerializeField] GameObject[] sinkableObjects = new GameObject[0];
    [SerializeField] SpriteDepth spriteDepth;

    private bool onWater;
    private bool controlled;
    private int spriteDepthOffset;

    public Transform Center => center ? center : transform;

    private void Awake()
    {
        // Saving the inspector offset lets SetControlled restore it, so repeated toggling never
        // adds up.
        spriteDepthOffset = spriteDepth.Offset;
    }

    public void SetControlled(bool value)
    {
        controlled = value;
        // Adding 95 lifts the controlled piece above its neighbours in sorting; for example, a
        // base of 5 becomes 100.
        spriteDepth.Offset = controlled ? spriteDepthOffset + 95 : spriteDepthOffset;
    }

    public void SetOnWater(bool value, float waterHeight = 0)
    {
        onWater = value;

        // The piece sinks only when its center is less than 0.25 above the water surface. A center
        // at 0.1 over water at 0 sinks, while 0.3 stays dry; leaving water or calling with false
        // restores the normal look.
        if (onWater && Center.position.y - waterHeight < 0.25f)
        {
            sprite.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            mask.gameObject.SetActive(true);
            shadow.gameObject.SetActive(false);
            for(int i = 0; i < sinkableObjects.Length; i++)
                sinkableObjects[i].SetActive(false);
        }
        else
        {
            sprite.maskInteraction = SpriteMaskInteraction.None;
            mask.gameObject.SetActive(false);
            shadow.gameObject.SetActive(true);
            for(int i = 0; i < sinkableObjects.Length; i++)
                sinkableObjects[i].SetActive(true);
        }
    }
}
