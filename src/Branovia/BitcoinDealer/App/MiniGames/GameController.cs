/*
 * Base dialog for mini-games that owns the start and result overlays and the game state, leaving
 * the rules to subclasses through five abstract hooks. On Start it sets up the start overlay for
 * GameType, resets and stops the game so nothing moves, and shows the start overlay. RestartGame
 * begins play and hides every overlay. Subclasses report the end through OnGameEnd, which shows
 * the scored or the plain result overlay, and pay out through ApplyGameResult.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.MiniGames {
    public abstract class GameController : Dialog {
        [SerializeField] private StartGameOverlay _startGameOverlay;
        [SerializeField] private GameResultOverlay _gameResultGameOverlay;
        [SerializeField] private ScoredGameResultOverlay _scoredGameResultGameOverlay;

        private GameState _gameState;
        private GameType _gameType;

        protected abstract void StartGame();            // Старт игры
        protected abstract void EndGame();              // Окончание игры
        protected abstract void ResumeGame();           // Восстановление игры
        protected abstract void StopGame();             // Остановка игры
        protected abstract void ResetGame();            // Очисть данные игры и возвращает к стартовому состоянию
        
        protected override void Start() {
            base.Start();
            // GameType has to be set before this runs, as the dinosaur controller does in Awake.
            _startGameOverlay.Setup(_gameType);
            ResetGame();
            StopGame();
            ShowStartGameDialog();
        }

        public void CloseGame() {
            Hide();
        }

        public override void Hide() {
            // A money change is announced on every close, covering rewards added during the game.
            Messenger.Broadcast("MessengerKeys_money_count_changed");
            base.Hide();
        }

        public void RestartGame() {
            StartGame();
            HideAllOverlays();
        }

        private void HideAllOverlays() {
            _startGameOverlay.gameObject.SetActive(false);
            _gameResultGameOverlay.gameObject.SetActive(false);
            _scoredGameResultGameOverlay.gameObject.SetActive(false);
        }

        public void ShowStartGameDialog() {
            HideAllOverlays();
            _startGameOverlay.gameObject.SetActive(true);
            // The last sibling is drawn on top of the other UI children.
            _startGameOverlay.transform.SetAsLastSibling();
        }

        public void OnGameEnd(GameResult result) {
            HideAllOverlays();
            if (result.ResultType == ResultType.ScoredEnd) {
                _scoredGameResultGameOverlay.gameObject.SetActive(true);
                _scoredGameResultGameOverlay.Setup(_gameType, result);
                _scoredGameResultGameOverlay.transform.SetAsLastSibling();
            } else {
                _gameResultGameOverlay.gameObject.SetActive(true);
                _gameResultGameOverlay.Setup(_gameType, result);
                _gameResultGameOverlay.transform.SetAsLastSibling();
            }
        }

        protected void ApplyGameResult(GameResult result) {
            Debug.Log("[GC] ApplyGameResult : " + result.RewardCurrency + " : " + result.RewardCurrencyCount);
            // Currency is added only for a positive reward, and the high score is updated only for
            // scored results.
            if (result.RewardCurrencyCount > 0) {
                CurrencyUtils.AddCurrencyCount(result.RewardCurrency, result.RewardCurrencyCount);
            }

            if (result.ResultType == ResultType.ScoredEnd) {
                GameUtils.SetHighscoreIfNeed(_gameType, result.Score);
            }
        }

        protected GameState GameState {
            get => _gameState;
            set => _gameState = value;
        }

        public GameType GameType {
            get => _gameType;
            set => _gameType = value;
        }
    }
}
