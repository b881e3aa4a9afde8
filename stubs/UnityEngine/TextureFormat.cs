// Stand-in for UnityEngine.TextureFormat (Unity engine): pixel layouts of a texture.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        RGB565 = 7
    }
}
