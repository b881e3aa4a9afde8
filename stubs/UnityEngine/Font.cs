// Stand-in for UnityEngine.Font (Unity engine): a named font; renders no glyphs.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
