// Stand-in for UnityEngine.LayerMask: a bit mask of the 32 layers, with the project's layer names.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;

        // Unity's built-in layers; the host names the project's own layers with SetLayerName.
        private static readonly string[] LayerNames = BuiltInNames();

        private static string[] BuiltInNames()
        {
            string[] names = new string[32];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = string.Empty;
            }
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>Host: names a layer as the project's tag manager does (layers 3 and 6..31 are free).</summary>
        public static void SetLayerName(int layer, string layerName)
        {
            LayerNames[layer] = layerName ?? string.Empty;
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            // Project layer names come only from SetLayerName here, not from Unity's project
            // settings, so such a name gives -1 until the host sets it.
            for (int i = 0; i < LayerNames.Length; i++)
            {
                if (LayerNames[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException("layerNames");
            }
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
