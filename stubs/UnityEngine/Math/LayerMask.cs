// Stands in for Unity's LayerMask: a 32-bit mask of layers, convertible to and from int,
// with layer name lookups from a static table of the 32 layer names that scene setup fills
// through SetLayerName.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] s_LayerNames = CreateBuiltinNames();

        private int m_Mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }

        private static string[] CreateBuiltinNames()
        {
            string[] names = new string[32];
            for (int i = 0; i < names.Length; i++)
                names[i] = "";
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        // Names a layer (0..31); scene setup calls this with the project's layer table.
        public static void SetLayerName(int layer, string name)
        {
            if (layer < 0 || layer >= 32)
                throw new ArgumentOutOfRangeException("layer", "Layer index must be between 0 and 31.");
            s_LayerNames[layer] = name ?? "";
        }

        // -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            for (int i = 0; i < s_LayerNames.Length; i++)
            {
                if (s_LayerNames[i] == layerName)
                    return i;
            }
            return -1;
        }
    }
}
