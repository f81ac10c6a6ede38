// Stand-in for Unity's asset types: Sprite, Texture2D, AudioClip, Material and TextAsset. They carry only
// names and the few values the game reads; Resources hands out blank ones.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        private readonly int textureWidth;
        private readonly int textureHeight;

        /// <summary>
        /// Only the size is recorded and no pixel data is held, unlike a Unity texture, which owns
        /// pixels that can be read and written.
        /// </summary>
        public Texture2D(int width, int height)
        {
            textureWidth = width;
            textureHeight = height;
        }

        public int width
        {
            get { return textureWidth; }
        }

        public int height
        {
            get { return textureHeight; }
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D spriteTexture;
        private Rect spriteRect;

        private Sprite()
        {
        }

        public Texture2D texture
        {
            get { return spriteTexture; }
        }

        public Rect rect
        {
            get { return spriteRect; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.spriteTexture = texture;
            sprite.spriteRect = rect;
            if ((object)texture != null)
            {
                sprite.name = texture.name;
            }
            return sprite;
        }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;

        internal Material()
        {
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;

        internal TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }

        public override string ToString()
        {
            return content;
        }
    }
}
