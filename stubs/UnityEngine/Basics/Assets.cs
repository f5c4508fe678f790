// Stand-in for UnityEngine's Sprite, AudioClip and Font: blank placeholders (the game's art and sound are not here).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0, 0, 100, 100);
        public Rect textureRect => rect;
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public sealed class Font : Object
    {
    }
}
