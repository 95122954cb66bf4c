using UnityEngine;

namespace Utils
{
    public static class TextureUtils
    {
        /// <summary>
        /// Ratio x is width and y is height
        /// </summary>
        public static Sprite GetSpriteWithArray(byte[] bytes, Vector2 ratio) {
            // LoadImage resizes the texture to the decoded image's own dimensions, so ratio only
            // sets the starting size.
            Texture2D texture = new Texture2D((int)ratio.x, (int)ratio.y, TextureFormat.ARGB32, false);
            texture.LoadImage(bytes);
            texture.Apply();
            // The rect covers the whole loaded image, and the centre pivot places the sprite
            // around its middle.
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);    
        }
    }
}
