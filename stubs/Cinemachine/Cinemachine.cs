// Stand-in for Cinemachine: a plain stand-in so that the game's scripts run here. The virtual
// camera holds its lens and moves no camera.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;

        public override string ToString()
        {
            return "OrthographicSize=" + OrthographicSize.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens;
    }
}
