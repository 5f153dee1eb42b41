/*
 * Runs the whole game through Play, a Game1 that sets the held keys from a script on each Update
 * and exits after a set number of frames. The tests then check the static fields that MainMenu and
 * Game1 leave behind. Keys take the place of buttons through MainMenu's table: Down is A, Right is
 * B, Left is X, Up is Y, Q and E are the triggers, W, A, S and D are the D-pad, and LeftShift is
 * Back. That shared static state is why the tests run one at a time.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LetsLearnJapanese
{
    // Game1 in its own loop: keys(frame) names the keys held on each frame; it stops after count frames.
    public class Play : Game1
    {
        public Func<int, string> keys;
        public int count, frames;

        /// <summary>
        /// Run returns only once Exit is called, which happens on the count-th Update unless the
        /// game quits first.
        /// </summary>
        public static Play run(Func<int, string> keys, int count)
        {
            Play play = new Play { keys = keys, count = count };
            play.Run();
            return play;
        }

        /// <summary>
        /// Frame f holds the keys in keys[f], and the run lasts one frame per string.
        /// </summary>
        public static Play run(params string[] keys)
        {
            return run(f => keys[f], keys.Length);
        }

        // The title, then S to main menu item n and Down (A) to open it.
        public static string[] open(int n, params string[] then)
        {
            // open(2) gives Down, blank, S, blank, S, blank, Down, blank, which is 4 + 2n frames.
            // Each press is followed by a frame with nothing held, so the next press counts as
            // new.
            return new[] { "Down", "" }.Concat(Enumerable.Repeat("S,", n).SelectMany(s => s.Split(','))).Concat(new[] { "Down", "" }).Concat(then).ToArray();
        }

        protected override void Update(GameTime gameTime)
        {
            // Clearing first means any key absent from this frame's space-separated string counts
            // as let go.
            Keyboard.down.Clear();
            foreach (string k in keys(frames).Split(' '))
                if (k != "") Keyboard.down.Add((Keys)Enum.Parse(typeof(Keys), k));
            base.Update(gameTime);
            if (++frames == count) Exit();
        }

        // Without Run the window is never shown, so it lacks the focus.
        public void Unfocused()
        {
            Initialize();
            Update(new GameTime());
        }
    }

    public class GameTests
    {
        [Fact]
        public void StartScalesTheVirtualScreenToTheWindow()
        {
            // The tests run on a 1024-wide screen.
            Play.run("");
            Assert.Equal(540, Game1.graphics.PreferredBackBufferHeight);
            Assert.Equal(960f / 1120, Resolution.getTransformationMatrix().M11, 4);
            Assert.Equal(540f / 630, Resolution.getTransformationMatrix().M22, 4);
        }

        [Fact]
        public void ListsLoadAndLoadingAgainCountsTheSame()
        {
            Play.run("");
            Play.run("");
            Assert.Equal(new[] { 4, 4, 28, 56 }, new[] { Game1.amount[0], Game1.amount[22], Game1.amount[25], Game1.amount[23] });
            Assert.Equal(92, Game1.total);
            for (int i = 0; i < 28; i++)
            {
                int k = Game1.grd[25, i];
                if (i > 0) Assert.True(string.Compare(Game1.english[25, i - 1], Game1.english[25, i]) < 0);
                Assert.Contains(Enumerable.Range(0, 4), j => Game1.japanese[k, j] == Game1.japanese[25, i] && Game1.english[k, j] == Game1.english[25, i]);
            }
            Assert.Equal("はな\nhana\nflower", Game1.english[23, 55]);
            Assert.Equal(22, Game1.grd[23, 55]);
        }

        [Fact]
        public void ShiftQuitsOnTheMainMenuOnly()
        {
            // LeftShift on the title does nothing and Down opens the main menu. The second
            // LeftShift quits there, on the fifth of seven frames.
            Assert.Equal(5, Play.run("LeftShift", "", "Down", "", "LeftShift", "", "").frames);
            // Elsewhere it goes back to the main menu when it is let go.
            Assert.Equal(15, Play.run(Play.open(4, "LeftShift", "LeftShift", "")).frames);
            Assert.Equal("main", MainMenu.state);
        }

        [Fact]
        public void ChartPagesStayWithinFour()
        {
            // E, D, E, E and E are five steps right, so the page rises past 3 and is held at 3.
            Play.run(Play.open(0, "E", "", "D", "", "E", "", "E", "", "E"));
            Assert.Equal(3, MainMenu.page);
            // On Katakana, E gives page 1, A (DPadLeft) gives 0, and Q would give -1, which is
            // held at 0.
            Play.run(Play.open(1, "E", "", "A", "", "Q"));
            Assert.Equal(0, MainMenu.page);
        }

        [Fact]
        public void StudyStepsThroughTheListsAndPages()
        {
            Play.run(Play.open(2, "Q"));
            Assert.Equal(22, MainMenu.lists[MainMenu.list]);
            // Kanji, in trial mode: locked, so S moves nothing and A opens the upsell.
            Play.run(Play.open(2, "Q", "", "E", "", "E", "", "E", "", "S", "", "Down"));
            Assert.Equal(0, MainMenu.entry);
            Assert.Equal("upsell", MainMenu.state);
            // Trial mode is turned off on each frame before the game reads it. E, E move to
            // position 2, Kanji, and S on the even frames from 12 to 34 is twelve presses,
            // bringing entry to 12 and page to 1.
            Play.run(f => { Guide.SimulateTrialMode = false; return f < 12 ? Play.open(2, "E", "", "E", "")[f] : f % 2 == 0 ? "S" : ""; }, 36);
            Assert.Equal(12, MainMenu.entry);
            Assert.Equal(1, MainMenu.page);
        }

        [Fact]
        public void QuizMarksRightAndWrongAndKeepsTheScore()
        {
            string[] faces = { "Down", "Right", "Left", "Up" }, start = Play.open(3);
            string seen = "";
            Play.run(f =>
            {
                if (f < start.Length) return start[f];
                if (f % 2 == 1) return "";
                if (MainMenu.answer.Distinct().Count() < 4 || MainMenu.answer[MainMenu.correct] != Game1.english[0, MainMenu.question]) seen += "bad ";
                seen += MainMenu.right + "/" + MainMenu.asked + (MainMenu.picked >= 0 ? "! " : " ");
                int n = f - start.Length;
                // The quiz is pressed on every other frame. Step 0 picks the right face and is
                // recorded before the next press as 1/1!. Step 2 presses A to move on, and step 4
                // picks the face after the right one, which is wrong.
                return n == 2 ? "Down" : faces[(MainMenu.correct + n / 4) % 4];
            }, start.Length + 6);
            Assert.Equal("0/0 1/1! 1/1 ", seen);
            Assert.Equal(2, MainMenu.asked);
            Assert.Equal(1, MainMenu.right);
        }

        [Fact]
        public void OptionsTurnSoundsAndScrollOff()
        {
            // Down (A) turns Sounds off on row 0, S moves to Scroll, and D turns Scroll off. The
            // next run then plays nothing and grid stays at 0.
            Play.run(Play.open(4, "Down", "", "S", "", "D", ""));
            int played = SoundEffect.played;
            Play.run(Play.open(0, "E"));
            Assert.Equal(played, SoundEffect.played);
            Assert.Equal(0, MainMenu.grid);
            Game1.sSounds = Game1.sScroll = 1;
            Play.run(Play.open(0, "E"));
            Assert.True(SoundEffect.played > played && MainMenu.grid > 0);
        }

        [Fact]
        public void TrialLocksListsAndTheMarketplaceAnswersUnpaid()
        {
            // In trial mode, open(5) reaches Unlock in 14 frames, A opens the marketplace, and
            // LeftShift returns to the main menu, for 18 frames in all.
            Assert.Equal(18, Play.run(Play.open(5, "Down", "", "LeftShift", "")).frames);
            Assert.True(Guide.IsTrialMode);
            Assert.Equal("main", MainMenu.state);
            // locked(1) is 0 and locked(2) is 1, so the sum is 0.
            Assert.Equal(0, MainMenu.locked(1) + 1 - MainMenu.locked(2));
            Guide.SimulateTrialMode = false;
            Assert.Equal(0, MainMenu.locked(2));
            // Out of trial mode there is no sixth item: the fifth, Options, opens.
            Play.run(f => { Guide.SimulateTrialMode = false; return Play.open(5)[f]; }, 14);
            Assert.Equal("options", MainMenu.state);
        }

        [Fact]
        public void MenuDoesNotStepWithoutTheFocus()
        {
            new Play { keys = f => "Down" }.Unfocused();
            Assert.Equal("title", MainMenu.state);
        }

        [Fact]
        public void Helpers()
        {
            // The run loads the fonts that the wrapping checks measure with.
            Play.run("");
            draw.font = Game1.japanFont3;
            string[] lines = Game1.Wrap("the quick brown fox jumps over the lazy dog", 120, ' ').Split('\n');
            Assert.True(lines.Length > 2 && lines.All(line => draw.font.MeasureString(line).X <= 120));
            Assert.Equal(new[] { "ab cd", "ef" }, Game1.Wrapp("ab cd ef", 5, ' '));
            Assert.Equal(Math.PI, Game1.toRadians(180), 9);
            Assert.Equal(180, Game1.toDegrees(Math.PI), 9);
            Assert.InRange(Game1.rand(3), 0, 2);
        }
    }
}
