/*
 * Places the player can be in; Home is zero, the default.
 */
namespace Branovia.BitcoinDealer.App.Map
{
	public enum Location
	{
		Home,
		Map,
		Shop,
		StockExchange,
		Comp,
        Office,
        Bookmaker,
        Storage,
        StorageComp
	}
}
