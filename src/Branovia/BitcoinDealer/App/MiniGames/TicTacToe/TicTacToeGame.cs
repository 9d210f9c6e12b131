/*
 * Runs tic-tac-toe with the player as X against an O opponent chosen by TicTacToeUtils.MinMax. The
 * board is a nine-entry Sign array mirrored by SignView cells indexed by their Position. SetSign
 * is the only writer: it updates both and ends the game on a win or a full board. A player click
 * places X and starts a delayed opponent move. EndGame draws the winning line, and a second later
 * the result overlay appears, with 100 dollars for a win and nothing otherwise.
 */
using System.Collections;
using System.Linq;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;

using Currency = Branovia.BitcoinDealer.App.Currencies.Currency;

namespace Branovia.BitcoinDealer.App.MiniGames.TicTacToe
{
    public class TicTacToeGame : GameController
    {
        private const Sign PlayerSign = Sign.X;
        private const Sign AiSign = Sign.O;

        [SerializeField]
        private GameObject _resultLine;

        /// <summary>
        /// ShowResultLine treats indexes 0–2, 3–5 and 6–8 as the rows.
        /// </summary>
        private Sign[] _board = Enumerable.Repeat(Sign.None, 9).ToArray();
        private SignView[] _boardViews;

        /// <summary>
        /// True from the player's move until the opponent has placed its mark, and blocks clicks
        /// meanwhile.
        /// </summary>
        private bool _aiTurn;

        private void Awake()
        {
            GameType = GameType.TicTacToe;

            _boardViews = new SignView[9];
            // Each view lands at its own Position, so the children must cover 0 to 8 once each; a
            // repeated Position overwrites an earlier view.
            foreach (SignView view in GetComponentsInChildren<SignView>())
            {
                view.OnClick += (v) =>
                {
                    MakePlayerMove(v.Position);
                };

                _boardViews[view.Position] = view;
            }
        }

        protected override void StartGame()
        {
            ResetGame();
            ResumeGame();
            GameState = GameState.Playing;
        }

        protected override void EndGame()
        {
            // Set first, so the state check in MakePlayerMove sees that the game has ended before
            // starting an opponent move.
            GameState = GameState.Ended;

            // Only a winning line is drawn; on a draw the result line stays hidden.
            if (TicTacToeUtils.Win(_board, Sign.X))
            {
                LineType lineType = TicTacToeUtils.GetLineType(_board, Sign.X);
                ShowResultLine(lineType);
                _resultLine.SetActive(true);
            }
            else if (TicTacToeUtils.Win(_board, Sign.O))
            {
                LineType lineType = TicTacToeUtils.GetLineType(_board, Sign.O);
                ShowResultLine(lineType);
                _resultLine.SetActive(true);
            }

            StartCoroutine(ShowEndScreenDelayed());
        }

        private IEnumerator ShowEndScreenDelayed()
        {
            ResultType resultType;
            if (TicTacToeUtils.Win(_board, Sign.X))
            {
                resultType = ResultType.Win;
            }
            else if (TicTacToeUtils.Win(_board, Sign.O))
            {
                resultType = ResultType.Loose;
            }
            else
            {
                resultType = ResultType.Draw;
            }

            // The score here is 0, and only a win pays, 100 dollars.
            GameResult result = new GameResult(resultType, 0, Currency.Dollar, resultType == ResultType.Win ? 100 : 0);
            // Applied at once when the coroutine starts; only the overlay waits a second.
            ApplyGameResult(result);

            yield return new WaitForSeconds(1f);

            OnGameEnd(result);
        }

        protected override void ResumeGame()
        {
            GameState = GameState.Playing;

            // An opponent move cut off by StopGame leaves _aiTurn true, so it is restarted here
            // from the beginning.
            if (_aiTurn)
            {
                StartCoroutine(MakeAiMove());
            }
        }

        protected override void StopGame()
        {
            // Also cancels a pending opponent move or end screen.
            StopAllCoroutines();
            GameState = GameState.Stopped;
        }

        protected override void ResetGame()
        {
            StopAllCoroutines();

            _resultLine.SetActive(false);
            for (int i = 0; i < _board.Length; i++)
            {
                // Clearing with None skips the end check in SetSign.
                SetSign(i, Sign.None);
            }

            _aiTurn = false;
            GameState = GameState.WaitingStart;
        }

        private void MakePlayerMove(int position)
        {
            // Ignores clicks while the opponent is thinking, on a taken cell, or outside Playing.
            if (_aiTurn || _board[position] != Sign.None || GameState != GameState.Playing)
            {
                return;
            }

            SetSign(position, PlayerSign);
            StaticContainer.SoundPlayer.PlaySound("07_click", 1f);

            // Checked again because SetSign may have ended the game with this move.
            if (GameState == GameState.Playing)
            {
                StartAiMove();
            }
        }

        private void StartAiMove()
        {
            _aiTurn = true;
            StartCoroutine(MakeAiMove());
        }

        private IEnumerator MakeAiMove()
        {
            yield return new WaitForSeconds(0.5f);

            int optMove;
            TicTacToeUtils.MinMax(_board, AiSign, AiSign, out optMove, 0);
            SetSign(optMove, AiSign);

            // Cleared only after placing, so clicks stay blocked until the mark is on the board.
            _aiTurn = false;
        }

        private void SetSign(int position, Sign sign)
        {
            _board[position] = sign;
            _boardViews[position].Setup(sign);
            if (sign != Sign.None)
            {
                // A win is checked only for the sign just placed; a full board without a win is a
                // draw.
                if (TicTacToeUtils.Win(_board, sign) || _board.All(s => s != Sign.None))
                {
                    EndGame();
                }
            }
        }

        private void ShowResultLine(LineType lineType)
        {
            switch (lineType)
            {
                case LineType.Row1:
                    // Each line is centered on its middle cell: rows on 1, 4 and 7 unrotated,
                    // columns on 3, 4 and 5 turned 90 degrees, diagonals on 4 turned by -45 or 45.
                    _resultLine.transform.localPosition = _boardViews[1].transform.localPosition;
                    _resultLine.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                case LineType.Row2:
                    _resultLine.transform.localPosition = _boardViews[4].transform.localPosition;
                    _resultLine.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                case LineType.Row3:
                    _resultLine.transform.localPosition = _boardViews[7].transform.localPosition;
                    _resultLine.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                case LineType.Column1:
                    _resultLine.transform.localPosition = _boardViews[3].transform.localPosition;
                    _resultLine.transform.localEulerAngles = new Vector3(0, 0, 90);
                    break;
                case LineType.Column2:
                    _resultLine.transform.localPosition = _boardViews[4].transform.localPosition;
                    _resultLine.transform.localEulerAngles = new Vector3(0, 0, 90);
                    break;
                case LineType.Column3:
                    _resultLine.transform.localPosition = _boardViews[5].transform.localPosition;
                    _resultLine.transform.localEulerAngles = new Vector3(0, 0, 90);
                    break;
                case LineType.Diagonal1:
                    _resultLine.transform.localPosition = _boardViews[4].transform.localPosition;
                    _resultLine.transform.localEulerAngles = new Vector3(0, 0, -45);
                    break;
                case LineType.Diagonal2:
                    _resultLine.transform.localPosition = _boardViews[4].transform.localPosition;
                    _resultLine.transform.localEulerAngles = new Vector3(0, 0, 45);
                    break;
            }

            if (lineType != LineType.None)
            {
                // Grows from zero width to 0.75 for rows and columns, or to full width 1 for
                // diagonals; LineType.None skips both placing and scaling.
                Vector3 toScale = new Vector3(lineType == LineType.Diagonal1 || lineType == LineType.Diagonal2 ? 1 : 0.75f, 1f, 1f);
                _resultLine.GetComponent<GameScalingObject>().Scale(new Vector3(0, 1f, 1f), toScale, null);
            }
        }
    }
}
