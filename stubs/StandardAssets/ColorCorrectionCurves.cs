// Stand-in for ColorCorrectionCurves (Unity Standard Assets image effects): keeps its saturation; draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ColorCorrectionCurves : MonoBehaviour
    {
        /// <summary>1 is the image's own saturation, 0 is grey.</summary>
        public float saturation = 1f;
    }
}
