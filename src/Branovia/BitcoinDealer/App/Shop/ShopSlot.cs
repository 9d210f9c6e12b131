/*
 * Twelve shop slots, six top and six bottom; Top1 is default.
 */
namespace Branovia.BitcoinDealer.App.Shop
{
    public enum ShopSlot
    {
        Top1,
        Top2,
        Top3,
        Top4,
        Top5,
        Top6,
        Bot1,
        Bot2,
        Bot3,
        Bot4,
        Bot5,
        Bot6
    }
}
