// Stand-in for UnityEngine.U2D (CoreModule): SpriteAtlas.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    // No packed art here: every name asked for is a blank sprite. As in Unity, GetSprite returns a
    // new copy each call, named "<name>(Clone)".
    public class SpriteAtlas : Object
    {
        public bool isVariant => false;
        public string tag => name;
        public int spriteCount => 0;

        // A placeholder for a missing atlas.
        public static SpriteAtlas CreateBlank(string name) => new SpriteAtlas { name = name };

        public Sprite GetSprite(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var s = Sprite.CreateBlank(name);
            s.name = name + "(Clone)";
            return s;
        }

        public bool CanBindTo(Sprite sprite) => sprite != null;
        public int GetSprites(Sprite[] sprites) => 0;
        public int GetSprites(Sprite[] sprites, string name) => 0;
    }
}
