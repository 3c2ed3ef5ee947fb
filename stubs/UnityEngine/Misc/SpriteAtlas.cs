// Stand-in for UnityEngine.U2D.SpriteAtlas (Unity engine): an asset holding sprites, found by name. The
// host packs it with Add (as the editor's SpriteAtlasExtensions.Add does); GetSprite gives the packed
// sprite itself, where Unity gives a copy of it.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        private readonly List<Sprite> sprites = new List<Sprite>();

        public void Add(Sprite[] packed)
        {
            sprites.AddRange(packed);
        }

        public Sprite GetSprite(string name)
        {
            return sprites.Find(s => s != null && s.name == name);
        }
    }
}
