/*
 * Tests single game rules by building a level and racers directly and calling their methods,
 * instead of scripting a race for each case. xUnit builds the RaceStarted fixture once for the
 * class, before any test instance, so a two-player game has already run and Play.Game has left the
 * current directory in the game's folder. Each test gets a new instance with its own Map and two
 * new racers. RaceGame.Race, its timer and the player count are static, so they keep whatever
 * earlier tests set.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using RaceGame.Game;
using RaceGame.Graphics;
using RaceGame.Level;
using VELRIVIA;
using Xunit;

namespace RaceGame.Tests
{
    /// <summary>A game run into a two-player race, whose content and race the rules use.</summary>
    public class RaceStarted
    {
        public RaceStarted()
        {
            Play.Game(Play.ToRace(2) + "5\n");
        }
    }

    public class RuleTests : IClassFixture<RaceStarted>
    {
        /// <summary>
        /// The last span, 166667 ticks of 100 ns, is 16.6667 ms, about one frame at 60 frames a
        /// second; every Update below is given this one frame.
        /// </summary>
        static readonly GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.FromSeconds(1), TimeSpan.FromTicks(166667));

        /// <summary>
        /// The path is relative, so it resolves against the folder the fixture's game run made
        /// current. The fixture exists before this initializer runs.
        /// </summary>
        readonly Map map = new Map("../../../Content/map.xml");
        readonly List<Player> players = new List<Player>();

        public RuleTests(RaceStarted race)
        {
            TileSet tileSet = new TileSet(VelriviaGame.GetTexture("caketown"), 98, 33);
            // Both racers get the same list while it is being filled: racer 0 is built when the
            // list is empty, racer 1 when it holds racer 0, and after the loop each sees both.
            for (int i = 0; i < 2; i++)
                players.Add(new Player(i, players, map, tileSet, VelriviaGame.GetTexture("boyred"), VelriviaGame.GetTexture("boyredbw"), 300.0f, 4, 2, 10));
        }

        [Fact]
        public void MapLoadsTheLevelClosedOnEverySideWithRacersOnTheirStarts()
        {
            // TileType is indexed row first, so [0, x] and [Rows - 1, x] walk the top and bottom
            // rows and the next loop walks the left and right columns.
            Assert.Equal(48, map.Columns);
            Assert.Equal(16, map.Rows);
            Assert.Equal(2, map.GraphicsLayerList.Count);
            for (int x = 0; x < map.Columns; x++)
                Assert.True(map.TileType[0, x] == 1 && map.TileType[map.Rows - 1, x] == 1);
            for (int y = 0; y < map.Rows; y++)
                Assert.True(map.TileType[y, 0] == 1 && map.TileType[y, map.Columns - 1] == 1);
            Assert.Contains(map.GameObjectList, g => g is LevelGoal && g.XPos == 46 && g.YPos == 12);
            Assert.Equal(4, map.GameObjectList.FindAll(g => g is GiftBox).Count);
            Assert.Single(map.GameObjectList.FindAll(g => g is Toy));
            // Racer 1 starts centred on the column of PlayerStart 1, at the top of its row.
            Assert.Equal(3.5f * 32, players[1].Sprite.Position.X);
            Assert.Equal(11.999f * 32, players[1].Sprite.Position.Y, 3);
        }

        [Fact]
        public void GiftBoxGivesAPowerUntilThreeAreHeld()
        {
            // A new box is used each pass, and the new racer must start with no powers for the
            // count of exactly 3 below to hold.
            for (int i = 0; i < 3; i++)
            {
                GiftBox box = new GiftBox(8, 12, 40);
                box.RunOverObject(players[0]);
                Assert.True(box.IsGotten);
            }
            GiftBox fourth = new GiftBox(8, 12, 40);
            fourth.RunOverObject(players[0]);

            Assert.Equal(3, players[0].CurPowers.Count);
            Assert.False(fourth.IsGotten);
        }

        [Fact]
        public void LevelGoalFinishesARacerOnceAtTheRaceTime()
        {
            LevelGoal goal = new LevelGoal(46, 12, 60);
            // RaceTimer.Time is static and set by hand, and it stays at 13.0 after this test. The
            // second run over the goal must not replace the recorded 12.5.
            RaceGame.Race.RaceTimer.Time = 12.5f;
            goal.RunOverObject(players[0]);
            RaceGame.Race.RaceTimer.Time = 13.0f;
            goal.RunOverObject(players[0]);

            Assert.True(players[0].HasFinishedRace);
            Assert.Equal(12.5f, players[0].FinishTime);
            Assert.False(goal.IsGotten);
            Assert.False(players[1].HasFinishedRace);
        }

        [Fact]
        public void ToyTakesTheCatFromARacerThatHasOne()
        {
            Toy toy = new Toy(18, 12);
            toy.RunOverObject(players[0]);
            Assert.False(toy.IsGotten);

            // The cat effect is added straight to PowerEffects, and one Update runs before HasCat
            // is read. The same order follows the toy, after which the cat and every power effect
            // must be gone.
            players[0].PowerEffects.Add(new CatPower(players[0], false));
            players[0].Update(frame);
            Assert.True(players[0].HasCat);
            toy.RunOverObject(players[0]);
            players[0].Update(frame);

            Assert.True(toy.IsGotten);
            Assert.False(players[0].HasCat);
            Assert.Empty(players[0].PowerEffects);
        }

        [Fact]
        public void PlacesGoByDistanceAndFinishedRacersKeepTheirs()
        {
            RaceGame.RaceControl.SetNumberOfPlayers(3);
            RaceGame.Race.NewRace();
            // The racers the race ranks sit in its private field players, which is read by
            // reflection.
            List<Player> racers = (List<Player>)typeof(Race).GetField("players", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(RaceGame.Race);
            racers[0].Sprite.Position = new Vector2(100, 0);
            racers[1].Sprite.Position = new Vector2(300, 0);
            racers[2].Sprite.Position = new Vector2(200, 0);
            RaceGame.Race.CalculatePlayersPositions();
            // RacePosition is zero-based with the largest X first: X 300 gives racer 1 place 0, X
            // 200 gives racer 2 place 1 and X 100 gives racer 0 place 2. All Y values are 0, so
            // they decide nothing here.
            Assert.Equal(new[] { 2, 0, 1 }, new[] { racers[0].RacePosition, racers[1].RacePosition, racers[2].RacePosition });

            // The leader finishes; the others pass it and each other, but take only the places behind it.
            racers[1].HasFinishedRace = true;
            racers[0].Sprite.Position = new Vector2(500, 0);
            racers[2].Sprite.Position = new Vector2(400, 0);
            RaceGame.Race.CalculatePlayersPositions();
            // Racer 0 at X 500 takes place 1 ahead of racer 2 at X 400, behind the finished racer
            // 1.
            Assert.Equal(new[] { 1, 0, 2 }, new[] { racers[0].RacePosition, racers[1].RacePosition, racers[2].RacePosition });
        }

        [Fact]
        public void TimerEndsAsItsTypeSays()
        {
            // Each timer lasts 0.04 s, and three frames of 16.6667 ms make 50 ms, past that
            // length.
            Timer stop = new Timer(0.04f, TimerType.RUNANDSTOP);
            Timer cycle = new Timer(0.04f, TimerType.CYCLE);
            Timer go = new Timer(0.04f, TimerType.RUNANDCONTINUE);
            List<bool> stopped = new List<bool>(), cycled = new List<bool>(), went = new List<bool>();
            for (int i = 0; i < 6; i++)
            {
                stop.Update(frame);
                cycle.Update(frame);
                go.Update(frame);
                stopped.Add(stop.JustFinishedCycle);
                cycled.Add(cycle.JustFinishedCycle);
                went.Add(go.JustFinishedCycle);
            }

            // Three frames pass the length; the fourth update ends the period.
            Assert.Equal(new[] { false, false, false, true, false, false }, stopped);
            Assert.False(stop.IsActive);
            // The overshoot stays in the next period, so the second one ends sooner.
            Assert.Equal(new[] { false, false, false, true, false, true }, cycled);
            // RUNANDCONTINUE reports an ended cycle on every update from the fourth on, while
            // CYCLE reports one only on the fourth and sixth.
            Assert.Equal(new[] { false, false, false, true, true, true }, went);
        }
    }
}
