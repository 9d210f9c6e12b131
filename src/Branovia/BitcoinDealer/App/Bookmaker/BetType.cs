/*
 * Lists the bet kinds; None, as member zero, is the default.
 */
namespace Branovia.BitcoinDealer.App.Bookmaker
{
	public enum BetType
	{
		None,
		Rise,
		Fall,
		ExactForecast
	}
}
