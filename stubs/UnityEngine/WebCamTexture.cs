// Stand-in for UnityEngine.WebCamTexture (Unity engine): a camera picture; there is no camera, so it stays blank.
namespace UnityEngine
{
    public sealed class WebCamTexture : Texture
    {
    }
}
