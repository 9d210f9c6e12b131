/*
 * Game states in declared order; None is zero, the default.
 */
namespace Branovia.BitcoinDealer.App.MiniGames
{
	public enum GameState
	{
		None,
		WaitingStart,
		Playing,
		Stopped,
		Ended
	}
}
