/*
 * Interaction trigger that exposes the TetrominoController on this object or a parent, found by
 * OnValidate in the editor. It reports AutoInteract as false.
 */
using UnityEngine;

public class TetrominoTrigger : MonoBehaviour, IInteractableTrigger
{
    [SerializeField] TetrominoController tetrominoController;
    public bool AutoInteract => false;

    public TetrominoController TetrominoController => tetrominoController;

    private void OnValidate()
    {
        if (!tetrominoController)
        {
            tetrominoController = GetComponentInParent<TetrominoController>();
        }
    }
}
