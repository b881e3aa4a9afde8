// Stand-in for UnityEngine.UI.MaskableGraphic (Unity engine): a Graphic a mask could clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
