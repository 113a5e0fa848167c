/*
 * Reports the surface below this object by casting a ray straight down for checkDistance on the
 * PROXY layer and reading the Ground component it hits. The result is cached. When the ray misses,
 * or hits something without Ground, the last known type is returned, and that starts as Unknown.
 */
using UnityEngine;

public class GroundTypeCheck : MonoBehaviour
{
    private Ground.GroundType currentGroundType;

    [SerializeField]
    private float checkDistance = 0.2f;

    public Ground.GroundType CurrentType
    {
        get
        {
            // Each read casts a fresh ray instead of returning only the cached value.
            return Check();
        }
    }

    private Ground.GroundType Check()
    {
        Ray ray = new Ray(transform.position, Vector3.down);

        if (Physics.Raycast(ray, out var hit, checkDistance, Constants.LayerMasks.PROXY))
        {
            if(hit.collider.TryGetComponent(out Ground g))
            {
                currentGroundType = g.Type;
            }
        }

        return currentGroundType;
    }

    private void Update()
    {
        // Keeps the cache current every frame, even when nothing reads CurrentType.
        Check();
    }

    private void OnDrawGizmosSelected()
    {
        Ray ray = new Ray(transform.position, Vector3.down);

        Gizmos.color = Color.red;
        Gizmos.DrawRay(ray.origin, ray.direction * checkDistance);

        // The blue ray overdraws the red one up to the hit point, so red remains only beyond the
        // hit.
        if (Physics.Raycast(ray, out var hit, checkDistance, Constants.LayerMasks.PROXY))
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawRay(ray.origin, ray.direction * hit.distance);
        }
    }
}
