/*
 * Picks a tic-tac-toe move by recursive minimax over a nine-cell board indexed row by row: 0-2
 * top, 3-5 middle, 6-8 bottom. MinMax tries every empty cell on a copy of the board and recurses
 * with the other sign. It scores finished boards through GetScore, which relies on Win and
 * GetLineType. Scores do not depend on depth, and the top-level choice is randomized on ties and
 * sometimes replaced by a random empty cell.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.MiniGames.TicTacToe
{
	public class TicTacToeUtils
	{
		private const int MaxDepth = 10;

		/**
	 * https://ru.wikipedia.org/wiki/%D0%9C%D0%B8%D0%BD%D0%B8%D0%BC%D0%B0%D0%BA%D1%81
	 */

		public static int MinMax(Sign[] board, Sign sign, Sign playingSign, out int choise, int depth)
		{
			int score = GetScore(board, playingSign);
			// A won board or a full one ends the recursion; a full board with no winner scores 0.
			if (score != 0 || board.All(s => s != Sign.None))
			{
				choise = -1;
				return score;
			}

			// Search cut-off: returns a draw score and the first empty cell.
			if (depth > MaxDepth)
			{
				choise = Array.IndexOf(board, Sign.None);
				return 0;
			}

			if (board.All(s => s != Sign.None))
			{
				throw new SystemException("Board is full");
			}

			// Only entries for empty cells are filled and read; occupied cells keep 0 and both
			// selection loops skip them.
			var states = new int[9];
			for (var i = 0; i < 9; i++)
			{
				if (board[i] != Sign.None)
					continue;

				// Each branch works on its own copy, so the caller's board is never changed.
				var nextBoard = new Sign[9];
				Array.Copy(board, nextBoard, 9);
				nextBoard[i] = sign;

				states[i] = MinMax(nextBoard, GetOppositeSign(sign), playingSign, out int _, depth + 1);
			}

			choise = -1;
			if (sign == playingSign)
			{
				// maximize

				int maxState = int.MinValue;
				for (var i = 0; i < 9; i++)
				{
					if (board[i] != Sign.None)
						continue;

					// Each tied cell has a 20% chance to replace the earlier pick, so among equal
					// moves a later one may win.
					if (states[i] > maxState || (states[i] == maxState && UnityEngine.Random.Range(0, 100) < 20))
					{
						choise = i;
						maxState = states[i];
					}
				}

				// At the top call only, 25% of moves swap the best cell for a random empty one.
				// The loop ends because the check above guarantees an empty cell. The returned
				// score is still maxState.
				if (depth == 0 && UnityEngine.Random.Range(0, 100) < 25)
				{
					int r;
					do
					{
						r = UnityEngine.Random.Range(0, 9);
					}
					while (board[r] != Sign.None);

					choise = r;
				}

				return maxState;
			}
			else
			{
				// minimaze

				int minState = int.MaxValue;
				for (var i = 0; i < 9; i++)
				{
					if (board[i] != Sign.None)
						continue;

					// The strict comparison keeps the first lowest-scoring cell, so the opponent's
					// reply is deterministic.
					if (states[i] >= minState)
						continue;

					choise = i;
					minState = states[i];
				}

				return minState;
			}
		}

		/**
	 * Has win
	 * return (playingSign ? 10 : -10) or 0
	 */

		public static int GetScore(Sign[] board, Sign sign)
		{
			// A win for sign returns MaxDepth, which is 10, mirroring -10 for a win by the
			// opposite sign; with no line for either, it returns 0.
			return Win(board, sign) ? MaxDepth : Win(board, GetOppositeSign(sign)) ? -10 : 0;
		}

		public static bool Win(Sign[] board, Sign sign)
		{
			return GetLineType(board, sign) != LineType.None;
		}

		public static LineType GetLineType(Sign[] board, Sign sign)
		{
			if (board[0] == sign && board[1] == sign && board[2] == sign)
			{
				return LineType.Row1;
			}
			if (board[3] == sign && board[4] == sign && board[5] == sign)
			{
				return LineType.Row2;
			}
			if (board[6] == sign && board[7] == sign && board[8] == sign)
			{
				return LineType.Row3;
			}

			if (board[0] == sign && board[3] == sign && board[6] == sign)
			{
				return LineType.Column1;
			}
			if (board[1] == sign && board[4] == sign && board[7] == sign)
			{
				return LineType.Column2;
			}
			if (board[2] == sign && board[5] == sign && board[8] == sign)
			{
				return LineType.Column3;
			}

			if (board[0] == sign && board[4] == sign && board[8] == sign)
			{
				return LineType.Diagonal1;
			}
			if (board[2] == sign && board[4] == sign && board[6] == sign)
			{
				return LineType.Diagonal2;
			}

			return LineType.None;
		}

		public static Sign GetOppositeSign(Sign sign)
		{
			// None maps to None.
			return sign == Sign.X ? Sign.O : sign == Sign.O ? Sign.X : Sign.None;
		}

		public static string PrintBoard(Sign[] board)
		{
			var sb = new StringBuilder();
			for (var _i = 0 ; _i < 9; _i++)
			{
				var sign = board[_i];
				sb.Append(sign == Sign.None ? "-" : sign.ToString());

				// Cells in a row are joined by "|", and a separator line follows every row but the
				// last, e.g. an empty board prints "-|-|-" three times.
				if ((_i + 1) % 3 > 0)
				{
					sb.Append("|");
				}
				else if (_i < 8)
				{
					sb.Append("\n-----\n");
				}
			}
			return sb.ToString();
		}
	}
}
