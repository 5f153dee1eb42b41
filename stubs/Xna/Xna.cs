// Stand-in for the XNA Framework 3.1, which no registry serves: only the members that the game calls,
// on Windows Forms and System.Drawing. A window of the back buffer's size, no audio device, no pads.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Keyboard = Microsoft.Xna.Framework.Input.Keyboard;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        internal GraphicsDeviceManager graphics;
        internal Form form = new Form();
        Timer timer = new Timer();
        Exception error;
        public ContentManager Content = new ContentManager();
        public GraphicsDevice GraphicsDevice { get { return graphics.GraphicsDevice; } }
        public bool IsActive { get { return form.Focused; } }

        public Game()
        {
            // Windows Forms reports either Shift as ShiftKey; it counts as LeftShift. A key let go
            // is held until the next Update has seen it, so a quick tap is not lost.
            HashSet<Keys> up = new HashSet<Keys>();
            form.KeyDown += (s, e) => { up.Remove(key(e)); Keyboard.down.Add(key(e)); };
            form.KeyUp += (s, e) => up.Add(key(e));
            timer.Interval = 1000 / 60;
            // An exception in Update or Draw ends the game and comes out of Run.
            timer.Tick += (s, e) =>
            {
                try
                {
                    Update(new GameTime());
                    Keyboard.down.ExceptWith(up);
                    up.Clear();
                    if (!timer.Enabled) return;
                    Draw(new GameTime());
                    using (var g = form.CreateGraphics()) g.DrawImage(GraphicsDevice.buffer, 0, 0);
                }
                catch (Exception x)
                {
                    error = x;
                    Exit();
                }
            };
        }

        static Keys key(KeyEventArgs e)
        {
            return e.KeyCode == System.Windows.Forms.Keys.ShiftKey ? Keys.LeftShift : (Keys)e.KeyCode;
        }

        public void Run()
        {
            Initialize();
            timer.Start();
            Application.Run(form);
            if (error != null) throw error;
        }

        public void Exit()
        {
            timer.Stop();
            form.Close();
        }

        protected virtual void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }
        public void Dispose() { form.Dispose(); }
    }

    public class GraphicsDeviceManager
    {
        Game game;
        public GraphicsDevice GraphicsDevice = new GraphicsDevice();
        public int PreferredBackBufferWidth = 800, PreferredBackBufferHeight = 480;
        public bool IsFullScreen;

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            game.graphics = this;
        }

        /// <summary>
        /// The back buffer and window take the new size, but IsFullScreen is ignored, so the window
        /// never goes full screen, unlike in XNA.
        /// </summary>
        public void ApplyChanges()
        {
            GraphicsDevice.buffer = new Bitmap(PreferredBackBufferWidth, PreferredBackBufferHeight);
            game.form.ClientSize = new Size(PreferredBackBufferWidth, PreferredBackBufferHeight);
        }
    }

    /// <summary>
    /// GameTime here carries no elapsed or total time, unlike XNA's.
    /// </summary>
    public class GameTime { }
    public enum PlayerIndex { One, Two, Three, Four }

    public struct Color
    {
        public byte R, G, B, A;
        public Color(int r, int g, int b) { R = (byte)r; G = (byte)g; B = (byte)b; A = 255; }
        public static readonly Color Black = new Color(0, 0, 0), White = new Color(255, 255, 255), Red = new Color(200, 0, 0), Green = new Color(0, 140, 0), CornflowerBlue = new Color(100, 149, 237);
        internal System.Drawing.Color ToSystem() { return System.Drawing.Color.FromArgb(A, R, G, B); }
    }

    public struct Vector2
    {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
    }

    public struct Matrix
    {
        public float M11, M22, M41, M42;
        /// <summary>
        /// Only the x and y scales are kept; z is ignored, unlike XNA's full four by four scale
        /// matrix.
        /// </summary>
        public static Matrix CreateScale(float x, float y, float z) { Matrix m = new Matrix(); m.M11 = x; m.M22 = y; return m; }
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice
    {
        internal Bitmap buffer = new Bitmap(800, 480);
        public Viewport Viewport;
        public DisplayMode DisplayMode = new DisplayMode();
        // A fixed figure of the stand-in device.
        public GraphicsDeviceCapabilities GraphicsDeviceCapabilities = new GraphicsDeviceCapabilities();

        public void Clear(Color c)
        {
            using (var g = System.Drawing.Graphics.FromImage(buffer)) g.Clear(c.ToSystem());
        }
    }

    public class DisplayMode { public int Width { get { return Screen.PrimaryScreen.Bounds.Width; } } }
    public class GraphicsDeviceCapabilities { public int MaxTextureWidth = 4096, MaxTextureHeight = 4096; }
    public struct Viewport { public int Width, Height; }
    public enum SpriteBlendMode { AlphaBlend }
    public enum SpriteSortMode { Deferred }
    public enum SaveStateMode { SaveState }

    public class Texture2D
    {
        internal Bitmap bitmap;
        public int Width { get { return bitmap.Width; } }
        public int Height { get { return bitmap.Height; } }
    }

    public class SpriteFont
    {
        static System.Drawing.Graphics measure = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
        internal Font font;
        public Vector2 MeasureString(string text)
        {
            SizeF size = measure.MeasureString(text, font);
            return new Vector2(size.Width, size.Height);
        }
    }

    // Draws into the back buffer; a sprite's tint colour is not applied.
    public class SpriteBatch
    {
        GraphicsDevice device;
        System.Drawing.Graphics g;
        public SpriteBatch(GraphicsDevice device) { this.device = device; }

        /// <summary>
        /// Each Draw call paints at once and the blend and save modes are ignored, whereas XNA's
        /// Deferred mode draws the whole batch at End.
        /// </summary>
        public void Begin(SpriteBlendMode blend, SpriteSortMode sort, SaveStateMode save, Matrix m)
        {
            g = System.Drawing.Graphics.FromImage(device.buffer);
            g.Transform = new System.Drawing.Drawing2D.Matrix(m.M11, 0, 0, m.M22, m.M41, m.M42);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            g.DrawImage(texture.bitmap, position.X, position.Y, texture.Width, texture.Height);
        }

        public void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            using (var brush = new SolidBrush(color.ToSystem())) g.DrawString(text, font.font, brush, position.X, position.Y);
        }

        public void End() { g.Dispose(); }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        public string RootDirectory;

        // name.png, name.spritefont (XNA's font description) or name.wav; a missing file throws.
        public T Load<T>(string name)
        {
            // Each call reads the raw file anew and returns a new object. XNA's ContentManager
            // instead loads compiled .xnb assets and returns the same instance for a name already
            // loaded.
            string path = Path.Combine(RootDirectory, name);
            object asset;
            if (typeof(T) == typeof(Texture2D)) asset = new Texture2D { bitmap = new Bitmap(path + ".png") };
            else if (typeof(T) == typeof(SpriteFont))
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(path + ".spritefont");
                asset = new SpriteFont { font = new Font(xml.SelectSingleNode("//FontName").InnerText, float.Parse(xml.SelectSingleNode("//Size").InnerText)) };
            }
            else
            {
                File.ReadAllBytes(path + ".wav");
                asset = new Audio.SoundEffect();
            }
            return (T)asset;
        }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    // There is no audio device here: Play makes no sound and counts the sounds asked for.
    public class SoundEffect
    {
        public static int played;
        public bool Play() { played++; return true; }
    }
}

namespace Microsoft.Xna.Framework.Input
{
    // Windows key codes, as in XNA.
    public enum Keys { Left = 37, Up = 38, Right = 39, Down = 40, A = 65, D = 68, E = 69, Q = 81, S = 83, W = 87, LeftShift = 160, RightShift = 161 }
    public enum Buttons { A, B, X, Y, Back, LeftTrigger, RightTrigger, DPadUp, DPadDown, DPadLeft, DPadRight }
    public enum ButtonState { Released, Pressed }

    public struct KeyboardState
    {
        internal Keys[] keys;
        public bool IsKeyDown(Keys key) { return Array.IndexOf(keys, key) >= 0; }
    }

    // The keys held down, filled by the window (and by tests).
    public static class Keyboard
    {
        public static HashSet<Keys> down = new HashSet<Keys>();
        public static KeyboardState GetState() { return new KeyboardState { keys = new List<Keys>(down).ToArray() }; }
    }

    // No pad is connected here, so nothing on one is pressed.
    public struct GamePadButtons { public ButtonState Back; }
    public struct GamePadState
    {
        public GamePadButtons Buttons;
        public bool IsButtonDown(Buttons button) { return false; }
    }
    public static class GamePad { public static GamePadState GetState(PlayerIndex player) { return new GamePadState(); } }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool SimulateTrialMode;
        public static bool IsTrialMode { get { return SimulateTrialMode; } }
        // The marketplace stand-in: there is no store here, so it answers unpaid and trial mode stays on.
        public static void ShowMarketplace(PlayerIndex player) { }
    }
}

// Game1 names these namespaces and calls nothing in them.
namespace Microsoft.Xna.Framework.Net { public class NetworkSession { } }
namespace Microsoft.Xna.Framework.Storage { public class StorageDevice { } }
