/*
 * Runs the menus and study screens as a state machine on the static string state, which Step
 * advances from input and Draw renders in matching branches. Each Step first copies every button's
 * held flag from now into last and then reads the new one from the active pad or its key, so press
 * reports a button only on the frame it goes down. The fields are public and static, so the tests
 * read them directly. list is a position in lists, and lists[list] is the row of Game1's english,
 * japanese, amount and grd tables that the study list, the quiz and the tabs all use.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LetsLearnJapanese
{
    public class MainMenu
    {
        /// <summary>
        /// Holds title, main, or one of the screens named in opens: chart, list, quiz, options or
        /// upsell.
        /// </summary>
        public static string state = "title";
        /// <summary>
        /// sel is the lit main menu item and opt the options row (0 sounds, 1 scroll). chart is 0
        /// for Hiragana and 1 for Katakana, list is a position in lists, entry is the lit word of
        /// the study list, and grid is the background's scroll offset in pixels.
        /// </summary>
        public static int sel, opt, chart, page, list, entry, grid;
        /// <summary>
        /// question is an entry of the current row, and correct is the slot 0 to 3 that holds its
        /// English. picked is the chosen slot, or -1 before an answer. right and asked are the
        /// score shown as right / asked.
        /// </summary>
        public static int question, correct, picked, right, asked;
        /// <summary>
        /// The English shown beside the A, B, X and Y images; slot n is answered by pad[n].
        /// </summary>
        public static string[] answer = new string[4];

        // The lists in the order LT/RT steps through them, and each row's name.
        public static int[] lists = { 0, 1, 25, 2, 3, 4, 5, 6, 7, 8, 23, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22 };
        /// <summary>
        /// Indexed by row, not by position in lists. Row 24 has an empty name and is left out of
        /// lists, and row 25, Kanji, comes third in it.
        /// </summary>
        public static string[] names = { "Hiragana", "Katakana", "Grade 1", "Grade 2", "Grade 3", "Grade 4", "Grade 5", "Grade 6", "Grade 7",
            "Adjectives", "Animals", "Body", "Calendar", "Colors", "Essential", "Food", "Katakana words", "Numbers", "People",
            "Places, vehicles", "Time", "Verbs", "Weather, nature", "Words", "", "Kanji" };
        /// <summary>
        /// Parallel to opens, so item n opens screen opens[n]. The sixth item, Unlock, is drawn and
        /// reachable only in trial mode.
        /// </summary>
        static string[] items = { "Hiragana", "Katakana", "Study", "Quiz", "Options", "Unlock full game" };
        static string[] opens = { "chart", "chart", "list", "quiz", "options", "upsell" };

        // On the PC each pad button has the key that its image shows.
        static Buttons[] pad = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.LeftTrigger, Buttons.RightTrigger, Buttons.Back,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };
        /// <summary>
        /// Parallel to pad, so key[n] counts as pad[n]. Index 6 is Back, held by LeftShift, and
        /// Step adds RightShift too.
        /// </summary>
        static Keys[] key = { Keys.Down, Keys.Right, Keys.Left, Keys.Up, Keys.Q, Keys.E, Keys.LeftShift, Keys.W, Keys.S, Keys.A, Keys.D };
        /// <summary>
        /// 1 where pad[n] was held on this frame (now) or on the frame before (last).
        /// </summary>
        int[] now = new int[pad.Length], last = new int[pad.Length];

        /// <summary>
        /// Puts the menu back on the title with every position at its start. The quiz score and
        /// question keep their values until a screen is opened from the main menu.
        /// </summary>
        public void Create()
        {
            state = "title";
            sel = opt = chart = page = list = entry = grid = 0;
        }

        public string menustate()
        {
            return state;
        }

        /// <summary>
        /// In trial mode this gives 1 for every row past 1, so only Hiragana and Katakana stay
        /// open; for example, locked(25) is 1. The argument is a row, so callers pass lists[list],
        /// not list.
        /// </summary>
        public static int locked(int row)
        {
            return Guide.IsTrialMode && row > 1 ? 1 : 0;
        }

        /// <summary>
        /// Gives 1 only on the frame a button goes down. A button held for three frames gives
        /// now/last 1/0, 1/1, 1/1, so the result is 1, 0, 0. b must be one of pad, because its
        /// index picks the flag.
        /// </summary>
        int press(Buttons b)
        {
            int n = Array.IndexOf(pad, b);
            return now[n] == 1 && last[n] == 0 ? 1 : 0;
        }

        /// <summary>
        /// Plays only while Game1.sSounds is 1.
        /// </summary>
        static void play(SoundEffect sound)
        {
            if (Game1.sSounds == 1) sound.Play();
        }

        /// <summary>
        /// Picks a random entry of the current row and a random slot for its English, then fills
        /// the other three slots with the English of random entries from the same row. Clearing
        /// answer to null marks those three slots as unfilled. A draw already present in any slot,
        /// the right answer included, is drawn again, so all four answers differ. The row therefore
        /// needs at least four different English strings, or the loop never ends.
        /// </summary>
        static void ask()
        {
            int row = lists[list];
            question = Game1.rand(Game1.amount[row]);
            correct = Game1.rand(4);
            picked = -1;
            Array.Clear(answer, 0, 4);
            answer[correct] = Game1.english[row, question];
            for (int n = 0; n < 4; n++)
                while (answer[n] == null)
                {
                    string s = Game1.english[row, Game1.rand(Game1.amount[row])];
                    if (Array.IndexOf(answer, s) < 0) answer[n] = s;
                }
        }

        /// <summary>
        /// Refreshes the button flags, scrolls the background, and then handles the input of the
        /// current screen only.
        /// </summary>
        public void Step(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();
            GamePadState buttons = GamePad.GetState(Game1.activePlayer);
            for (int n = 0; n < pad.Length; n++)
            {
                // last must be taken before now is overwritten, or press would never see an edge.
                last[n] = now[n];
                now[n] = buttons.IsButtonDown(pad[n]) || keys.IsKeyDown(key[n]) ? 1 : 0;
            }
            // RightShift also holds Back, so either Shift works as Back.
            if (keys.IsKeyDown(Keys.RightShift)) now[6] = 1;
            // The offset wraps at the grid image's width, so the tiled background in Draw scrolls
            // without a seam.
            if (Game1.sScroll == 1) grid = (grid + 1) % Game1.grid.Width;

            if (state == "title")
            {
                // Any of the four pads can start the game, and its A makes it the active player.
                // now[0] is set because buttons was read from the old active pad, so press(A)
                // still sees this frame's press.
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                    if (GamePad.GetState(i).IsButtonDown(Buttons.A))
                    {
                        Game1.activePlayer = i;
                        now[0] = 1;
                    }
                if (press(Buttons.A) == 1) state = "main";
            }
            else if (state == "main")
            {
                int old = sel;
                if (press(Buttons.DPadUp) == 1 && sel > 0) sel--;
                // sel runs from 0 to 4 in the full game and from 0 to 5 in trial mode, matching
                // the buttons Draw shows.
                if (press(Buttons.DPadDown) == 1 && sel < (Guide.IsTrialMode ? 5 : 4)) sel++;
                if (sel != old) play(Game1.Supdown);
                if (press(Buttons.A) == 1)
                {
                    play(Game1.Saction);
                    state = opens[sel];
                    // chart only matters for items 0 and 1, where it picks the Hiragana or the
                    // Katakana pages.
                    chart = sel;
                    // Opening a screen starts it at its first page and entry with a zero score.
                    page = entry = right = asked = 0;
                    if (state == "quiz") ask();
                }
            }
            // Back quits on main (Game1 does it), so the other screens go back when it is let go.
            else if (now[6] == 0 && last[6] == 1)
            {
                // On the frame Back is let go, the screen handles no other input, because this
                // branch comes before theirs.
                play(Game1.Sback);
                state = "main";
            }
            else if (state == "chart")
            {
                int old = page;
                // Right or RT adds one and Left or LT takes one away, and then the page is held
                // within 0 to 3. On page 3, Right gives 4, which is clamped back to 3 and plays no
                // sound.
                page += press(Buttons.DPadRight) + press(Buttons.RightTrigger) - press(Buttons.DPadLeft) - press(Buttons.LeftTrigger);
                page = Math.Max(0, Math.Min(3, page));
                if (page != old) play(Game1.Sleftright);
            }
            else if (state == "options")
            {
                // With only two rows, Up or Down simply flips opt between 0 and 1.
                if (press(Buttons.DPadUp) + press(Buttons.DPadDown) > 0)
                {
                    opt = 1 - opt;
                    play(Game1.Supdown);
                }
                if (press(Buttons.A) + press(Buttons.DPadLeft) + press(Buttons.DPadRight) > 0)
                {
                    // The sound plays after the toggle, so turning sounds off is silent and
                    // turning them on is heard.
                    if (opt == 0) Game1.sSounds = 1 - Game1.sSounds;
                    else Game1.sScroll = 1 - Game1.sScroll;
                    play(Game1.Saction);
                }
            }
            else if (state == "upsell")
            {
                if (press(Buttons.A) == 1) Guide.ShowMarketplace(Game1.activePlayer);
            }
            else
            {
                // This branch serves the list and quiz screens; RT gives +1 and LT gives -1.
                int step = press(Buttons.RightTrigger) - press(Buttons.LeftTrigger);
                if (step != 0)
                {
                    // Adding lists.Length keeps the sum from going negative before the modulo.
                    // From position 0, LT gives (0 - 1 + 25) % 25 = 24, which is row 22.
                    list = (list + step + lists.Length) % lists.Length;
                    page = entry = 0;
                    play(Game1.Sleftright);
                    // Changing list during a quiz asks a new question from the new row, and the
                    // score carries on.
                    if (state == "quiz") ask();
                }
                // A locked list takes no other input: A leads to the upsell and Back to the main
                // menu.
                if (locked(lists[list]) == 1)
                {
                    if (press(Buttons.A) == 1)
                    {
                        play(Game1.Saction);
                        state = "upsell";
                    }
                }
                else if (state == "list")
                {
                    int old = entry;
                    if (press(Buttons.DPadUp) == 1 && entry > 0) entry--;
                    if (press(Buttons.DPadDown) == 1 && entry < Game1.amount[lists[list]] - 1) entry++;
                    if (entry != old) play(Game1.Supdown);
                    // Twelve entries fit on a page, so entry 12 shows page 1.
                    page = entry / 12;
                }
                else if (picked >= 0)
                {
                    // Once an answer is picked, only A is read, and it moves on to the next
                    // question.
                    if (press(Buttons.A) == 1) ask();
                }
                else
                {
                    // pad[0] to pad[3] are A, B, X and Y, so button n picks answer slot n.
                    for (int n = 0; n < 4; n++)
                        if (press(pad[n]) == 1)
                        {
                            picked = n;
                            asked++;
                            if (n == correct) right++;
                            play(n == correct ? Game1.Scorrect : Game1.Sincorrect);
                        }
                }
            }
        }

        // A row of button images and what they do, at the bottom of the screen.
        static void legend(params object[] pairs)
        {
            // pairs alternates an image with its label and must have an even count. An empty label
            // leaves just the gap, so LT followed by RT with a single label reads as one pair.
            int x = 40;
            draw.font = Game1.japanFont3;
            draw.color(Color.Black);
            for (int n = 0; n < pairs.Length; n += 2)
            {
                Texture2D img = (Texture2D)pairs[n];
                draw.sprite(img, x, 590);
                draw.text(x + img.Width + 6, 595, (string)pairs[n + 1]);
                // The next pair starts 30 pixels past this one's label.
                x += img.Width + 30 + (int)draw.font.MeasureString((string)pairs[n + 1]).X;
            }
        }

        /// <summary>
        /// Draws menu row n, lit when on is 1, 62 pixels below row n - 1.
        /// </summary>
        static void button(int n, int on, string s)
        {
            draw.sprite(on == 1 ? Game1.button1 : Game1.button0, 380, 180 + n * 62);
            draw.text(400, 192 + n * 62, s);
        }

        /// <summary>
        /// Draws the background, then the screen named by state, in the same branches as Step.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            draw.sprite(Game1.overscanner, 0, 0);
            // The first column starts one tile width left of the offset, so the left edge stays
            // covered at every offset. With a tile 64 wide and offset 10, tiles start at -54, 10,
            // 74 and so on.
            for (int x = grid - Game1.grid.Width; x < Game1.width; x += Game1.grid.Width)
                for (int y = 0; y < Game1.height; y += Game1.grid.Height)
                    draw.sprite(Game1.grid, x, y);

            int row = lists[list];
            // isLowfont swaps in a smaller font for the Japanese text.
            SpriteFont big = Game1.isLowfont == 1 ? Game1.japanFontSmall : Game1.japanFont1;
            draw.font = Game1.japanFont2;
            draw.color(Color.Black);
            if (state == "title")
            {
                draw.sprite(Game1.imgTitle, 160, 40);
                draw.sprite(Game1.imgGZ, 460, 370);
                draw.text(430, 510, "Press");
                draw.sprite(Game1.buttonA, 510, 512);
                draw.text(555, 510, "to start");
                legend(Game1.buttonA, "Start");
            }
            else if (state == "main")
            {
                draw.sprite(Game1.sidebar, 0, 0);
                draw.sprite(Game1.imgJap, 360, 30);
                for (int n = 0; n < (Guide.IsTrialMode ? 6 : 5); n++) button(n, n == sel ? 1 : 0, items[n]);
                draw.font = Game1.japanFont3;
                draw.text(20, 300, Game1.total + " symbols and words");
                legend(Game1.dpad, "Move", Game1.buttonA, "Open", Game1.buttonBack, "Quit");
            }
            else if (state == "chart")
            {
                Texture2D[] pages = { Game1.imgHira0, Game1.imgHira1, Game1.imgHira2, Game1.imgHira3, Game1.imgKata0, Game1.imgKata1, Game1.imgKata2, Game1.imgKata3 };
                // The Hiragana pages come first, so chart 1, page 2 gives index 6, which is
                // imgKata2.
                draw.sprite(pages[chart * 4 + page], 160, 40);
                draw.text(530, 520, (page + 1) + " / 4");
                legend(Game1.buttonLT, "", Game1.buttonRT, "Page", Game1.dpad, "Page", Game1.buttonBack, "Back");
            }
            else if (state == "options")
            {
                // Row 0 is lit when opt is 0, and row 1 when opt is 1.
                button(0, 1 - opt, "Sounds: " + (Game1.sSounds == 1 ? "On" : "Off"));
                button(1, opt, "Scroll: " + (Game1.sScroll == 1 ? "On" : "Off"));
                legend(Game1.dpad, "Move", Game1.buttonA, "Change", Game1.buttonBack, "Back");
            }
            else if (state == "upsell")
            {
                draw.sprite(Game1.imgUpsell, 160, 40);
                legend(Game1.buttonA, "Unlock", Game1.buttonBack, "Back");
            }
            else
            {
                draw.font = Game1.japanFont3;
                // Draws tabs for the previous, current and next lists, wrapping as in Step and set
                // 210 pixels apart. Each locked list gets a lock on its tab.
                for (int d = -1; d <= 1; d++)
                {
                    int r = lists[(list + d + lists.Length) % lists.Length];
                    draw.sprite(d == 0 ? Game1.tab1 : Game1.tab0, 460 + d * 210, 20);
                    draw.text(468 + d * 210, 30, names[r]);
                    if (locked(r) == 1) draw.sprite(Game1.imgLock, 624 + d * 210, 24);
                }
                if (locked(row) == 1)
                {
                    draw.sprite(Game1.imgLock, 544, 240);
                    draw.text(440, 290, "The full game unlocks this list");
                    legend(Game1.buttonLT, "", Game1.buttonRT, "List", Game1.buttonA, "Unlock", Game1.buttonBack, "Back");
                }
                else if (state == "list")
                {
                    // Only the current page's entries are drawn: up to twelve, and fewer on the
                    // last page.
                    for (int n = page * 12; n < Math.Min(Game1.amount[row], page * 12 + 12); n++)
                    {
                        // The entries sit in four columns and three rows. Entry 17 is in column 17
                        // % 4 = 1 and row 17 % 12 / 4 = 1, at 300, 245.
                        int x = 40 + n % 4 * 260, y = 80 + n % 12 / 4 * 165;
                        draw.sprite(Game1.box, x, y);
                        draw.color(n == entry ? Color.Red : Color.Black);
                        draw.text(x + 10, y + 70, Game1.Wrap(Game1.english[row, n], 230, ' '));
                        // The grade badge shows on the Grade 1 to 7 rows and on Kanji. For Kanji,
                        // the tests find each symbol in row grd, so a symbol from row 2, named
                        // Grade 1, shows 1.
                        if ((row > 1 && row < 9) || row == 25)
                        {
                            draw.sprite(Game1.gbox, x + 200, y + 8);
                            draw.text(x + 212, y + 12, "" + (Game1.grd[row, n] - 1));
                        }
                        // The Japanese uses the big font, and then the small font is put back for
                        // the next box's English.
                        draw.font = big;
                        draw.text(x + 10, y + 5, Game1.japanese[row, n]);
                        draw.font = Game1.japanFont3;
                    }
                    legend(Game1.buttonLT, "", Game1.buttonRT, "List", Game1.dpad, "Move", Game1.buttonBack, "Back");
                }
                else
                {
                    Texture2D[] faces = { Game1.buttonA, Game1.buttonB, Game1.buttonX, Game1.buttonY };
                    draw.sprite(Game1.box, 435, 80);
                    draw.font = Game1.japanFont2;
                    draw.text(40, 90, right + " / " + asked);
                    for (int n = 0; n < 4; n++)
                    {
                        draw.sprite(faces[n], 380, 260 + n * 80);
                        // The right answer turns green only after a pick.
                        draw.color(picked >= 0 && n == correct ? Color.Green : Color.Black);
                        draw.text(430, 255 + n * 80, answer[n]);
                    }
                    // O or X shows whether the picked slot was the correct one.
                    if (picked >= 0) draw.sprite(picked == correct ? Game1.imgO : Game1.imgX, 720, 110);
                    draw.font = big;
                    draw.color(Color.Black);
                    draw.text(445, 85, Game1.japanese[row, question]);
                    legend(Game1.buttonLT, "", Game1.buttonRT, "List", Game1.buttonA, picked >= 0 ? "Next" : "Answer", Game1.buttonBack, "Back");
                }
            }
        }
    }
}
