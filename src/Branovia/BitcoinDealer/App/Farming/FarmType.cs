/*
 * Kinds of mining farm, in the order of FarmTypeItem.Items; None marks no farm. The names enter
 * stored hash strings, so they must not change.
 */
namespace Branovia.BitcoinDealer.App.Farming
{
    public enum FarmType
    {
        None = 0,
        Type1,
        Type2,
        Type3,
        Type4,
        Type5,
        Type6,
        Type7,
        Type8,
        Type9,
        Type10,
        Type11,
        Type12,
        Type13,
        PremType1,
        PremType2,
        PremType3,
        Type14,
        Type15,
        Type16
    }
}
