/*
 * Runs whole games on scripted input and checks the log each one prints. Each script is Play's
 * lead-in to a race (menus, racer count, level and countdown) followed by the test's own "N keys"
 * lines. Play.FrameOf finds the first log line that holds a text at or after a given frame. Most
 * checks order events after the first "sound go", while the screenshot test reads the bitmap the
 * game writes.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace RaceGame.Tests
{
    public class RaceTests
    {
        [Theory]
        [InlineData(2)]
        [InlineData(4)]
        public void CountdownThenRacersRunJumpAndPass(int players)
        {
            // Racer 0 starts last and hops over the others on pad One.
            string printed = Play.Game(Play.ToRace(players) + Play.Countdown + "60 One.DPadRight One.A\n100 One.DPadRight\n");

            int go = Play.FrameOf(printed, "sound go");
            // Only the text before the first "sound go" is searched, so exactly three countdown
            // sounds must come before it.
            Assert.Equal(3, Regex.Matches(printed.Substring(0, printed.IndexOf("sound go")), "sound countdown").Count);
            // FrameOf gives -1 when nothing matches, so each "> go" check also fails when the
            // event never happens.
            Assert.True(Play.FrameOf(printed, "sound jump", go) > go);
            // The colon ties the match to a line whose first quoted text is "1st", which a results
            // line, starting with times, never is.
            Assert.True(Play.FrameOf(printed, ": \"1st\"", go) > go);
        }

        [Theory]
        [InlineData("X")]
        [InlineData("One.B")]
        public void RacersPickUpSelectAndUsePowers(string use)
        {
            // The leader takes three boxes and is refused the fourth, which racer 0 then takes.
            string printed = Play.Game(Play.ToRace(2) + Play.Countdown + "200 Right\n1 S\n1 A\n1 " + use + "\n5\n");

            int go = Play.FrameOf(printed, "sound go");
            Assert.True(Play.FrameOf(printed, "sound cantpickup", go) > go);
            // In the script the use button comes two frames after S, which matches the select + 2
            // frame expected below.
            int select = Play.FrameOf(printed, "sound ground", go);
            Assert.True(select > go);
            // Every power lands on the other racer, whose effect announces itself.
            Assert.Matches("frame " + (select + 2) + ": sound (additive|reversecontrol|fog|catpower|spotlight)\n", printed);
        }

        [Theory]
        [InlineData(2, "Z")]
        [InlineData(4, "Four.A")]
        public void EveryRacerFinishesAndTheResultsLeadBackToTheMenus(int players, string button)
        {
            string printed = Play.Game(Play.ToRace(players) + Play.Countdown +
                "300 Right\n600 Right Z\n300 Right\n530\n1 " + button + "\n250\n1 Right\n");

            string places = "\"1st\" \"2ND\"" + (players == 4 ? " \"3RD\" \"4TH\"" : "");
            // For four racers this matches, for example, frame 2000: "20.5 sec" "21 sec" "22 sec"
            // "23 sec" "1st" "2ND" "3RD" "4TH" "Race Results".
            Match results = Regex.Match(printed, "frame (\\d+): (\"\\d+(\\.\\d+)? sec\" ){" + players + "}" + places + " \"Race Results\"\n");
            Assert.True(results.Success);
            int shown = int.Parse(results.Groups[1].Value);
            // A missing prompt gives -1 and so a negative difference, which the range rejects.
            Assert.InRange(Play.FrameOf(printed, "\"Press Any Button\\nto Continue.\"", shown) - shown, 120, 122);
            int pressed = Play.FrameOf(printed, "sound menuselect", shown);
            Assert.True(pressed > shown);
            Assert.True(Play.FrameOf(printed, "sound menumove", pressed) > pressed);
        }

        [Fact]
        public void ScreenshotKeyWritesTheBackBuffer()
        {
            // Old files are deleted first, so Assert.Single counts only the shot this run writes.
            foreach (string old in Directory.GetFiles(Play.Folder, "screenshot*.bmp"))
                File.Delete(old);

            Play.Game(Play.ToRace(2) + Play.Countdown + "50 Right\n1 P\n");

            string[] shots = Directory.GetFiles(Play.Folder, "screenshot*.bmp");
            Assert.Single(shots);
            byte[] bmp = File.ReadAllBytes(shots[0]);
            File.Delete(shots[0]);
            // Offsets 18 and 22 hold the width and height fields of the bitmap's info header.
            Assert.Equal(1280, System.BitConverter.ToInt32(bmp, 18));
            Assert.Equal(720, System.BitConverter.ToInt32(bmp, 22));
            // The top left quadrant in the level colour, the gap beside it and the empty quadrant
            // below it black (24-bit rows, bottom-up, blue first).
            Assert.Equal(new byte[] { 240, 255, 255 }, Pixel(bmp, 10, 10));
            Assert.Equal(new byte[] { 0, 0, 0 }, Pixel(bmp, 640, 10));
            Assert.Equal(new byte[] { 0, 0, 0 }, Pixel(bmp, 10, 400));
            Assert.Equal(new byte[] { 240, 255, 255 }, Pixel(bmp, 700, 10));
        }

        static byte[] Pixel(byte[] bmp, int x, int y)
        {
            // 54 skips the 14-byte file header and the 40-byte info header. Rows of 1280 × 3 =
            // 3840 bytes need no padding and run bottom-up, so (10, 10) starts at 54 + 709 × 3840
            // + 30 = 2722644.
            int offset = 54 + (719 - y) * 1280 * 3 + x * 3;
            return new[] { bmp[offset], bmp[offset + 1], bmp[offset + 2] };
        }
    }
}
