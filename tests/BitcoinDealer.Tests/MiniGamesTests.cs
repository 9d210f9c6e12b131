/*
 * Opens each of the Computer scene's three mini games through its PC button and plays it by
 * clicking and stepping frames. It then checks the score text, the stored highscore and the money
 * paid. The constructor loads the Computer scene afresh for every test, in its own temporary save
 * folder, and Dispose asserts that nothing was logged as an error. Open clicks the game's button
 * and then its start overlay. StepUntil drives a game frame by frame until a condition holds and
 * fails after 3000 frames.
 */
using System;
using System.IO;
using System.Linq;
using BitcoinDealer.Example;
using Branovia.BitcoinDealer.App;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.MiniGames;
using Branovia.BitcoinDealer.App.MiniGames.Dinosaur;
using Branovia.BitcoinDealer.App.MiniGames.JumpTheDot;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BitcoinDealer.Tests
{
    /// <summary>The PC's three mini games, opened by their buttons in the Computer scene the start builds.</summary>
    public class MiniGamesTests : IDisposable
    {
        public MiniGamesTests()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "bd-games-" + Guid.NewGuid()));
            StandIn.Reset();
            SceneTable.Install();
            StandIn.LoadSceneNow("Computer");
            StandIn.Step(0.1f);
        }

        public void Dispose()
        {
            Assert.Empty(StandIn.Errors);
            StandIn.Reset();
        }

        /// <summary>Opens the game by its PC button and presses the start overlay's start button.</summary>
        private static string Open(string button, string game)
        {
            Host.Click("Scene/" + button);
            Host.Click("Scene/" + game + "/startGameOverlay/startGameButton");
            return "Scene/" + game;
        }

        private static string Text(string path)
        {
            // The null-conditional makes a missing object give null, so polls can wait for text to
            // appear.
            return Host.Find(path)?.GetComponent<Text>().text;
        }

        private static void StepUntil(Func<bool> done, Action frame)
        {
            // Capped at 3000 frames; the assert after the loop turns a game that never gets there
            // into a failure rather than a hang.
            for (int i = 0; i < 3000 && !done(); i++)
                frame();
            Assert.True(done());
        }

        [Fact]
        public void DinosaurScoresEachBarrierJumpedAndPaysFifteenAPointOnACrashOrOnClosing()
        {
            long money = CurrencyUtils.GetMoneyCount();
            string game = Open("gameDinosaurButton", "DinosaurGame(Clone)");
            Action jumpNearBarriers = () =>
            {
                // Jumps only while a barrier's collision rectangle lies between x -3 and -1.8;
                // otherwise one frame at 30 fps passes.
                if (UnityEngine.Object.FindObjectsOfType<Barrier>().Any(b => b.CollideRect.x < -1.8f && b.CollideRect.x > -3f))
                    Host.Click(game + "/Dinosaur/jumpButton");
                else
                    StandIn.Step(1f / 30f);
            };
            StepUntil(() => Text(game + "/scoreText") == "Score: 2", jumpNearBarriers);
            // After two points the player stops jumping, and frames pass until the crash shows the
            // score overlay.
            StepUntil(() => Host.Find(game + "/scoredGameResultGameOverlay") != null, () => StandIn.Step(1f / 30f));
            // One more frame passes after the overlay appears before the money is read.
            StandIn.Step(1f / 30f);
            // Two points at $15 each.
            Assert.Equal(money + 30, CurrencyUtils.GetMoneyCount());
            Assert.Equal(2, GameUtils.GetHighscore(GameType.Dinosaur));

            Host.Click(game + "/scoredGameResultGameOverlay/restartGameButton");
            // The restarted run stops at one point, and the back command closes the game.
            StepUntil(() => Text(game + "/scoreText") == "Score: 1", jumpNearBarriers);
            Host.Execute("back");
            Assert.Null(Host.Find(game));
            // Closing pays for that point: 30 + 15 = 45, and the highscore of 1 does not replace
            // 2.
            Assert.Equal(money + 45, CurrencyUtils.GetMoneyCount());
            Assert.Equal(2, GameUtils.GetHighscore(GameType.Dinosaur));
        }

        /// <summary>Clicks each cell in the order, giving the computer its half second; taken cells ignore the click.</summary>
        private static void PlayTicTacToe(string game, params int[] order)
        {
            foreach (int cell in order)
            {
                Host.Click(game + "/Cell" + cell);
                // 0.6 seconds covers the computer's half-second reply.
                StandIn.Run(0.6f);
            }
            StandIn.Run(1f);
        }

        [Fact]
        public void TicTacToePaysAHundredForAWinAndNothingForALossThenRestartsAndCloses()
        {
            // The rates ticker draws from the same Random when a web reply comes in, at no set frame.
            UnityEngine.Object.FindObjectOfType<GameOptions>().enabled = false;
            // Seeding makes the computer's replies repeat; the second game goes on from the state
            // the first left, so the same clicks now lose.
            UnityEngine.Random.InitState(0);
            long money = CurrencyUtils.GetMoneyCount();
            string game = Open("gameTicTacToeButton", "TicTacToeGame(Clone)");
            PlayTicTacToe(game, 4, 0, 8, 2, 6, 1, 3, 5, 7);
            Assert.Equal("You win!", Text(game + "/gameResultGameOverlay/titleText"));
            Assert.Equal(money + 100, CurrencyUtils.GetMoneyCount());

            Host.Click(game + "/gameResultGameOverlay/restartGameButton");
            PlayTicTacToe(game, 4, 0, 8, 2, 6, 1, 3, 5, 7);
            Assert.Equal("You lose!", Text(game + "/gameResultGameOverlay/titleText"));
            // A loss leaves the money where the win put it.
            Assert.Equal(money + 100, CurrencyUtils.GetMoneyCount());
            Host.Click(game + "/gameResultGameOverlay/closeGameButton");
            Assert.Null(Host.Find(game));
        }

        [Fact]
        public void JumpTheDotScoresBouncesOnTheDotsColourAndEndsOnAnotherPayingTenAPoint()
        {
            long money = CurrencyUtils.GetMoneyCount();
            string game = Open("gameDotButton", "DotGame(Clone)");
            var dot = UnityEngine.Object.FindObjectOfType<Dot>();
            Func<Func<FloorLineItem, bool>, Action> dragUnderDot = match => () =>
            {
                var item = UnityEngine.Object.FindObjectsOfType<FloorLineItem>().First(match);
                // dx is the drag that brings the item to x 0, at 0.01 world units per drag unit:
                // an item at x 0.5 gives -50.
                float dx = -item.transform.position.x / 0.01f;
                // Within one drag unit the item is already under the dot, so a frame passes
                // instead.
                if (Math.Abs(dx) > 1)
                    Host.Drag(game + "/FloorLineTouch", dx);
                else
                    StandIn.Step(1f / 30f);
            };
            // Three bounces on items of the dot's colour give three points.
            StepUntil(() => Text(game + "/scoreText") == "Score: 3", dragUnderDot(i => i.Color == dot.Color));
            // Then an item of another colour is brought under the dot, which ends the game.
            StepUntil(() => Host.Find(game + "/scoredGameResultGameOverlay") != null, dragUnderDot(i => i.Color != dot.Color));
            // 3 points at $10 each.
            Assert.Equal(money + 30, CurrencyUtils.GetMoneyCount());
            Assert.Equal(3, GameUtils.GetHighscore(GameType.Dot));
            // A nonzero offset shows the drags moved the floor line.
            Assert.NotEqual(0f, UnityEngine.Object.FindObjectOfType<FloorLine>().transform.localPosition.x);
        }
    }
}
