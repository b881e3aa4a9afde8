// Stand-in for UnityEngine.Texture (Unity engine): an image's size; nothing is on a GPU.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }
}
