// Stand-in for TextMesh Pro (TMPro): a plain stand-in so that the game's scripts run here. The
// controls hold their values and draw nothing.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public int value;
    }
}
