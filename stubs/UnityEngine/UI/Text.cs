// Stand-in for UnityEngine.UI.Text (Unity engine): keeps its string, font and best-fit flag.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public bool resizeTextForBestFit { get; set; }
    }
}
