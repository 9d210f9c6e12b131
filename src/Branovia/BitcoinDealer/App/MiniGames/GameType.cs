/*
 * The three mini-games; with no None member, Dinosaur is the default.
 */
namespace Branovia.BitcoinDealer.App.MiniGames
{
	public enum GameType
	{
		Dinosaur,
		Dot,
        TicTacToe
	}
}
