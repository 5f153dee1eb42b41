/*
 * Game1 is the game's main class. It loads vocabulary from XML files into static tables, loads
 * textures, fonts and sounds, picks a window resolution, and then hands each frame's update and
 * drawing to a MainMenu. Initialize runs LoadFiles before mainmenu.Create, so the tables are
 * filled before the menu is built. base.Initialize then triggers LoadContent, so Create runs
 * before any texture or font exists. Update exits on Back or Shift only at the main menu, and Draw
 * wraps the menu's drawing in one sprite batch using Resolution's transformation matrix.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using System.Xml;

namespace LetsLearnJapanese
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// The constructor overwrites these with 16 and 9.
        /// </summary>
        public static int safeX = 0;
        public static int safeY = 0;

        /// <summary>
        /// When isPC is 1, LoadContent loads keyboard key images into the button fields instead of
        /// controller images. LoadContent sets isLowfont to 1 when either maximum texture side is
        /// 2048 or less.
        /// </summary>
        public static int isPC = 1;
        public static int isLowfont = 0;

		/// <summary>
		/// The constructor replaces these with 1120 by 630 before passing them to
		/// Resolution.SetVirtualResolution.
		/// </summary>
		public static int width = 1088;
		public static int height = 612;

        private const int TargetFrameRate = 60;
        private const int BackBufferWidth = 1088;
        private const int BackBufferHeight = 612;
        private const Buttons ContinueButton = Buttons.A;

        public static GraphicsDeviceManager graphics;
        public static SpriteBatch spriteBatch;

        public static Texture2D overscanner, sidebar, grid, box, tab0, tab1, gbox, button0, button1;
        public static Texture2D buttonA, buttonB, buttonX, buttonY, buttonLT, buttonRT, buttonBack, dpad;
        public static Texture2D imgKata0, imgKata1, imgKata2, imgKata3;
        public static Texture2D imgHira0, imgHira1, imgHira2, imgHira3;
        public static Texture2D imgX, imgO, imgGZ, imgUpsell, imgLock, imgJap, imgTitle;

        public static SpriteFont japanFont, japanFont1, japanFont2, japanFont3, japanFontSmall;
        public static SoundEffect Supdown, Sleftright, Scorrect, Sincorrect, Saction, Sback;

        public static int sSounds = 1, sScroll = 1;

        /// <summary>
        /// Update reads the Back button from this pad. The enum default is PlayerIndex.One until
        /// something assigns it.
        /// </summary>
        public static PlayerIndex activePlayer;

        MainMenu mainmenu = new MainMenu();

        public static Random random = new Random();

        /// <summary>
        /// The first index is a list row. Rows 0 to 22 hold one file each, in fileList order. Row
        /// 23 gathers every word list and row 25 every kanji grade, sorted by English. grd keeps
        /// the source file index of each entry, amount the entry count per row, and total the count
        /// over file rows only.
        /// </summary>
        public static string[,] japanese = new String[30,2500];
        public static string[,] english = new String[30,2500];
        public static int[,] grd = new int[30,2500];
        public static int[] amount = new int[30];
        public static int total;

        /// <summary>
        /// toRadians turns degrees into radians, and toDegrees turns radians into degrees
        /// (57.2957... is 180/π). For example, toRadians(180) gives π.
        /// </summary>
        public static double toRadians(double angle)              // degrees -> radian
        {
            return ((Math.PI * angle) / 180);
        }
        public static double toDegrees(double angle)
        {
            return (57.2957795130823209 * angle);
        }
        /// <summary>
        /// This returns a value from 0 to max-1 from the shared Random. Next(0) returns 0 and a
        /// negative max throws.
        /// </summary>
        public static int rand(int max)
        {
            return random.Next(max);
        }

        /// <summary>
        /// Wrapp splits on spl and greedily packs the pieces into lines by character count, joining
        /// them with a space. For example, "ab cd ef" with maxLength 5 gives "ab cd" (2+2 is not
        /// over 5) and then "ef" (5+2 is over 5). A piece longer than maxLength is kept whole on
        /// its own line. Empty text gives an empty list.
        /// </summary>
        public static List<string> Wrapp(string text, int maxLength, char spl)
        {
            if (text.Length <= 0) return new List<string>();

            string[] array = text.Split(spl);
            List<string> strings = new List<string>();
            string currentString = "";

            foreach (var theString in array)
            {
                // Running length too long?
                if (currentString.Length > 0 && (currentString.Length > maxLength
                    || (currentString.Length + theString.Length) > maxLength))
                {
                    // Yep, save this string, refresh
                    strings.Add(currentString);
                    currentString = "";
                }

                // Pieces are always rejoined with a space, whatever spl was.
                if (currentString.Length > 0)
                    currentString += " " + theString;
                else
                    currentString += theString;
            }

            // Don't forget to add any remaining strings
            if (currentString.Length > 0)
                strings.Add(currentString);

            return strings;
        }

        /// <summary>
        /// Wrap works like Wrapp but measures widths in pixels with draw.font, and returns the
        /// lines joined by newlines instead of as a list. The width check uses the current line
        /// before the next piece and its space are added.
        /// </summary>
        public static string Wrap(string text, int maxLength, char spl)
        {
            if (text.Length <= 0) return "";

            string[] array = text.Split(spl);
            List<string> strings = new List<string>();
            string currentString = "";
            float currentLength = 0;
            float length = 0;

            foreach (var theString in array)
            {
                // The whole current line is measured again for every piece.
                currentLength = draw.font.MeasureString(currentString).X;
                length = draw.font.MeasureString(theString).X;

                // Running length too long?
                if (currentString.Length > 0 && (currentLength > maxLength
                    || (currentLength + length) > maxLength))
                {
                    // Yep, save this string, refresh
                    strings.Add(currentString);
                    currentString = "";
                }

                if (currentString.Length > 0)
                    currentString += " " + theString;
                else
                    currentString += theString;

                // A piece that is exactly "\n" is appended first and then closes the line. That
                // line therefore ends in a newline, and the join adds another.
                if(theString == "\n")
                {
                    strings.Add(currentString);
                    currentString = "";
                }
            }

            // Don't forget to add any remaining strings
            if (currentString.Length > 0)
                strings.Add(currentString);

            return String.Join("\n", strings.ToArray());
        }

        public Game1()
        {
            // With this set, the gamer services guide behaves as if the game were running as a
            // trial.
            Guide.SimulateTrialMode = true;

            graphics = new GraphicsDeviceManager(this);
            safeX = 16;
            safeY = 9;
            width = 1120;
            height = 630;

            // Resolution gets the device manager by reference before the virtual size is set. Draw
            // later passes Resolution.getTransformationMatrix to the sprite batch.
            Resolution.Init(ref graphics);
            Resolution.SetVirtualResolution(width, height);

            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Update recomputes this each frame from the Back button and both Shift keys.
        /// </summary>
        int backPress = 0;

        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.

        protected override void Initialize()
        {
            // The tables must be filled before the menu is created. base.Initialize comes last
            // because it calls LoadContent.
            LoadFiles();
            mainmenu.Create();
            base.Initialize();
        }

        /// LoadContent will be called once per game and is the place to load
        /// all of your content.

        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            
            // On low-font devices SpriteFont2 is skipped and SpriteFont5 is loaded instead.
            if (graphics.GraphicsDevice.GraphicsDeviceCapabilities.MaxTextureHeight <= 2048) isLowfont = 1;
            if (graphics.GraphicsDevice.GraphicsDeviceCapabilities.MaxTextureWidth <= 2048) isLowfont = 1;

            overscanner = Content.Load<Texture2D>("_overscan");
            sidebar = Content.Load<Texture2D>("_sidebar");
            grid = Content.Load<Texture2D>("_grid2");
            box = Content.Load<Texture2D>("_box");
            tab0 = Content.Load<Texture2D>("__tab0");
            tab1 = Content.Load<Texture2D>("__tab1");
            gbox = Content.Load<Texture2D>("gradebox0");
            button0 = Content.Load<Texture2D>("_button0");
            button1 = Content.Load<Texture2D>("_button1");

            // The same eight fields hold either controller or keyboard images, so drawing code can
            // use them without checking the platform.
            if (isPC == 0)
            {
                buttonBack = Content.Load<Texture2D>("xboxControllerBack");
                buttonY = Content.Load<Texture2D>("xboxControllerButtonY");
                buttonB = Content.Load<Texture2D>("xboxControllerButtonB");
                buttonA = Content.Load<Texture2D>("xboxControllerButtonA");
                buttonX = Content.Load<Texture2D>("xboxControllerButtonX");
                buttonLT = Content.Load<Texture2D>("xboxControllerLeftTrigger");
                buttonRT = Content.Load<Texture2D>("xboxControllerRightTrigger");
                dpad = Content.Load<Texture2D>("xboxControllerDPad");
            }
            else
            {
                buttonBack = Content.Load<Texture2D>("KeyShift");
                buttonY = Content.Load<Texture2D>("KeyUp");
                buttonB = Content.Load<Texture2D>("KeyRight");
                buttonA = Content.Load<Texture2D>("KeyDown");
                buttonX = Content.Load<Texture2D>("KeyLeft");
                buttonLT = Content.Load<Texture2D>("KeyQ");
                buttonRT = Content.Load<Texture2D>("KeyE");
                dpad = Content.Load<Texture2D>("KeyMove");
            }

            imgKata0 = Content.Load<Texture2D>("_katakana0");
            imgKata1 = Content.Load<Texture2D>("_katakana1");
            imgKata2 = Content.Load<Texture2D>("_katakana2");
            imgKata3 = Content.Load<Texture2D>("_katakana3");
            imgHira0 = Content.Load<Texture2D>("_hiragana0");
            imgHira1 = Content.Load<Texture2D>("_hiragana1");
            imgHira2 = Content.Load<Texture2D>("_hiragana2");
            imgHira3 = Content.Load<Texture2D>("_hiragana3");
            imgX = Content.Load<Texture2D>("_x1");
            imgO = Content.Load<Texture2D>("_r1");
            imgGZ = Content.Load<Texture2D>("welderix_orig");
            imgUpsell = Content.Load<Texture2D>("_upsell");
            imgLock = Content.Load<Texture2D>("_lock");
            imgJap = Content.Load<Texture2D>("_japlogo");
            imgTitle = Content.Load<Texture2D>("_titlescreen");

            japanFont = Content.Load<SpriteFont>("Fonts/SpriteFont1");
            // japanFont1 stays null when isLowfont is 1, and japanFontSmall stays null when it is
            // 0, so any reader of these fields has to check isLowfont.
            if (isLowfont == 0) japanFont1 = Content.Load<SpriteFont>("Fonts/SpriteFont2");
            japanFont2 = Content.Load<SpriteFont>("Fonts/SpriteFont3");
            japanFont3 = Content.Load<SpriteFont>("Fonts/SpriteFont4");
            if (isLowfont == 1) japanFontSmall = Content.Load<SpriteFont>("Fonts/SpriteFont5");

            Supdown = Content.Load<SoundEffect>("Sound/Nupdown");
            Sleftright = Content.Load<SoundEffect>("Sound/Nleftright");
            Scorrect = Content.Load<SoundEffect>("Sound/Ncorrect");
            Sincorrect = Content.Load<SoundEffect>("Sound/Nincorrect");
            Saction = Content.Load<SoundEffect>("Sound/Naction");
            Sback = Content.Load<SoundEffect>("Sound/Nback");

            // This picks the first 16:9 size whose threshold the display width strictly exceeds.
            // For example, 1280 gives 1120x630, 1024 gives 960x540, and exactly 960 falls through
            // to 800x450.
            int preferedWidth = 0;
            int preferedHeight = 0;
            int modwidth = graphics.GraphicsDevice.DisplayMode.Width;
            if (modwidth > 1120)
            {
                preferedWidth = 1120;
                preferedHeight = 630;
            }
            else if (modwidth > 960)
            {
                preferedWidth = 960;
                preferedHeight = 540;
            }
            else if (modwidth > 800)
            {
                preferedWidth = 800;
                preferedHeight = 450;
            }
            else
            {
                preferedWidth = 640;
                preferedHeight = 360;
            }

            Resolution.SetResolution(preferedWidth, preferedHeight, false);

            draw.color(Color.Black);
        }

        /// <summary>
        /// LoadFiles reads each question/answer file into its own row and copies kanji and word
        /// entries into the combined rows 25 and 23. It then sorts row 25 by its English text.
        /// Paths are opened relative to the working directory under "Content/".
        /// </summary>
        protected void LoadFiles()
        {
            string[] fileList = { "Symbols/hira.xml" /* HIRAGANA */, "Symbols/kata.xml" /* KATAKANA */, "Symbols/kanji_g1.xml", "Symbols/kanji_g2.xml", "Symbols/kanji_g3.xml", "Symbols/kanji_g4.xml", "Symbols/kanji_g5.xml", "Symbols/kanji_g6.xml", "Symbols/kanji_g7.xml",
                /* Alphabetical order from here */
                "Words/_adjectives.xml", "Words/_animals.xml", "Words/_body.xml", "Words/_calendar.xml", "Words/_colors.xml", "Words/_essential.xml", "Words/_food.xml", "Words/_katakana.xml",
                "Words/_numbers.xml", "Words/_people.xml", "Words/_placesvehicles.xml", "Words/_time.xml", "Words/_verbs.xml", "Words/_weathernature.xml" };

            total = 0;
            // i indexes entries in the current file, j the next slot in row 25, and g the next
            // slot in row 23.
            int i, j = 0, g = 0;

            // Rows 25 and 23 are filled across many files, so their counts cannot be reset inside
            // the per-file loop.
            amount[25] = 0;
            amount[23] = 0;

            for (int k = 0; k < fileList.Length; k++)
            {
                // File rows run from 0 to 22, so this reset never touches combined rows 23 or 25.
                amount[k] = 0;
                XmlTextReader reader = new XmlTextReader("Content/" + fileList[k]);
                // With no resolver, references to external resources in the XML are not fetched.
                reader.XmlResolver = null;
                string str = "";

                // i only advances when an A element is read. Each Q must therefore come before its
                // A, or the next Q overwrites the same slot.
                for (i = 0; reader.Read(); )
                {
                    reader.MoveToContent();

                    // Ms., Hir., Kat.
                    if (reader.Name == "Q" && reader.NodeType == XmlNodeType.Element)
                    {
                        reader.Read();
                        reader.MoveToContent();
                        japanese[k, i] = reader.Value;
                        grd[k, i] = k;
                        // Files 2 to 8 are kanji grades and go to row 25. Files from 9 on are word
                        // lists and go to row 23. Files 0 and 1 (kana) stay in their own rows
                        // only.
                        if (k > 1 && k < 9)
                        {
                            japanese[25, j] = reader.Value;
                            grd[25, j] = k;
                        }
                        else if (k > 8)
                        {
                            japanese[23, g] = reader.Value;
                            grd[23, g] = k;
                        }
                    }

                    // eng.
                    if (reader.Name == "A" && reader.NodeType == XmlNodeType.Element)
                    {
                        reader.Read();
                        reader.MoveToContent();
                        str = reader.Value;                        
                        if(k > 1 && k < 9)
                        {
                            english[k, i] = str;
                            english[25, j] = str;
                            j++;
                            amount[25]++;
                        }
                        else if (k > 8)
                        {
                            // Word answers must have at least three newline-separated lines, or
                            // indexing throws. The first three lines are reversed and any further
                            // lines are dropped. For example, "a\nb\nc" is stored as "c\nb\na".
                            string[] words = str.Split('\n');
                            english[k, i] = words[2]+"\n"+words[1]+"\n"+words[0];
                            english[23, g] = english[k, i];
                            g++;
                            amount[23]++;
                        }
                        else
                        {
                            english[k, i] = str;
                        }
                        // Counters move only once an answer is stored, so total and amount count
                        // complete pairs.
                        i++;
                        total++;
                        amount[k]++;
                    }
                }
                reader.Close();
            }

            List<String> myData = new List<String>();
            String[] tempData;
            // Row 25 is filled from slot 0 with no gaps, so the first null ends the scan. Each
            // entry becomes "english@japanese@grade", so sorting with the default string comparer
            // orders by English first. Text that contains '@' would shift the fields when split.
            for (i = 0; english[25, i] != null; i++) myData.Add(english[25, i] + "@" + japanese[25, i] + "@" + grd[25, i]);
            myData.Sort();

            // Taking the first item and removing it each time writes the sorted entries back from
            // slot 0. Row 23 keeps file order.
            for (i = 0; myData.Count > 0; i++)
            {
                tempData = myData[0].Split('@');
                english[25, i] = tempData[0];
                japanese[25, i] = tempData[1];
                grd[25, i] = Convert.ToInt32(tempData[2]);
                myData.RemoveAt(0);
            }
        }

        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        protected override void UnloadContent()
        {

        }

        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        protected override void Update(GameTime gameTime)
        {
            backPress = 0;
            // Back is checked even when the window is inactive, but the game only exits while the
            // menu reports state "main".
            if (GamePad.GetState(activePlayer).Buttons.Back == ButtonState.Pressed) backPress = 1;
            if (Keyboard.GetState().IsKeyDown(Keys.LeftShift)) backPress = 1;
            if (Keyboard.GetState().IsKeyDown(Keys.RightShift)) backPress = 1;
            if (backPress == 1 && mainmenu.menustate() == "main") Exit();

            // The menu is stepped only while the window has focus, so it stops advancing when the
            // window is in the background.
            if (this.IsActive)
            {
                mainmenu.Step(gameTime);
            }

            base.Update(gameTime);
        }

        /// This is called when the game should draw itself.
        protected override void Draw(GameTime gameTime)
        {
            // Resolution.BeginDraw runs before the clear.
            Resolution.BeginDraw();
            graphics.GraphicsDevice.Clear(Color.CornflowerBlue);

            // Everything MainMenu draws goes through this one deferred, alpha-blended batch with
            // Resolution's matrix. SaveState restores the device state when End is called.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState, Resolution.getTransformationMatrix());
            mainmenu.Draw(gameTime);
            spriteBatch.End();

	        base.Draw(gameTime);
        }
    }
}
