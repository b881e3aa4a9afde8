// Stand-in for UnityEngine.Sprite (Unity engine): a rectangle of a texture with its pivot; draws nothing.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// <summary>A blank 100 x 100 placeholder (what Resources gives for missing art).</summary>
        public Sprite()
        {
            texture = new Texture2D(100, 100);
            rect = new Rect(0, 0, 100, 100);
            pivot = new Vector2(50, 50);
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>The pivot in pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; }

        /// <summary>pivot is given as a fraction of the rect (0.5, 0.5 is the centre).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            return sprite;
        }
    }
}
