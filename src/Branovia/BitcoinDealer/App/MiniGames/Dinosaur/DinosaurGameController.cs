/*
 * Runs the dinosaur mini-game inside the shared GameController dialog flow. While playing,
 * FixedUpdate counts down a spawn interval and takes barriers from a pool to place at the right.
 * It then tests each barrier's shrunken rectangle against the character's, and a hit tips the
 * barrier over and ends the game. Each barrier that scrolls past the left side adds a point and
 * goes back to the pool. The score pays out in dollars when the game ends or when the dialog is
 * hidden mid-game. The character, barriers and scrolling layers read FloorY and GameSpeed from
 * this component in their Awake.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library.Collections;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Data;
using Branovia.BitcoinDealer.Library.View;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.MiniGames.Dinosaur {
    public class DinosaurGameController : GameController {
        [SerializeField] private GameObject _barrierSample;
        [SerializeField] private Sprite[] _barrierSprites;
        [SerializeField] private DinosaurChar _dinosaurChar;
        [SerializeField] private DinosaurBack _dinosaurRoad;
        [SerializeField] private DinosaurBack _dinosaurBack;
        [SerializeField] private LocalizedText _scoreText;
        [SerializeField] private float _floorY = -2.19f;
        [SerializeField] private float _gameSpeed = 3;
        [SerializeField] private float _minBarrierInterval = 8f;
        [SerializeField] private float _maxBarrierInterval = 16f;
        [SerializeField] private float _barrierColliderScale = 0.8f;
        
        private GameObjectPool _gameObjectPool;
        private List<Barrier> _barriersInGame;

        private ObusfactedLong _score = new ObusfactedLong();
        private float _nextBarirerInterval;

        private void Awake() {
            // This is set in Awake so the base Start can set up the start overlay for this game
            // type.
            GameType = GameType.Dinosaur;
            _gameObjectPool = new GameObjectPool(_barrierSample, transform);
            _barriersInGame = new List<Barrier>();
        }

        public override void Hide() {
            // Closing during play still applies the score so far; after an ended game, EndGame has
            // already applied it.
            if (GameState == GameState.Playing) {
                GameResult result = GetResult();
                ApplyGameResult(result);
            }
            base.Hide();
        }

        private GameResult GetResult() {
            // The reward is 15 dollars per point, so a score of 4 pays 60.
            return new GameResult(ResultType.ScoredEnd, _score.Value, Currency.Dollar, _score.Value * 15);
        }

        private void FixedUpdate() {
            if (GameState != GameState.Playing) return;
            // The countdown runs in distance units, matching how far barriers move per second, so
            // with the defaults barriers spawn 8 to 16 units of travel apart.
            _nextBarirerInterval -= _gameSpeed * Time.deltaTime;
            if (_nextBarirerInterval <= 0) {
                AddBarirer();
                _nextBarirerInterval = Random.Range(_minBarrierInterval, _maxBarrierInterval);
            }

            // Each barrier rectangle is shrunk about its centre by _barrierColliderScale. With
            // 0.8, a 1×1 barrier at x 5 is tested from x 5.1 with width 0.8, so near misses don't
            // count.
            Barrier collidedBarrier = _barriersInGame.FirstOrDefault(barrier =>
                new Rect(barrier.CollideRect.x + barrier.CollideRect.width * (1f - _barrierColliderScale) / 2f, barrier.CollideRect.y + barrier.CollideRect.height * (1f - _barrierColliderScale) / 2f, barrier.CollideRect.width * _barrierColliderScale, barrier.CollideRect.height * _barrierColliderScale).Overlaps(_dinosaurChar.CollideRect));
            if (collidedBarrier != null) {
                // The barrier falls away from the character: to the right when the character's
                // centre is at or left of the barrier's.
                if (_dinosaurChar.CollideRect.center.x <= collidedBarrier.CollideRect.center.x) {
                    collidedBarrier.FallRight();
                } else {
                    collidedBarrier.FallLeft();
                }
                EndGame();
                StaticContainer.SoundPlayer.PlaySound("24_godzilla_crash");
            }
        }
    
        private void AddBarirer() {
            var barrier = _gameObjectPool.Obtain().GetComponent<Barrier>();
            _barriersInGame.Add(barrier);
            barrier.gameObject.SetActive(true);
            // New barriers start with their left edge at x 7.7, on the floor.
            barrier.Setup(_barrierSprites[Random.Range(0, _barrierSprites.Length)], 7.7f);
            barrier.OnDisposeXReached += OnBarrierCompleted;
            barrier.SetActive(true);
        }

        private void OnBarrierCompleted(Barrier barrier) {
            SetScore(_score.Value + 1);
            DisposeBarrier(barrier);
        }

        private void DisposeBarrier(Barrier barrier) {
            barrier.gameObject.SetActive(false);
            barrier.OnDisposeXReached -= OnBarrierCompleted;
            barrier.SetActive(false);
            _gameObjectPool.Free(barrier.gameObject);
            _barriersInGame.Remove(barrier);
        }

        protected override void StartGame() {
            Debug.Log("[DGC] StartGame : ");
            ResetGame();
            ResumeGame();
            GameState = GameState.Playing;
        }

        protected override void EndGame() {
            Debug.Log("[DGC] EndGame : ");
            StopGame();
            GameState = GameState.Ended;
            StartCoroutine(ShowEndScreenDelayed());
        }
        /// <summary>
        /// The reward is applied immediately, and the result overlay appears one second later.
        /// </summary>
        private IEnumerator ShowEndScreenDelayed()
        {
            GameResult result = GetResult();
            ApplyGameResult(result);
            yield return new WaitForSeconds(1f);
            OnGameEnd(result);
        }
        protected override void ResumeGame() {
            foreach (Barrier barrier in _barriersInGame) {
                barrier.SetActive(true);
            }

            _dinosaurChar.SetActive(true);
            _dinosaurRoad?.SetActive(true);
            _dinosaurBack?.SetActive(true);
            GameState = GameState.Playing;
        }

        protected override void StopGame() {
            foreach (Barrier barrier in _barriersInGame) {
                barrier.SetActive(false);
            }

            _dinosaurChar.SetActive(false);
            _dinosaurRoad?.SetActive(false);
            _dinosaurBack?.SetActive(false);
        
            GameState = GameState.Stopped;
        }

        protected override void ResetGame() {
            // Zero makes the first barrier spawn on the first playing step.
            _nextBarirerInterval = 0;
            // The loop runs backwards because DisposeBarrier removes from the list.
            for (int i = _barriersInGame.Count - 1; i >= 0; i--) {
                DisposeBarrier(_barriersInGame[i]);
            }
        
            _dinosaurChar.ResetChar();
            _dinosaurRoad?.ResetRoad();
            _dinosaurBack?.ResetRoad();
            SetScore(0);
            GameState = GameState.WaitingStart;
        }

        private void SetScore(long score) {
            _score.Value = score;
            _scoreText.SetText("Minigames_score", score);
        }

        public float FloorY => _floorY;
        public float GameSpeed => _gameSpeed;
        public float Width => GetComponent<RectTransform>().sizeDelta.x;
    }
}
