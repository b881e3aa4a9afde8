// Stand-in for UnityEngine.GUI and UnityEngine.GUILayout (Unity engine): the immediate-mode debug GUI.
// Nothing is drawn and nobody can press its controls, so buttons report no click and sliders keep their value.
namespace UnityEngine
{
    public class GUI
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
    }

    public class GUILayout
    {
        public static bool Button(string text)
        {
            return false;
        }

        public static float HorizontalSlider(float value, float leftValue, float rightValue)
        {
            return value;
        }
    }
}
