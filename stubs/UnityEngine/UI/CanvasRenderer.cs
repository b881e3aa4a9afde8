// Stand-in for UnityEngine.CanvasRenderer (Unity engine): keeps the alpha it is given.
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        private float alpha = 1f;

        public void SetAlpha(float alpha) { this.alpha = alpha; }
        public float GetAlpha() { return alpha; }
    }
}
