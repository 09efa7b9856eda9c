using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IceNine
{
    /// <summary>
    /// An animated sprite in the game: a catcher, the cannon, an iceball or a blowup.
    /// </summary>
    public class GameObject
    {
        #region Fields
        public Texture2D[] sprites;
        /// <summary>
        /// Frames shown instead of sprites while countdownFrames runs; filled by the caller.
        /// </summary>
        public Texture2D[] spritesAlt;
        /// <summary>
        /// The pixels of each frame, for pixel collision.
        /// </summary>
        public Color[][] textureData;
        public int currFrameShowing;
        public int width;
        public int height;
        public Vector2 center;
        public Vector2 position;
        public Vector2 velocity;
        public float rotation;
        public bool alive;
        public int countdownFrames;
        public Matrix transform;
        public Rectangle boundingRect;

        int frameCount;
        int updatesPerFrame;
        int updateCount;
        #endregion

        public GameObject(Texture2D[] sprites, int frameCount, int updatesPerFrame)
        {
            this.sprites = sprites;
            this.frameCount = frameCount;
            this.updatesPerFrame = updatesPerFrame;

            spritesAlt = new Texture2D[sprites.Length];

            width = sprites[0].Width;
            height = sprites[0].Height;
            center = new Vector2(width, height) / 2;

            textureData = new Color[sprites.Length][];
            for (int i = 0; i < sprites.Length; i++)
            {
                textureData[i] = new Color[sprites[i].Width * sprites[i].Height];
                sprites[i].GetData(textureData[i]);
            }
        }

        /// <summary>
        /// Called once an update: shows the next frame every updatesPerFrame calls, back to 0
        /// after the last, and counts countdownFrames down to 0.
        /// </summary>
        public void UpdateFrame()
        {
            updateCount++;
            if (updateCount >= updatesPerFrame)
            {
                updateCount = 0;
                currFrameShowing = (currFrameShowing + 1) % frameCount;
            }

            if (countdownFrames > 0)
                countdownFrames--;
        }
    }
}
