/*
 * Two sides for a farm view; Top, as zero, is default.
 */
namespace Branovia.BitcoinDealer.App.Farming
{
    public enum FarmViewSide
    {
        Top,
        Bot
    }
}
