/*
 * End-to-end tests that run the whole game through Play.Game on an input script. Each test then
 * finds a printed text or sound and checks the frame it appears on. Some tests also read private
 * fields by reflection to check state the output does not show. The game keeps its state in
 * statics, so after a run the tests read RaceGame's static members and VelriviaGame.Instance for
 * the finished game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using PostProcessing;
using RaceGame.Menu;
using Xunit;

namespace RaceGame.Tests
{
    public class TitleAndMenuTests
    {
        [Fact]
        public void TitlePromptShowsAfterFourSeconds()
        {
            string printed = Play.Game("300\n");

            // Four seconds is 240 frames of the fixed 1/60 s step. The prompt is first printed at
            // frame 242.
            Assert.Equal(242, Play.FrameOf(printed, "\"Press Any Button To Continue\""));
            // The game asks for full screen, and the first mode it tries is supported.
            GraphicsDeviceManager graphics = (GraphicsDeviceManager)typeof(VELRIVIA.VelriviaGame)
                .GetField("graphics", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(VELRIVIA.VelriviaGame.Instance);
            Assert.True(graphics.IsFullScreen);
        }

        [Theory]
        [InlineData("Z")]
        [InlineData("One.A")]
        public void AButtonLeavesTheTitleForTheMenus(string button)
        {
            string printed = Play.Game("241\n1 " + button + "\n250\n1 Right\n");

            // The button comes on the frame after the 241 waiting frames, and the selection sound
            // plays on that same frame.
            Assert.Equal(242, Play.FrameOf(printed, "sound menuselect"));
            // The menus answer only once the title has faded out and they have faded in.
            Assert.Equal(493, Play.FrameOf(printed, "sound menumove"));
        }

        [Fact]
        public void MenusMoveGoBackAndReturnToTheTitle()
        {
            // Race, then Left and Right on the players menu, X back to the main menu, X to the title.
            string printed = Play.Game(Play.ToMenus + "1 Z\n70\n1 Left\n1\n1 Right\n1 X\n70\n1 X\n300\n");

            Assert.Equal(564, Play.FrameOf(printed, "sound menumove"));
            // The from argument skips matches already found: 565 passes over the menumove at 564,
            // so the second press is found.
            Assert.Equal(566, Play.FrameOf(printed, "sound menumove", 565));
            Assert.Equal(567, Play.FrameOf(printed, "sound menuback"));
            // Starting at 568 passes over the first menuback at 567 and finds the one after the
            // 70-frame wait.
            Assert.Equal(638, Play.FrameOf(printed, "sound menuback", 568));
            // Three seconds of fade, then the title waits one second before its prompt.
            Assert.InRange(Play.FrameOf(printed, "\"Press Any Button To Continue\"", 639), 638 + 240, 638 + 245);
        }

        [Fact]
        public void AMenuLinkOfNullIsReadAsNull()
        {
            // One frame of play loads the content and sets the current folder before a MenuControl
            // is built here directly.
            Play.Game("1\n");
            string xml = Path.Combine(Play.Folder, "nulllink.xml");
            File.WriteAllText(xml, "<Menus><MenuSet SetName=\"MainMenu\" Back=\"ToTitleScreen\" GraphicNo=\"1\" ScreenPos=\"15\" HelpPos=\"85\" " +
                "HelpBoxPos=\"80\" String1=\"\" String2=\"\" String3=\"\" String4=\"\"><MenuItem ItemName=\"Stay\" ShowText=\"false\" " +
                "GraphicNo=\"2\" ScreenPos=\"43\" Action=\"Null\" ActionValue=\"0\" Link=\"Null\" /></MenuSet></Menus>");

            // No graphics device is given; the test reads only the menus parsed from the XML.
            MenuControl control = new MenuControl(xml, null);
            // The file is deleted before the menus are read, so the parse must already be done
            // when the constructor returns.
            File.Delete(xml);

            List<MenuSet> menus = (List<MenuSet>)typeof(MenuControl).GetField("menus", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
            Assert.Equal(MenuName.Null, menus[0].MenuItems[0].Link);
        }

        [Theory]
        [InlineData(2, "\"2ND\" \"1st\"")]
        [InlineData(3, "\"3RD\" \"2ND\" \"1st\"")]
        [InlineData(4, "\"4TH\" \"3RD\" \"2ND\" \"1st\"")]
        public void PlayersAndTrackStartARaceWithThatManyRacers(int players, string places)
        {
            string printed = Play.Game(Play.ToRace(players) + "5\n");

            Assert.Equal(players, RaceGame.RaceControl.NumberOfPlayers);
            int start = Play.FrameOf(printed, "sound countdown");
            // The countdown frame prints the places, from last to first. For 3 players that is
            // "3RD" "2ND" "1st".
            Assert.Contains("frame " + start + ": " + places + "\n", printed);
        }

        [Fact]
        public void HappinessOptionSetsTheNextRacesBlur()
        {
            // HappinessOption is static and outlives earlier runs, so the test resets it first.
            RaceGame.HappinessOption = 0;
            // Options, Right to the third preset, Z; back on the main menu, Left to Race.
            string printed = Play.Game(Play.ToMenus + "1 Right\n1 Z\n70\n1 Right\n1 Z\n70\n1 Left\n1 Z\n70\n1 Z\n70\n1 Z\n5\n");

            // 2 is the index of the 4.0 preset.
            Assert.Equal(2, RaceGame.HappinessOption);
            Assert.NotEqual(-1, Play.FrameOf(printed, "sound countdown"));
            PostProcessEffect blur = (PostProcessEffect)typeof(RaceGame)
                .GetField("blur", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(VELRIVIA.VelriviaGame.Instance);
            float[] weights = (float[])typeof(GaussBlurComponent)
                .GetField("sampleWeightsHoriz", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(blur.Components[0]);
            float theta = BloomSettings.PresetSettings[2].BlurAmount;
            // For a Gaussian the weight at offset 1 over the centre weight is exp(-1/(2θ²)). With
            // θ = 4 that is exp(-1/32), about 0.9692, checked to 5 places.
            Assert.Equal(Math.Exp(-1 / (2 * theta * theta)), weights[1] / weights[0], 5);
            // After the race's frames, the two passes still have a target each.
            Assert.NotSame(blur.Components[0].OutputTexture, typeof(GaussBlurComponent)
                .GetField("intermediateRT", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(blur.Components[0]));
        }
    }
}
