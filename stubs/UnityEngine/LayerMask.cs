// Stand-in for UnityEngine.LayerMask (Unity engine): layer bits and the project's layer names.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A set of the 32 layers, one bit per layer.</summary>
    public struct LayerMask
    {
        private int m_Mask;

        // The engine's built-in layers; the project's own layers (8..31) are added as they are asked for.
        private static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
        }

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask mask; mask.m_Mask = intVal; return mask; }

        /// <summary>
        /// The layer index of a name. There are no project settings here, so a name not seen before
        /// takes the next free user layer (8 on); -1 only when all are taken.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_Names)
            {
                for (int i = 0; i < 32; i++)
                {
                    if (s_Names[i] == layerName) return i;
                }
                for (int i = 8; i < 32; i++)
                {
                    if (s_Names[i] == null)
                    {
                        s_Names[i] = layerName;
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>The mask with the bits of all the named layers set.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
