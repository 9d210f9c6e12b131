/*
 * Pre-game panel that shows the stored highscore for a game type and offers close and start; start
 * goes through the same RestartGame call as the result overlay's restart button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.MiniGames
{
    public class StartGameOverlay : MonoBehaviour
    {
        [SerializeField]
        private Button _closeGameButton;
        [SerializeField]
        private Button _startGameButton;
        [SerializeField]
        private Library.View.LocalizedText _highscoreText;

        protected virtual void Start()
        {
            _closeGameButton.onClick.AddListener(() =>
                {
                    FindObjectOfType<GameController>().CloseGame();
                });
            _startGameButton.onClick.AddListener(() =>
                {
                    FindObjectOfType<GameController>().RestartGame();
                });
        }

        public void Setup(GameType gameType)
        {
            long highscore = GameUtils.GetHighscore(gameType);
            // A stored highscore of 0 or less is hidden by clearing the text.
            if (highscore > 0)
            {
                _highscoreText.SetText("Minigames_hightscore", highscore);
            }
            else
            {
                _highscoreText.SetText(string.Empty);
            }
        }
    }
}
