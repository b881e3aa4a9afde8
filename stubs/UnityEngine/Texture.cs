// Stand-in for UnityEngine.Texture (Unity engine): an image's size; nothing is on a GPU.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
}
