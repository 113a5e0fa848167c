/*
 * Copies a 3D proxy's position onto a 2D base transform, shearing height into depth: base z equals
 * proxy z plus proxy y. For example, a proxy at (2, 1, 3) puts the base at (2, 1, 4). BaseToProxy
 * is the inverse and subtracts y from z. ExecuteAlways also calls LateUpdate in edit mode, but the
 * isPlaying check skips the copy there and for static objects.
 */
using UnityEngine;

[ExecuteAlways]
public class ProxyTransform : MonoBehaviour
{
    [SerializeField]
    private Transform base2D;

    [SerializeField]
    private Transform proxy3D;

    private void LateUpdate()
    {
        if(Application.isPlaying && !gameObject.isStatic) ProxyToBase();
    }

    private void ProxyToBase()
    {
        Vector3 proxyPos = proxy3D.position;

        Vector3 pos = new Vector3(proxyPos.x, proxyPos.y, proxyPos.z + proxyPos.y);

        base2D.position = pos;
    }

    private void BaseToProxy()
    {
        Vector3 basePos = base2D.position;

        Vector3 pos = new Vector3(basePos.x, basePos.y, basePos.z - basePos.y);

        proxy3D.position = pos;
    }
}
