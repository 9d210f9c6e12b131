/*
 * Bet outcomes; None is zero, so an unset field reads None.
 */
namespace Branovia.BitcoinDealer.App.Bookmaker
{
	public enum BetResult
	{
		None,
		Loose,
		Win
	}
}
