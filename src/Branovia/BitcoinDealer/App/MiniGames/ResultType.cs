/*
 * Game outcomes plus ScoredEnd; None is zero, the unset default.
 */
namespace Branovia.BitcoinDealer.App.MiniGames
{
	public enum ResultType
	{
		None,
		Win,
		Draw,
		Loose,
		ScoredEnd
	}
}
