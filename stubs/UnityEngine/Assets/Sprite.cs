// Stand-in for UnityEngine.Sprite: a rectangle of a texture. Create fails (error log, null) when the
// rectangle does not lie inside the texture.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null || rect.x < 0 || rect.y < 0 || rect.width <= 0 || rect.height <= 0
                || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height
                    + ") from a " + (texture == null ? "null" : texture.width + "x" + texture.height) + " texture.");
                return null;
            }
            return new Sprite { texture = texture, rect = rect };
        }
    }
}
