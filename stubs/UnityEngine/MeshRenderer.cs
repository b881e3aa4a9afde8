// Stand-in for UnityEngine.MeshRenderer (Unity engine): a renderer for a MeshFilter's mesh; draws nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
