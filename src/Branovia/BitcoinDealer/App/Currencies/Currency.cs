/*
 * Currencies the game tracks, including Dollar; None is the zero default.
 */
namespace Branovia.BitcoinDealer.App.Currencies
{
	public enum Currency
	{
		None,
		Bitcoin,
		Ethereum,
		Litecoin,
		Dash,
		Monero,
		Dollar
	}
}
