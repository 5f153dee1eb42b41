/*
 * Keeps the device manager and a virtual screen size, sets the back buffer, and gives the scale
 * from virtual pixels to back-buffer pixels. Init and SetVirtualResolution must run before
 * getTransformationMatrix.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LetsLearnJapanese
{
    // The game draws in a virtual size; this scales it to the back buffer.
    public static class Resolution
    {
        static GraphicsDeviceManager device;
        static int virtualWidth, virtualHeight;

        public static void Init(ref GraphicsDeviceManager graphics)
        {
            device = graphics;
        }

        public static void SetVirtualResolution(int width, int height)
        {
            virtualWidth = width;
            virtualHeight = height;
        }

        public static void SetResolution(int width, int height, bool fullScreen)
        {
            device.PreferredBackBufferWidth = width;
            device.PreferredBackBufferHeight = height;
            device.IsFullScreen = fullScreen;
            device.ApplyChanges();
        }

        public static void BeginDraw()
        {
            Viewport viewport = new Viewport();
            viewport.Width = device.PreferredBackBufferWidth;
            viewport.Height = device.PreferredBackBufferHeight;
            device.GraphicsDevice.Viewport = viewport;
        }

        public static Matrix getTransformationMatrix()
        {
            // Each axis scales by the back buffer over the virtual size, so 960 by 540 over 1120
            // by 630 gives about 0.857 both ways. With no virtual size set, the float division
            // gives infinity.
            return Matrix.CreateScale((float)device.PreferredBackBufferWidth / virtualWidth, (float)device.PreferredBackBufferHeight / virtualHeight, 1f);
        }
    }
}
