/*
 * Extends the result overlay with the round's score and the stored highscore, then after two
 * seconds sets the score counter back to 0.
 */
using System.Collections;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.MiniGames
{
    public class ScoredGameResultOverlay : GameResultOverlay
    {
        [SerializeField]
        private Library.View.CounterText _scoreText;
        [SerializeField]
        private Library.View.LocalizedText _highscoreText;

        public override void Setup(GameType gameType, GameResult result)
        {
            // Base Setup stops all coroutines, so the score effect has to start after it or it
            // would be cancelled.
            base.Setup(gameType, result);
            _scoreText.SetRealValue(result.Score, false);
            long highscore = GameUtils.GetHighscore(gameType);
            // With no highscore above 0 the text is cleared.
            if (highscore > 0)
            {
                _highscoreText.SetText("Minigames_hightscore", highscore);
            }
            else
            {
                _highscoreText.SetText(string.Empty);
            }

            StartCoroutine(ShowApplyScoreEffect());
        }

        private IEnumerator ShowApplyScoreEffect()
        {
            yield return new WaitForSeconds(2f);
            _scoreText.SetRealValue(0, true);
        }
    }
}
