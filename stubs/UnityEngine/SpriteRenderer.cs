// Stand-in for UnityEngine.SpriteRenderer (Unity engine): keeps its sprite and tint, draws nothing.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
