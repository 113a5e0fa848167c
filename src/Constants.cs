/*
 * Caches Unity layer identifiers, resolved by name the first time each nested class is used.
 * LayerMasks holds bit masks for physics queries, and Layers holds layer indices.
 */
using UnityEngine;

public class Constants : MonoBehaviour
{
    public static class LayerMasks
    {
        public static readonly int DEFAULT = LayerMask.GetMask("Default");
        public static readonly int PLAYER = LayerMask.GetMask("Player");
        public static readonly int ENVIRONMENT = LayerMask.GetMask("Environment");
        public static readonly int PATH = LayerMask.GetMask("Path");
        public static readonly int PROXY = LayerMask.GetMask("Proxy");
    }

    public static class Layers
    {
        /// <summary>
        /// NameToLayer gives an index, as used by GameObject.layer, not a mask. A layer name that
        /// does not exist yields -1.
        /// </summary>
        public static readonly int DEFAULT = LayerMask.NameToLayer("Default");
        public static readonly int PLAYER = LayerMask.NameToLayer("Player");
        public static readonly int ENVIRONMENT = LayerMask.NameToLayer("Environment");
        public static readonly int PATH = LayerMask.NameToLayer("Path");
        public static readonly int PROXY = LayerMask.NameToLayer("Proxy");
    }
}
