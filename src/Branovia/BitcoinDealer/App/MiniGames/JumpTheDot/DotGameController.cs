/*
 * Runs the Dot minigame: it wires the dot's events, checks on each bounce whether the floor
 * segment under x = 0 matches the dot's color, and turns the point count into a dollar reward. A
 * match adds a point, recolors the dot and reshuffles the floor every fifth point; a mismatch or
 * an empty spot ends the round. StartGame resets then resumes, and StopGame and ResumeGame toggle
 * the dot, floor and touch input together.
 */
using System.Collections;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Data;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.MiniGames.JumpTheDot {
    public class DotGameController : GameController {
        [SerializeField]
        private Dot _dot;

        [SerializeField]
        private FloorLine _floorLine;

        [SerializeField]
        private FloorLineTouch _floorLineTouch;

        [SerializeField]
        private LocalizedText _scoreText;

        private ObusfactedLong _score = new ObusfactedLong ();

        private void Awake () {
            GameType = GameType.Dot;
        }

        protected override void Start () {
            base.Start ();

            _dot.OnDotFall += OnDotFall;
            _dot.OnDotBounce += OnDotBounce;
            _dot.OnDotEndFall += OnDotEndFall;
        }

        /// <summary>
        /// Leaving mid-round still pays out the current score; after EndGame the state is Ended, so
        /// a finished round is not applied again here.
        /// </summary>
        public override void Hide () {
            if (GameState == GameState.Playing) {
                GameResult result = GetResult ();
                ApplyGameResult (result);
            }

            base.Hide ();
        }

        private GameResult GetResult () {
            // The reward is ten dollars per point, so 7 points pay 70.
            return new GameResult (ResultType.ScoredEnd, _score.Value, Currencies.Currency.Dollar, _score.Value * 10);
        }

        private void OnDotFall (Dot dot) {
        }

        private bool OnDotBounce (Dot dot) {
            DotColor floorDotColor = _floorLine.GetDotColor (0, _dot.Radius);
            // No segment under the dot: it falls through, and OnDotEndFall ends the round later.
            if (floorDotColor == DotColor.None) {
                return true;
            }

            if (dot.Color == floorDotColor) {
                SetScore (_score.Value + 1);
                _dot.ChangeColor ();

                // Scores of 5, 10, 15 and so on reshuffle the floor.
                if (_score.Value % 5 == 0) {
                    _floorLine.ShuffleLine ();
                }

                return false;
            } else {
                // Wrong color: the dot is held sunk in the floor and frozen by EndGame, and
                // returning true stops it from jumping.
                _dot.FixDotPosition ();
                EndGame ();

                return true;
            }
        }

        private void OnDotEndFall (Dot dot) {
            EndGame ();
        }

        protected override void StartGame () {
            Debug.Log("[DGC] StartGame : ");
            ResetGame ();
            ResumeGame ();
            GameState = GameState.Playing;
        }

        protected override void EndGame () {
            Debug.Log("[DGC] EndGame : ");

            // StopGame sets Stopped, so Ended has to be assigned after it.
            StopGame ();
            GameState = GameState.Ended;
            StartCoroutine (ShowEndScreenDelayed ());
        }

        private IEnumerator ShowEndScreenDelayed () {
            // Code before the yield runs inside StartCoroutine, so the reward is applied at once
            // and only the end screen waits a second.
            GameResult result = GetResult ();
            ApplyGameResult (result);

            yield return new WaitForSeconds (1f);

            OnGameEnd (result);
        }

        protected override void ResumeGame () {
            Debug.Log("[DGC] ResumeGame : ");
            _dot.SetActive (true);
            _floorLine.SetActive (true);
            _floorLineTouch.SetActive (true);
            GameState = GameState.Playing;
        }

        protected override void StopGame () {
            Debug.Log("[DGC] StopGame : ");
            _dot.SetActive (false);
            _floorLine.SetActive (false);
            _floorLineTouch.SetActive (false);
            GameState = GameState.Stopped;
        }

        protected override void ResetGame () {
            Debug.Log("[DGC] ResetGame : ");
            // Cancels an end screen still pending from the previous round.
            StopAllCoroutines ();
            _dot.ResetDot ();
            _floorLine.ResetLine ();
            _floorLineTouch.ResetLineTouch ();

            // Matches the dot to the segment now under x = 0, so the first bounce scores if the
            // line isn't moved.
            _dot.SetDotColor (_floorLine.GetDotColor (0, _dot.Radius));

            SetScore (0);
            GameState = GameState.WaitingStart;
        }

        private void SetScore (long score) {
            _score.Value = score;
            _scoreText.SetText ("Minigames_score", score);
        }
    }
}
